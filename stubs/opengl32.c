/*
 * libopengl32.so: a stand-in for the Windows OpenGL (wgl*), GDI (gdi32) and
 * user32 entry points that GLAPPanel calls, on Mesa GLX and Xlib, with
 * fontconfig, FreeType and FTGL for fonts. The gl* functions are Mesa's own,
 * found through this library's libGL dependency.
 */
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/gl.h>
#include <GL/glx.h>
#include <fontconfig/fontconfig.h>
#include <ft2build.h>
#include FT_FREETYPE_H
#include <FTGL/ftgl.h>

typedef int BOOL;

#define WGL_FONT_LINES 0
#define WGL_FONT_POLYGONS 1
#define OUTLINE_SIZE 100 /* FTGL face size; lists scale by 1/OUTLINE_SIZE */

/* A font made by CreateFont: what was asked for and the file chosen. */
typedef struct {
	char face[64];
	int height, weight, italic, pitch, charset;
	char file[1024];
} FONT;

/* A device context: a window, its pixel format and the selected font. */
typedef struct {
	Window win;
	int screen, format;
	VisualID visual;
	FONT *font;
} DC;

typedef struct {
	float blackBoxX, blackBoxY, originX, originY, cellIncX, cellIncY;
} GLYPHMETRICSFLOAT;	/* origin = upper left of the black box */

static Display *dpy;
static int x_error;
static int (*prev_handler)(Display *, XErrorEvent *);
static __thread DC *cur_dc;
static FT_Library ft;

/* Record errors on our connection instead of exiting; pass others on. */
static int on_x_error(Display *d, XErrorEvent *e)
{
	if (d == dpy) {
		x_error = e->error_code;
		return 0;
	}
	return prev_handler ? prev_handler(d, e) : 0;
}

static Display *display(void)
{
	if (!dpy && (dpy = XOpenDisplay(NULL)))
		prev_handler = XSetErrorHandler(on_x_error);
	return dpy;
}

void *GetDC(void *hwnd)
{
	XWindowAttributes wa;
	DC *dc;

	if (!hwnd || !display())
		return NULL;
	/* The window may have been made on another connection: sync, check. */
	XSync(dpy, False);
	x_error = 0;
	if (!XGetWindowAttributes(dpy, (Window)hwnd, &wa) || x_error)
		return NULL;
	if (!(dc = calloc(1, sizeof(*dc))))
		return NULL;
	dc->win = (Window)hwnd;
	dc->screen = XScreenNumberOfScreen(wa.screen);
	dc->visual = XVisualIDFromVisual(wa.visual);
	return dc;
}

int ReleaseDC(void *hwnd, DC *dc)
{
	if (!dc || dc->win != (Window)hwnd)
		return 0;
	free(dc);
	return 1;
}

static XVisualInfo *visual_info(DC *dc)
{
	XVisualInfo tmpl;
	int n;

	tmpl.visualid = dc->visual;
	tmpl.screen = dc->screen;
	return XGetVisualInfo(dpy, VisualIDMask | VisualScreenMask, &tmpl, &n);
}

/* The window's visual is fixed, so it is the only format offered. */
int ChoosePixelFormat(DC *dc, void *pfd)
{
	XVisualInfo *vi;
	int gl = 0, rgba = 0, db = 0;

	if (!dc || !(vi = visual_info(dc)))
		return 0;
	glXGetConfig(dpy, vi, GLX_USE_GL, &gl);
	glXGetConfig(dpy, vi, GLX_RGBA, &rgba);
	glXGetConfig(dpy, vi, GLX_DOUBLEBUFFER, &db);
	XFree(vi);
	return gl && rgba && db ? (int)dc->visual : 0;
}

BOOL SetPixelFormat(DC *dc, int format, void *pfd)
{
	if (!dc || !format || (VisualID)format != dc->visual)
		return 0;
	dc->format = format;
	return 1;
}

BOOL SwapBuffers(DC *dc)
{
	if (!dc || !dpy)
		return 0;
	glXSwapBuffers(dpy, dc->win);
	return 1;
}

