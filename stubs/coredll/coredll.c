/*
 * Stand-in for coredll.dll, the device's system library (see README.md). It holds only the entry
 * points the program reaches: mouse capture (left to the X server), shell icons as blank
 * placeholders, and minimizing the window, which iconifies its top-level X window.
 */
#include <stdint.h>
#include <string.h>
#include <sys/stat.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef int GpStatus;
typedef void GpBitmap;

typedef struct {
    uint32_t GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

GpStatus GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
GpStatus GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, GpBitmap **bitmap);
GpStatus GdipBitmapSetPixel(GpBitmap *bitmap, int x, int y, uint32_t color);
GpStatus GdipDisposeImage(GpBitmap *image);

#define SW_MINIMIZED 6
#define PixelFormat32bppARGB 0x26200A

/* Same layout as ShellIcon.SHFILEINFO. */
typedef struct {
    void *hIcon;
    void *iIcon;
    uint32_t dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

void *SetCapture(void *hWnd)
{
    return NULL;
}

void *ReleaseCapture(void)
{
    return (void *)1;
}

/* A 32 px square placeholder icon: one colour for folders, one for files. */
void *SHGetFileInfo(const char *pszPath, uint32_t dwFileAttributes, SHFILEINFO *psfi, uint32_t cbSizeFileInfo, uint32_t uFlags)
{
    static uintptr_t token = 0;
    char path[4096];
    struct stat st;
    int folder, size = 32, x, y;
    GpBitmap *icon = NULL;
    size_t i;

    if (!token) {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        GdiplusStartup(&token, &input, NULL);
    }
    for (i = 0; pszPath[i] && i < sizeof(path) - 1; i++)
        path[i] = pszPath[i] == '\\' ? '/' : pszPath[i];
    path[i] = 0;
    folder = stat(path, &st) == 0 && S_ISDIR(st.st_mode);

    memset(psfi, 0, sizeof(*psfi));

    if (GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, NULL, &icon) != 0)
        return NULL;
    for (y = 0; y < size; y++)
        for (x = 0; x < size; x++)
            GdipBitmapSetPixel(icon, x, y, folder ? 0xFFE8B830 : 0xFF8CA0B8);
    psfi->hIcon = icon;
    return (void *)1;
}

int DestroyIcon(void *hIcon)
{
    return hIcon && GdipDisposeImage(hIcon) == 0;
}

/* Iconifies the window's top level: the nearest ancestor the window manager marked with
   WM_STATE, else the child of the root window. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    Display *display;
    Window window = (Window)(uintptr_t)hWnd, root, parent, *children;
    unsigned int count;
    Atom wm_state, type;
    int format;
    unsigned long items, after;
    unsigned char *data;
    int done;

    if (nCmdShow != SW_MINIMIZED || !(display = XOpenDisplay(NULL)))
        return 0;
    wm_state = XInternAtom(display, "WM_STATE", False);
    for (;;) {
        data = NULL;
        done = XGetWindowProperty(display, window, wm_state, 0, 2, False, AnyPropertyType, &type, &format, &items, &after, &data) == Success && type != None;
        if (data)
            XFree(data);
        if (done || !XQueryTree(display, window, &root, &parent, &children, &count))
            break;
        if (children)
            XFree(children);
        if (parent == root)
            break;
        window = parent;
    }
    done = XIconifyWindow(display, window, DefaultScreen(display));
    XFlush(display);
    XCloseDisplay(display);
    return done;
}
