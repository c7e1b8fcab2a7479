/* Stands in for kernel32.dll's LoadLibraryA and FreeLibrary, which Mono does not provide. */
#include <dlfcn.h>
#include <stddef.h>

void *LoadLibraryA(const char *file_name)
{
    return dlopen(file_name, RTLD_NOW);
}

int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}