void *CreateFont(int height, int width, int escapement, int orientation,
		 int weight, unsigned italic, unsigned underline,
		 unsigned strikeout, unsigned charset, unsigned outprec,
		 unsigned clipprec, unsigned quality, unsigned pitch,
		 const char *face)
{
	FcPattern *p, *m;
	FcResult r;
	FcChar8 *file = NULL;
	FONT *f;
	const char *lang = NULL;

	if (!(f = calloc(1, sizeof(*f))))
		return NULL;
	if (face)
		strncpy(f->face, face, sizeof(f->face) - 1);
	f->height = height;
	f->weight = weight ? weight : 400;
	f->italic = italic != 0;
	f->pitch = pitch & 3;
	f->charset = charset;

	p = FcPatternCreate();
	if (f->face[0])
		FcPatternAddString(p, FC_FAMILY, (FcChar8 *)f->face);
	FcPatternAddDouble(p, FC_PIXEL_SIZE, height ? abs(height) : 16);
	FcPatternAddInteger(p, FC_WEIGHT, FcWeightFromOpenType(f->weight));
	FcPatternAddInteger(p, FC_SLANT,
			    f->italic ? FC_SLANT_ITALIC : FC_SLANT_ROMAN);
	if (f->pitch == 1)
		FcPatternAddInteger(p, FC_SPACING, FC_MONO);
	switch (charset) {
	case 136: lang = "zh-tw"; break;
	case 161: lang = "el"; break;
	case 204: lang = "ru"; break;
	}
	if (lang)
		FcPatternAddString(p, FC_LANG, (const FcChar8 *)lang);
	FcConfigSubstitute(NULL, p, FcMatchPattern);
	FcDefaultSubstitute(p);
	m = FcFontMatch(NULL, p, &r);
	FcPatternDestroy(p);
	if (m && FcPatternGetString(m, FC_FILE, 0, &file) == FcResultMatch)
		strncpy(f->file, (char *)file, sizeof(f->file) - 1);
	if (m)
		FcPatternDestroy(m);
	if (!f->file[0]) {
		free(f);
		return NULL;
	}
	return f;
}

/* Returns the font selected before. */
void *SelectObject(DC *dc, FONT *font)
{
	FONT *old;

	if (!dc)
		return NULL;
	old = dc->font;
	dc->font = font;
	return old;
}

BOOL DeleteObject(FONT *font)
{
	if (!font)
		return 0;
	free(font);
	return 1;
}

void *wglCreateContext(DC *dc)
{
	XVisualInfo *vi;
	GLXContext ctx;

	if (!dc || !dc->format || !(vi = visual_info(dc)))
		return NULL;
	ctx = glXCreateContext(dpy, vi, NULL, True);
	XFree(vi);
	return ctx;
}

BOOL wglMakeCurrent(DC *dc, GLXContext ctx)
{
	Bool ok;

	if (!ctx) {
		if (dpy)
			glXMakeCurrent(dpy, None, NULL);
		cur_dc = NULL;
		return 1;
	}
	if (!dc || !dpy)
		return 0;
	x_error = 0;
	ok = glXMakeCurrent(dpy, dc->win, ctx);
	XSync(dpy, False);
	if (!ok || x_error)
		return 0;
	cur_dc = dc;
	return 1;
}

BOOL wglDeleteContext(GLXContext ctx)
{
	if (!ctx || !dpy)
		return 0;
	if (glXGetCurrentContext() == ctx) {
		glXMakeCurrent(dpy, None, NULL);
		cur_dc = NULL;
	}
	glXDestroyContext(dpy, ctx);
	return 1;
}

void *wglGetCurrentDC(void)
{
	return cur_dc;
}

void *wglGetCurrentContext(void)
{
	return glXGetCurrentContext();
}

