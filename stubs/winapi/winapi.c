/* Stand-in for the Windows DLLs user32 and kernel32 (the calls of the .NET forms, DotNetForms.dll):
 * the process snapshot lists this machine's processes (from /proc). The client's document area is
 * the window the client stand-in names in ZENTEREL_CLIENT_MDI (its main window, stubs/SAPbouiCOM):
 * it is the one child window enumerated, of the client's MDI class. Under Mono a window handle is
 * its X11 window, so SetParent and GetWindowRect work on the display through Xlib; other calls that
 * would change a window change nothing and report failure. Mapped by Mono's dllmap
 * (DotNetForms.dll.config); built with gcc into libwinapi.so. */
#include <stdint.h>
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <dirent.h>
#include <X11/Xlib.h>

typedef int (*WNDENUMPROC)(void *hwnd, int lParam);

/* user32 */
int RedrawWindow(void *hwnd, void *rect, void *rgn, unsigned int flags) { return 0; }
static Display *display;

static Display *Connect(void)
{
    if (!display) display = XOpenDisplay(NULL);
    return display;
}

/* The client's document area, as its stand-in names it (0: no client window). */
static Window ClientArea(void)
{
    const char *area = getenv("ZENTEREL_CLIENT_MDI");
    return area ? (Window)strtoul(area, NULL, 10) : 0;
}

/* Fills left, top, right, bottom in screen coordinates, as Windows does. */
int GetWindowRect(intptr_t hwnd, int *rect)
{
    Window root, child;
    int x, y;
    unsigned int w, h, border, depth;
    if (!hwnd || !rect || !Connect() || !XGetGeometry(display, (Window)hwnd, &root, &x, &y, &w, &h, &border, &depth)) return 0;
    XTranslateCoordinates(display, (Window)hwnd, root, 0, 0, &x, &y, &child);
    rect[0] = x; rect[1] = y; rect[2] = x + (int)w; rect[3] = y + (int)h;
    return 1;
}

/* A Mono form's handle is its client window inside its whole window: the whole window moves into
 * the new parent (none: the root), and the old parent is returned. */
void *SetParent(void *child, void *parent)
{
    Window root, up, *children;
    unsigned int n;
    if (!child || !Connect() || !XQueryTree(display, (Window)child, &root, &up, &children, &n)) return NULL;
    if (children) XFree(children);
    Window whole = up != root ? up : (Window)child;
    Window old = root;
    if (!XQueryTree(display, whole, &root, &old, &children, &n)) return NULL;
    if (children) XFree(children);
    XReparentWindow(display, whole, parent ? (Window)parent : root, 0, 0);
    XFlush(display);
    return (void *)old;
}
int GetWindowLong(void *hwnd, int index) { return 0; }
int SetWindowLong(void *hwnd, int index, int value) { return 0; }
int SetForegroundWindow(void *hwnd) { return 0; }
void *GetForegroundWindow(void) { return NULL; }
int EnumChildWindows(void *parent, WNDENUMPROC proc, int lParam)
{
    Window area = ClientArea();
    if (area && proc) proc((void *)area, lParam);
    return area != 0;
}
void GetClassName(int hwnd, char *name, int max)
{
    if (name && max > 0) snprintf(name, (size_t)max, "%s", hwnd && (Window)(unsigned int)hwnd == ClientArea() ? "TMMDIClientClass" : "");
}
void *SendMessage(void *hwnd, unsigned int msg, uintptr_t wParam, intptr_t lParam) { return NULL; }
/* the keyboard: no key is held down */
short GetKeyState(int key) { return 0; }
short GetAsyncKeyState(int key) { return 0; }

/* kernel32: the Toolhelp process snapshot over /proc; no libraries */
typedef struct {
    uint32_t dwSize;
    uint32_t cntUsage;
    uint32_t th32ProcessID;
    void *th32DefaultHeapID;
    uint32_t th32ModuleID;
    uint32_t cntThreads;
    uint32_t th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    char szExeFile[256];
} PROCESSENTRY32;

static DIR *snapshots[64];

int CreateToolhelp32Snapshot(unsigned int flags, unsigned int pid)
{
    for (int i = 0; i < 64; i++)
        if (!snapshots[i]) {
            snapshots[i] = opendir("/proc");
            return snapshots[i] ? i + 1 : -1;
        }
    return -1;
}

/* Fills the next process: id, parent id (from /proc/<id>/stat) and name. */
int Process32Next(int snapshot, PROCESSENTRY32 *pe)
{
    if (snapshot < 1 || snapshot > 64 || !snapshots[snapshot - 1] || !pe) return 0;
    struct dirent *e;
    while ((e = readdir(snapshots[snapshot - 1])) != NULL) {
        if (!isdigit((unsigned char)e->d_name[0])) continue;
        char path[64], line[512];
        snprintf(path, sizeof path, "/proc/%s/stat", e->d_name);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        size_t n = fread(line, 1, sizeof line - 1, f);
        fclose(f);
        line[n] = 0;
        char *open = strchr(line, '('), *close = strrchr(line, ')');
        if (!open || !close) continue;
        int ppid = 0;
        char state;
        if (sscanf(close + 2, "%c %d", &state, &ppid) != 2) continue;
        pe->th32ProcessID = (uint32_t)atoi(e->d_name);
        pe->th32ParentProcessID = (uint32_t)ppid;
        size_t len = (size_t)(close - open - 1);
        if (len > 255) len = 255;
        memcpy(pe->szExeFile, open + 1, len);
        pe->szExeFile[len] = 0;
        return 1;
    }
    return 0;
}

int CloseHandle(int handle)
{
    if (handle < 1 || handle > 64 || !snapshots[handle - 1]) return 0;
    closedir(snapshots[handle - 1]);
    snapshots[handle - 1] = NULL;
    return 1;
}

int LoadLibrary(const char *name) { return 0; }
int GetProcAddress(int module, const char *name) { return 0; }
int FreeLibrary(int module) { return 0; }
