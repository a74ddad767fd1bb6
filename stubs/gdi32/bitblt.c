/*
 * Stand-in for Windows' gdi32 BitBlt (a host part Mono lacks; Mono maps gdi32 to libgdiplus, which has no
 * BitBlt). Under Mono a device context from Graphics.GetHdc() is the libgdiplus graphics object itself, whose
 * second field is its cairo context: BitBlt paints the source graphics' cairo surface (a window, read back
 * from the X server) into the destination's (a bitmap). Only the plain copy (SRCCOPY) is done.
 * Routed by the dllmap in Cacadu.exe.config.
 */
#include <stddef.h>
#include <cairo/cairo.h>

typedef struct { int backend; cairo_t *ct; } gdiplus_graphics_head;

int BitBlt(void *dest, int x, int y, int width, int height, void *src, int x_src, int y_src, int rop)
{
    (void)rop;
    cairo_t *d = dest ? ((gdiplus_graphics_head *)dest)->ct : NULL;
    cairo_t *s = src ? ((gdiplus_graphics_head *)src)->ct : NULL;
    if (!d || !s)
        return 0;
    cairo_surface_t *source = cairo_get_target(s);
    cairo_surface_flush(source);
    cairo_save(d);
    cairo_identity_matrix(d);
    cairo_reset_clip(d);
    cairo_set_operator(d, CAIRO_OPERATOR_SOURCE);
    cairo_set_source_surface(d, source, x - x_src, y - y_src);
    cairo_rectangle(d, x, y, width, height);
    cairo_fill(d);
    cairo_restore(d);
    cairo_surface_flush(cairo_get_target(d));
    return 1;
}
