/*
 * Stand-in for the Windows API calls the program makes (user32, gdi32, kernel32), for running
 * under Mono on Linux. Built into libwinapi.so next to the programs; their configuration
 * (app.config here) maps user32.dll, gdi32.dll and kernel32.dll to it on non-Windows systems only.
 *
 * MessageBox shows a real prompt with xmessage and returns the button the user pressed.
 * GetIconInfo/DeleteObject work on libgdiplus images (on Mono an Icon's handle is a GpBitmap*).
 * GlobalMemoryStatusEx fills the memory figures from sysinfo(). SendMessage does nothing.
 */
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/wait.h>
#include <sys/sysinfo.h>

typedef void GpImage;
extern int GdipCloneImage(GpImage *image, GpImage **cloneImage);
extern int GdipDisposeImage(GpImage *image);

typedef struct
{
    int32_t fIcon;
    int32_t xHotspot;
    int32_t yHotspot;
    void *hbmMask;
    void *hbmColor;
} ICONINFO;

typedef struct
{
    int32_t dwLength;
    int32_t dwMemoryLoad;
    int64_t ullTotalPhys;
    int64_t ullAvailPhys;
    int64_t ullTotalPageFile;
    int64_t ullAvailPageFile;
    int64_t ullTotalVirtual;
    int64_t ullAvailVirtual;
    int64_t ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

/* The buttons of each MB_* button set (low nibble of the options) with their ID* results. */
static const char *button_sets[] =
{
    "OK:1",
    "OK:1,Cancel:2",
    "Abort:3,Retry:4,Ignore:5",
    "Yes:6,No:7,Cancel:2",
    "Yes:6,No:7",
    "Retry:4,Cancel:2",
    "Cancel:2,Try Again:10,Continue:11"
};

int MessageBox(void *hwnd, const char *text, const char *caption, int options)
{
    int set = options & 0x0F;
    if (set > 6)
        set = 0;

    pid_t pid = fork();
    if (pid == 0)
    {
        execlp("xmessage", "xmessage", "-center", "-title", caption ? caption : "",
               "-buttons", button_sets[set], text ? text : "", (char *)NULL);
        _exit(0);
    }

    int status = 0;
    if (pid < 0 || waitpid(pid, &status, 0) < 0 || !WIFEXITED(status))
        return 0;
    return WEXITSTATUS(status);
}

int MessageBoxA(void *hwnd, const char *text, const char *caption, int options)
{
    return MessageBox(hwnd, text, caption, options);
}

int GetIconInfo(void *hIcon, ICONINFO *info)
{
    memset(info, 0, sizeof(ICONINFO));
    info->fIcon = 1;
    if (GdipCloneImage(hIcon, (GpImage **)&info->hbmColor) != 0)
        return 0;
    if (GdipCloneImage(hIcon, (GpImage **)&info->hbmMask) != 0)
        return 0;
    return 1;
}

int DeleteObject(void *hObject)
{
    return hObject != NULL && GdipDisposeImage(hObject) == 0;
}

int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    struct sysinfo si;
    if (sysinfo(&si) != 0)
        return 0;

    int64_t unit = si.mem_unit;
    status->ullTotalPhys = (int64_t)si.totalram * unit;
    status->ullAvailPhys = (int64_t)si.freeram * unit;
    status->ullTotalPageFile = (int64_t)(si.totalram + si.totalswap) * unit;
    status->ullAvailPageFile = (int64_t)(si.freeram + si.freeswap) * unit;
    status->ullTotalVirtual = status->ullTotalPageFile;
    status->ullAvailVirtual = status->ullAvailPageFile;
    status->ullAvailExtendedVirtual = 0;
    status->dwMemoryLoad = si.totalram == 0 ? 0 : (int32_t)(100 - (100 * si.freeram) / si.totalram);
    return 1;
}

intptr_t SendMessage(void *hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}
