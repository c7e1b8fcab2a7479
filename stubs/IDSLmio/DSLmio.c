/* Stands in for the DSL m[i/o] core library DSLmio.dll, which DslBase only loads (nothing is called in it directly). */
