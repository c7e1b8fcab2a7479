/* Stands in for btslib.dll, the OTOair dongle's USB/Bluetooth library: the members OTOairInstall calls. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef void (*debug_callback)(const char *text);

enum {
    BTSLIB_ERROR_SUCCESS = 0,
    BTSLIB_ERROR_USB_INSTALL_FAILED = 177,
    BTSLIB_ERROR_PARAMETER_INVALID = 179
};

static unsigned char debug_level;
static debug_callback debug_print;

static void debug(const char *text)
{
    if (debug_level > 0 && debug_print != NULL)
        debug_print(text);
}

/* Level 0 turns the log off; the log file is not written here, only the callback. */
unsigned char btslib_debug(unsigned char level, debug_callback callback, void *log_file)
{
    (void)log_file;
    debug_level = level;
    debug_print = callback;
    return BTSLIB_ERROR_SUCCESS;
}

/* There is no Windows driver store here: the package is checked to be readable and that is all
   that is done with it. */
unsigned char btslib_install_driver(unsigned short vid, unsigned short pid, const char *inf_file)
{
    char text[512];

    if (inf_file == NULL || inf_file[0] == '\0')
        return BTSLIB_ERROR_PARAMETER_INVALID;

    snprintf(text, sizeof text, "btslib: install driver %s for USB VID_%04X&PID_%04X", inf_file, vid, pid);
    debug(text);

    if (access(inf_file, R_OK) != 0) {
        snprintf(text, sizeof text, "btslib: driver package %s not found", inf_file);
        debug(text);
        return BTSLIB_ERROR_USB_INSTALL_FAILED;
    }
    return BTSLIB_ERROR_SUCCESS;
}
