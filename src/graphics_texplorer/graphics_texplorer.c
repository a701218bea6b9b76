/*
 * graphics_texplorer: loads PNG images and paints them, alpha-blended, onto the Graphics behind a
 * device context. Built against libgdiplus, where a device context is the GpGraphics itself.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int GpStatus;
typedef void GpGraphics, GpImage, GpRegion;

typedef struct {
    uint32_t GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

GpStatus GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
GpStatus GdipLoadImageFromFile(const uint16_t *filename, GpImage **image);
GpStatus GdipGetImageWidth(GpImage *image, uint32_t *width);
GpStatus GdipGetImageHeight(GpImage *image, uint32_t *height);
GpStatus GdipDisposeImage(GpImage *image);
GpStatus GdipCreateFromHDC(void *hdc, GpGraphics **graphics);
GpStatus GdipDeleteGraphics(GpGraphics *graphics);
GpStatus GdipDrawImageRectI(GpGraphics *graphics, GpImage *image, int x, int y, int width, int height);
GpStatus GdipCreateRegion(GpRegion **region);
GpStatus GdipGetClip(GpGraphics *graphics, GpRegion *region);
GpStatus GdipSetClipRegion(GpGraphics *graphics, GpRegion *region, int combineMode);
GpStatus GdipDeleteRegion(GpRegion *region);

/* Same layout as PngPool.PngPoolElement.PNGINFO. */
typedef struct { unsigned char red, green, blue; } png_color;

typedef struct {
    int compressed;
    int32_t Height;
    int32_t Width;
    int32_t piChannels;
    png_color BackColor;
    void *ppbImage;
    void *bitmap;
    void *dest;
    void *hDC;
    int transparent;
    void *Old;
} PNGINFO;

static void Startup(void)
{
    static uintptr_t token = 0;
    if (!token) {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        GdiplusStartup(&token, &input, NULL);
    }
}

/* UTF-8 path from the caller to the UTF-16 one GDI+ takes; backslashes become slashes. */
static uint16_t *WidePath(const char *path)
{
    size_t n = strlen(path);
    uint16_t *wide = malloc((n + 1) * 2 * sizeof(uint16_t));
    const unsigned char *s = (const unsigned char *)path;
    size_t i = 0;
    while (*s) {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*s & 0xC0) == 0x80) c = (c << 6) | (*s++ & 0x3F);
        if (c == '\\') c = '/';
        if (c >= 0x10000) {
            c -= 0x10000;
            wide[i++] = 0xD800 | (c >> 10);
            c = 0xDC00 | (c & 0x3FF);
        }
        wide[i++] = (uint16_t)c;
    }
    wide[i] = 0;
    return wide;
}

int LoadPng(const char *filename, PNGINFO *png)
{
    GpImage *image = NULL;
    uint32_t width = 0, height = 0;
    uint16_t *wide;
    GpStatus status;

    Startup();
    wide = WidePath(filename);
    status = GdipLoadImageFromFile(wide, &image);
    free(wide);
    if (status != 0)
        return 0;
    GdipGetImageWidth(image, &width);
    GdipGetImageHeight(image, &height);
    memset(png, 0, sizeof(*png));
    png->Width = (int32_t)width;
    png->Height = (int32_t)height;
    png->piChannels = 4;
    png->transparent = 1;
    png->bitmap = image;
    return 1;
}

int DisposePng(PNGINFO *png)
{
    if (png->bitmap)
        GdipDisposeImage(png->bitmap);
    png->bitmap = NULL;
    return 1;
}

/* Draws through a new Graphics on the same surface, keeping the clip of the one behind hdc. */
int PaintPngStretched(void *hdc, int X, int Y, int cxWinSize, int cyWinSize, PNGINFO *png)
{
    GpGraphics *g = NULL;
    GpRegion *clip = NULL;
    GpStatus status;

    if (!png->bitmap || GdipCreateFromHDC(hdc, &g) != 0)
        return 0;
    if (GdipCreateRegion(&clip) == 0) {
        if (GdipGetClip(hdc, clip) == 0)
            GdipSetClipRegion(g, clip, 0);
        GdipDeleteRegion(clip);
    }
    status = GdipDrawImageRectI(g, png->bitmap, X, Y, cxWinSize, cyWinSize);
    GdipDeleteGraphics(g);
    return status == 0;
}

int PaintPng(void *hdc, int X, int Y, PNGINFO *png)
{
    return PaintPngStretched(hdc, X, Y, png->Width, png->Height, png);
}