/* One list per char: its glyph at the raster position, then the advance. */
BOOL wglUseFontBitmaps(DC *dc, unsigned first, unsigned count, unsigned base)
{
	static const GLubyte empty[1];
	FONT *f;
	FT_Face face;
	FT_Size_RequestRec req = { FT_SIZE_REQUEST_TYPE_REAL_DIM, 0, 0, 0, 0 };
	GLubyte *buf;
	unsigned i;
	int r, ok = 1;

	if (!dc || !(f = dc->font) || !glXGetCurrentContext())
		return 0;
	if ((!ft && FT_Init_FreeType(&ft)) || FT_New_Face(ft, f->file, 0, &face))
		return 0;
	if (f->height > 0) {
		req.height = f->height * 64;
		FT_Request_Size(face, &req);
	} else {
		FT_Set_Pixel_Sizes(face, 0, f->height ? -f->height : 16);
	}
	glPushClientAttrib(GL_CLIENT_PIXEL_STORE_BIT);
	glPixelStorei(GL_UNPACK_ALIGNMENT, 1);
	glPixelStorei(GL_UNPACK_ROW_LENGTH, 0);
	glPixelStorei(GL_UNPACK_SKIP_ROWS, 0);
	glPixelStorei(GL_UNPACK_SKIP_PIXELS, 0);
	glPixelStorei(GL_UNPACK_LSB_FIRST, GL_FALSE);
	for (i = 0; i < count; i++) {
		FT_GlyphSlot g;
		FT_Bitmap *b;
		int bpr;

		if (FT_Load_Char(face, first + i,
				 FT_LOAD_RENDER | FT_LOAD_TARGET_MONO)) {
			ok = 0;
			break;
		}
		g = face->glyph;
		b = &g->bitmap;
		bpr = (b->width + 7) / 8;
		buf = NULL;
		if (b->rows && b->width && (buf = malloc(bpr * b->rows)))
			for (r = 0; r < (int)b->rows; r++)	/* bottom row first */
				memcpy(buf + r * bpr, b->buffer +
				       (b->rows - 1 - r) * b->pitch, bpr);
		glNewList(base + i, GL_COMPILE);
		glBitmap(buf ? b->width : 0, buf ? b->rows : 0,
			 -g->bitmap_left, (int)b->rows - g->bitmap_top,
			 g->advance.x / 64.0f, g->advance.y / 64.0f,
			 buf ? buf : empty);
		glEndList();
		free(buf);
	}
	glPopClientAttrib();
	FT_Done_Face(face);
	return ok;
}

/* Code point to UTF-8 (FTGL's input); 0 gives the empty string. */
static void utf8(unsigned c, char *s)
{
	if (c < 0x80) {
		*s++ = c;
	} else if (c < 0x800) {
		*s++ = 0xc0 | c >> 6;
		*s++ = 0x80 | (c & 0x3f);
	} else {
		*s++ = 0xe0 | (c >> 12 & 0x0f);
		*s++ = 0x80 | (c >> 6 & 0x3f);
		*s++ = 0x80 | (c & 0x3f);
	}
	*s = 0;
}

/* One list per char: the glyph with em = 1.0, then a move by its advance. */
BOOL wglUseFontOutlines(DC *dc, unsigned first, unsigned count, unsigned base,
			float deviation, float extrusion, int format,
			GLYPHMETRICSFLOAT *gm)
{
	FONT *f;
	FTGLfont *font;
	const float s = 1.0f / OUTLINE_SIZE;
	float bb[6], adv;
	char str[4];
	unsigned i, c;
	int ctrl;

	if (!dc || !(f = dc->font) || !glXGetCurrentContext())
		return 0;
	font = format == WGL_FONT_POLYGONS ? ftglCreateExtrudeFont(f->file) :
	       format == WGL_FONT_LINES ? ftglCreateOutlineFont(f->file) : NULL;
	if (!font)
		return 0;
	ftglSetFontDisplayList(font, 0);
	if (!ftglSetFontFaceSize(font, OUTLINE_SIZE, 72)) {
		ftglDestroyFont(font);
		return 0;
	}
	if (format == WGL_FONT_POLYGONS)
		ftglSetFontDepth(font, extrusion * OUTLINE_SIZE);
	for (i = 0; i < count; i++) {
		c = (first + i) & 0xffff;
		utf8(c, str);
		ctrl = c < 0x20 || (c >= 0x7f && c < 0xa0);
		adv = ftglGetFontAdvance(font, str) * s;
		glNewList(base + i, GL_COMPILE);
		if (!ctrl) {	/* normals come back to unit length after the scale */
			glPushAttrib(GL_ENABLE_BIT);
			glEnable(GL_NORMALIZE);
			glPushMatrix();
			glScalef(s, s, s);
			ftglRenderFont(font, str, FTGL_RENDER_ALL);
			glPopMatrix();
			glPopAttrib();
		}
		glTranslatef(adv, 0, 0);
		glEndList();
		if (gm) {
			memset(bb, 0, sizeof(bb));
			if (!ctrl)
				ftglGetFontBBox(font, str, -1, bb);
			gm[i].blackBoxX = (bb[3] - bb[0]) * s;
			gm[i].blackBoxY = (bb[4] - bb[1]) * s;
			gm[i].originX = bb[0] * s;
			gm[i].originY = bb[4] * s;
			gm[i].cellIncX = adv;
			gm[i].cellIncY = 0;
		}
	}
	ftglDestroyFont(font);
	return 1;
}
