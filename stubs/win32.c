/* Stand-in for Windows, the host these machines lack: shell32's SHGetKnownFolderPath and
   kernel32's GetVolumeInformation, as regRD calls them under Mono (see regRD.dll.config). */
#include <errno.h>
#include <iconv.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>

/* FOLDERID_Downloads as the 16 bytes of its Guid */
static const unsigned char downloads[16] = {0x90, 0xE2, 0x4D, 0x37, 0x3F, 0x12, 0x65, 0x45, 0x91, 0x64, 0x39, 0xC4, 0x92, 0x5E, 0x46, 0x7B};

int SHGetKnownFolderPath(const void *id, int flags, void *token, char **path)
{
    char buf[PATH_MAX];
    char *dir = getenv("XDG_DOWNLOAD_DIR");
    if (memcmp(id, downloads, 16) != 0)
        return 0x80070057; /* E_INVALIDARG */
    if (dir == NULL)
    {
        snprintf(buf, sizeof buf, "%s/Downloads", getenv("HOME"));
        dir = buf;
    }
    /* UTF-16 with its null, freed by the caller's FreeCoTaskMem (free under Mono) */
    size_t in = strlen(dir), out = in * 2;
    char *utf16 = calloc(out + 2, 1);
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    *path = utf16;
    iconv(cd, &dir, &in, &utf16, &out);
    iconv_close(cd);
    return 0;
}

int GetVolumeInformation(const char *root, char *name, unsigned name_size, unsigned *serial, unsigned *max_length, unsigned *flags, char *fs, unsigned fs_size)
{
    char path[PATH_MAX], dev[PATH_MAX], dir[PATH_MAX], type[256];
    struct statvfs sv;
    int found = 0;
    if (realpath(root, path) == NULL || statvfs(path, &sv) != 0)
    {
        errno = 3; /* ERROR_PATH_NOT_FOUND */
        return 0;
    }
    FILE *mounts = fopen("/proc/self/mounts", "r");
    while (!found && fscanf(mounts, "%4095s %4095s %255s %*[^\n]", dev, dir, type) == 3)
        found = strcmp(dir, path) == 0;
    fclose(mounts);
    if (!found)
    {
        errno = 144; /* ERROR_DIR_NOT_ROOT */
        return 0;
    }
    snprintf(name, name_size, "%s", dev);
    snprintf(fs, fs_size, "%s", type);
    *serial = (unsigned)sv.f_fsid;
    *max_length = sv.f_namemax;
    *flags = sv.f_flag;
    return 1;
}
