/* Stands in for kernel32.dll's LoadLibraryA and FreeLibrary, which Mono does not provide.
   The callers keep the module handle in an int (or an IntPtr), so the handle is a small number
   that indexes the dlopen handles, never 0 (0 means failure, as in Windows). */
#include <dlfcn.h>
#include <stddef.h>

#define MAX_MODULES 256
static void *modules[MAX_MODULES];

long LoadLibraryA(const char *file_name)
{
    void *module = dlopen(file_name, RTLD_NOW);
    if (module == NULL)
        return 0;
    for (int i = 0; i < MAX_MODULES; i++)
        if (modules[i] == NULL)
        {
            modules[i] = module;
            return i + 1;
        }
    dlclose(module);
    return 0;
}

int FreeLibrary(long handle)
{
    if (handle < 1 || handle > MAX_MODULES || modules[handle - 1] == NULL)
        return 0;
    void *module = modules[handle - 1];
    modules[handle - 1] = NULL;
    return dlclose(module) == 0;
}
