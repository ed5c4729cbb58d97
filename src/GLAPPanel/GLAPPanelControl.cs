/*
 * Wraps a WinForms user control around a native OpenGL rendering context and a viewport block
 * owned by the HK_OpenGL_DLL library. OnLoad creates the context through InitialGL, which also
 * builds the bitmap and outline font display lists. OnPaint then makes the context current,
 * clears, applies the viewport, draws the optional grid, axes and viewport tag, lets Paint
 * handlers draw, and swaps buffers. The mouse and keyboard overrides feed trackball, slide, zoom
 * and preset-view calls into the same unmanaged viewport block. The designer properties switch
 * these built-ins on or off or rebuild fonts, and Dispose releases the context, font lists and
 * viewport memory.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using HK_OpenGL_DLL;


namespace GLAPPanel
{
	// ENUM TYPE DEFINITION BEGIN =====================
	// BOOL Type
	public enum BOOLTYPE
	{
		/// <summary>
		/// These values line up with the 0/1 int and byte flags stored in the control, which the
		/// properties cast directly to and from this enum.
		/// </summary>
		ENABLE = 1,
		DISABLE = 0,
	};

	// ColorBits
	public enum COLORBITS
	{
		/// <summary>
		/// These are choice indices, not bit counts; the Color_Bit property maps them to 16, 24 or
		/// 32 for the pixel format request.
		/// </summary>
		COLOR_BIT_16 = 0,
		COLOR_BIT_24 = 1,
		COLOR_BIT_32 = 2
	};
	//==================================================
	// BufferBits
	public enum DEPTHBITS
	{
		/// <summary>
		/// Also indices; Depth_Bit turns them into 16 or 32 depth bits.
		/// </summary>
		DEPTH_BIT_16 = 0,
		DEPTH_BIT_32 = 1
	};
	// ENUM TYPE DEFINITION END =====================


	// OpenGL, WGL and GDI entry points
	internal static class NativeMethods
	{
		/// <summary>
		/// Numeric enumerants and attribute masks from the OpenGL headers, passed unchanged to the
		/// opengl32 entry points below; the *_BIT masks are combined with | for glPushAttrib and
		/// glClear.
		/// </summary>
		public const uint GL_CURRENT_BIT = 0x00000001;
		public const uint GL_LINE_BIT = 0x00000004;
		public const uint GL_LIGHTING_BIT = 0x00000040;
		public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
		public const uint GL_ENABLE_BIT = 0x00002000;
		public const uint GL_COLOR_BUFFER_BIT = 0x00004000;
		public const uint GL_LIST_BIT = 0x00020000;
		public const uint GL_LINES = 0x0001;
		public const uint GL_LIGHTING = 0x0B50;
		public const uint GL_COLOR_MATERIAL = 0x0B57;
		public const uint GL_BLEND = 0x0BE2;
		public const uint GL_UNSIGNED_BYTE = 0x1401;
		public const uint GL_DEPTH_TEST = 0x0B71;
		public const uint GL_LIGHT0 = 0x4000;
		public const uint GL_MODELVIEW_MATRIX = 0x0BA6;
		public const uint GL_PROJECTION_MATRIX = 0x0BA7;
		public const uint GL_MODELVIEW = 0x1700;
		public const uint GL_PROJECTION = 0x1701;
		public const uint GL_TRANSFORM_BIT = 0x00001000;
		public const uint GL_VIEWPORT_BIT = 0x00000800;

		/// <summary>
		/// Pixel format flags and type bytes written into PIXELFORMATDESCRIPTOR by InitialGL; the
		/// three flag bits are OR-ed together to ask for a double-buffered OpenGL window surface.
		/// </summary>
		public const uint PFD_DOUBLEBUFFER = 0x00000001;
		public const uint PFD_DRAW_TO_WINDOW = 0x00000004;
		public const uint PFD_SUPPORT_OPENGL = 0x00000020;
		public const byte PFD_TYPE_RGBA = 0;
		public const byte PFD_MAIN_PLANE = 0;

		/// <summary>
		/// GetDC and ReleaseDC bracket the window device context, which the control holds for the
		/// whole life of its GL context.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("gdi32.dll")]
		public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR ppfd);
		[DllImport("gdi32.dll")]
		public static extern bool SetPixelFormat(IntPtr hdc, int format, ref PIXELFORMATDESCRIPTOR ppfd);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation,
			int fnWeight, uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet,
			uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, string lpszFace);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
		/// <summary>
		/// wglUseFontBitmaps and wglUseFontOutlines turn the font currently selected into the DC
		/// into one display list per character, starting at listBase.
		/// </summary>
		[DllImport("opengl32.dll")]
		public static extern IntPtr wglCreateContext(IntPtr hdc);
		[DllImport("opengl32.dll")]
		public static extern bool wglUseFontBitmaps(IntPtr hdc, uint first, uint count, uint listBase);
		[DllImport("opengl32.dll")]
		public static extern unsafe bool wglUseFontOutlines(IntPtr hdc, uint first, uint count, uint listBase,
			float deviation, float extrusion, int format, GLYPHMETRICSFLOAT* lpgmf);

		/// <summary>
		/// glGenLists returns the first of range consecutive unused list names, or 0 on failure;
		/// the font code treats a base of 0 as having no lists.
		/// </summary>
		[DllImport("opengl32.dll")]
		public static extern uint glGenLists(int range);
		[DllImport("opengl32.dll")]
		public static extern void glViewport(int x, int y, int width, int height);
		[DllImport("opengl32.dll")]
		public static extern void glMatrixMode(uint mode);
		[DllImport("opengl32.dll")]
		public static extern unsafe void glLoadMatrixd(double* m);
		[DllImport("opengl32.dll")]
		public static extern unsafe void glGetDoublev(uint pname, double* data);
		[DllImport("opengl32.dll")]
		public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);

		/// <summary>
		/// GL calls go to whichever context is current on the calling thread, which is why most
		/// methods below make this panel's context current before drawing.
		/// </summary>
		[DllImport("opengl32.dll")]
		public static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc);
		[DllImport("opengl32.dll")]
		public static extern bool wglDeleteContext(IntPtr hglrc);
		[DllImport("opengl32.dll")]
		public static extern IntPtr wglGetCurrentDC();
		[DllImport("opengl32.dll")]
		public static extern IntPtr wglGetCurrentContext();
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("gdi32.dll")]
		public static extern bool SwapBuffers(IntPtr hdc);

		[DllImport("opengl32.dll")]
		public static extern void glPushAttrib(uint mask);
		[DllImport("opengl32.dll")]
		public static extern void glPopAttrib();
		[DllImport("opengl32.dll")]
		public static extern void glEnable(uint cap);
		[DllImport("opengl32.dll")]
		public static extern void glDisable(uint cap);
		[DllImport("opengl32.dll")]
		public static extern void glLineWidth(float width);
		[DllImport("opengl32.dll")]
		public static extern void glColor3ub(byte red, byte green, byte blue);
		[DllImport("opengl32.dll")]
		public static extern void glColor3f(float red, float green, float blue);
		[DllImport("opengl32.dll")]
		public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);
		[DllImport("opengl32.dll")]
		public static extern void glBegin(uint mode);
		[DllImport("opengl32.dll")]
		public static extern void glEnd();
		[DllImport("opengl32.dll")]
		public static extern void glVertex3f(float x, float y, float z);
		[DllImport("opengl32.dll")]
		public static extern void glClearColor(float red, float green, float blue, float alpha);
		[DllImport("opengl32.dll")]
		public static extern void glClear(uint mask);
		[DllImport("opengl32.dll")]
		public static extern void glLoadIdentity();
		[DllImport("opengl32.dll")]
		public static extern void glDeleteLists(uint list, int range);
		[DllImport("opengl32.dll")]
		public static extern byte glIsList(uint list);
		[DllImport("opengl32.dll")]
		public static extern void glListBase(uint listBase);
		/// <summary>
		/// glCallLists runs n list names read from lists, each offset by the value set with
		/// glListBase.
		/// </summary>
		[DllImport("opengl32.dll")]
		public static extern unsafe void glCallLists(int n, uint type, void* lists);
		[DllImport("opengl32.dll")]
		public static extern void glPushMatrix();
		[DllImport("opengl32.dll")]
		public static extern void glPopMatrix();
		[DllImport("opengl32.dll")]
		public static extern void glRasterPos2i(int x, int y);
		[DllImport("opengl32.dll")]
		public static extern void glTranslatef(float x, float y, float z);
	}

	// PIXELFORMATDESCRIPTOR of WGL
	[StructLayout(LayoutKind.Sequential)]
	internal struct PIXELFORMATDESCRIPTOR
	{
		/// <summary>
		/// Sequential layout keeps the fields in the order of the native descriptor; InitialGL sets
		/// nSize to the size of this struct and leaves unused fields at zero.
		/// </summary>
		public ushort nSize;
		public ushort nVersion;
		public uint dwFlags;
		public byte iPixelType;
		public byte cColorBits;
		public byte cRedBits;
		public byte cRedShift;
		public byte cGreenBits;
		public byte cGreenShift;
		public byte cBlueBits;
		public byte cBlueShift;
		public byte cAlphaBits;
		public byte cAlphaShift;
		public byte cAccumBits;
		public byte cAccumRedBits;
		public byte cAccumGreenBits;
		public byte cAccumBlueBits;
		public byte cAccumAlphaBits;
		public byte cDepthBits;
		public byte cStencilBits;
		public byte cAuxBuffers;
		public byte iLayerType;
		public byte bReserved;
		public uint dwLayerMask;
		public uint dwVisibleMask;
		public uint dwDamageMask;
	}

	// GLYPHMETRICSFLOAT of WGL: metrics of one outline font glyph
	[StructLayout(LayoutKind.Sequential)]
	internal struct GLYPHMETRICSFLOAT
	{
		/// <summary>
		/// One entry per character, filled by wglUseFontOutlines into the 256-entry unmanaged array
		/// that Build3DFont allocates.
		/// </summary>
		public float gmfBlackBoxX;
		public float gmfBlackBoxY;
		public float gmfptGlyphOriginX;
		public float gmfptGlyphOriginY;
		public float gmfCellIncX;
		public float gmfCellIncY;
	}


	///////////////////////////////////////////////////////////
	/// <summary>
	///		Summary description for HKGLAPPanelControl
	/// </summary>
	///////////////////////////////////////////////////////////
	[ToolboxItem(true), Designer(typeof(HKGLAPPanelControlDesign)), ToolboxBitmap(typeof(HKGLAPPanelControl))]
	//////////////////////////////////
	public unsafe partial class HKGLAPPanelControl : System.Windows.Forms.UserControl
	{
		///////////////////////////////////////////////////////////
		/// <summary>
		/// Required designer variable.
		/// </summary>
		///////////////////////////////////////////////////////////
		private System.ComponentModel.Container components;

		// Variables for OpenGL
		private IntPtr m_hwnd;
		/// <summary>
		/// m_hdc is the DC obtained by GetDC in InitialGL, and m_hglrc is the context created on
		/// it. Zero in either means there is no usable GL surface, and ResizeGL, the font builders
		/// and MakeGLPanelCurrent test for this before doing any work.
		/// </summary>
		private IntPtr m_hdc;
		private IntPtr m_hglrc;

		// Format for OpenGL
		private byte m_Color_Bit;
		/// <summary>
		/// Nonzero flags ask InitialGL for an 8-bit alpha channel, a 64-bit accumulation buffer, 8
		/// stencil bits or one auxiliary buffer, while the colour and Z fields hold actual bit
		/// counts. All of them take effect only when InitialGL runs, so changing them later leaves
		/// an existing context as it is.
		/// </summary>
		private byte m_Alpha_Buffer_Flag;
		private byte m_Accum_Buffer_Flag;
		private byte m_Z_Buffer_Bit;
		private byte m_Stencil_Buffer_Flag;
		private byte m_Aux_Buffer_Flag;

		// Variables for 2D Font
		private uint base_2D_Font;
		/// <summary>
		/// base_2D_Font is the first of 96 display lists for characters 32 to 127, or 0 when none
		/// exist; this flag decides whether Build2DFont creates them at all.
		/// </summary>
		private int IfUse_2D_Font;
		private HKCFont2DType m_Font2D_Type;

		// Variables for 3D Font
		private uint base_3D_Font;
		/// <summary>
		/// base_3D_Font is the first of 256 outline lists, or 0 when none exist; the font setting,
		/// extrusion depth and draw mode below are the inputs to wglUseFontOutlines.
		/// </summary>
		private int IfUse_3D_Font;
		private HKCFont2DType m_Font3D_Type;
		private float m_Font3D_Extru;
		private OUTLINEFONTDRAWMODE m_Font3D_Draw;
		/// <summary>
		/// Unmanaged array of 256 glyph metrics, allocated in Build3DFont and freed in Kill3DFont;
		/// Draw_3D_Text does not draw while it is null.
		/// </summary>
		private GLYPHMETRICSFLOAT* m_gmf;

		// Variable for default viewport setting
		private HKViewport* ViewPortControl;
		/// <summary>
		/// ViewPortControl points to unmanaged memory, so its address stays fixed across native
		/// calls. IfDefaultSetting is the master switch: when it is 0, OnPaint draws nothing
		/// built-in and the input handlers leave the viewport alone.
		/// </summary>
		private int IfDefaultSetting;
		private int IfDrawFrame;
		private int IfDrawAxis;
		private DRAWAXISPOS DrawAxisPos;
		private int IfDefaultViewport;
		/// <summary>
		/// IfViewportCtrl gates the mouse, wheel and modifier-key handling, and IfViewportChange
		/// gates the letter-key preset views in OnKeyDown.
		/// </summary>
		private int IfViewportCtrl;
		private int IfViewportChange;
		private int IfDrawViewportTag;

		// Variable for viewport control
		private System.Windows.Forms.MouseButtons TrackMouseBtn;
		/// <summary>
		/// A trackball drag starts only when both the mouse-down flag and the key-down flag for
		/// tracking are true; the slide pair works the same way.
		/// </summary>
		private bool IfTrackMouseDown;
		private System.Windows.Forms.MouseButtons SlideMouseBtn;
		private bool IfSlideMouseDown;
		/// <summary>
		/// A key of None means no modifier is required, so the matching key-down flag is kept true;
		/// this is why IfSlideKeyDown starts as true.
		/// </summary>
		private System.Windows.Forms.Keys TrackKeyBtn;
		private bool IfTrackKeyDown;
		private System.Windows.Forms.Keys SlideKeyBtn;
		private bool IfSlideKeyDown;
		/// <summary>
		/// Passed to the native slide and zoom routines as their resolution arguments.
		/// </summary>
		private float SlideRes;
		private float ZoomRes;


		///////////////////////////////////////////////////////////
		/// <summary>
		/// Contructor
		/// </summary>
		///////////////////////////////////////////////////////////
		public HKGLAPPanelControl() 
		{
			// All setup lives in InitializeComponent; the GL context is not created here but in
			// OnLoad.
			InitializeComponent();
		}

		// Set up styles and initial state of the control.
		private void InitializeComponent()
		{
			// Set resource name
			this.Name = "HKGLAPPanelControl";

			// Setting style
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.Opaque, true);

			// Initial OpenGL buffer variables
			m_Color_Bit = 32;
			m_Alpha_Buffer_Flag = 0;
			m_Accum_Buffer_Flag = 0;
			m_Z_Buffer_Bit = 32;
			m_Stencil_Buffer_Flag = 0;
			m_Aux_Buffer_Flag = 0;

			// Initial 2D font variables
			IfUse_2D_Font = 1;
			m_Font2D_Type = new HKCFont2DType();
			m_Font2D_Type.PropertyChanged += new 
				Font2DTypePropertyEventHandler(m_font2d_type_PropertyChanged);

			// Initial 3D font variables
			IfUse_3D_Font = 0;
			m_Font3D_Type = new HKCFont2DType();
			m_Font3D_Type.PropertyChanged += new 
				Font2DTypePropertyEventHandler(m_font3d_type_PropertyChanged);
			m_Font3D_Extru = 0.1f;
			m_Font3D_Draw = OUTLINEFONTDRAWMODE.FONT_POLYGONS;
			m_gmf = null;

			// Initial viewport variables
			ViewPortControl = (HKViewport*)Marshal.AllocHGlobal(sizeof(HKViewport));
			*ViewPortControl = new HKViewport();
			HKOpenGL.hk_viewport_resize(ViewPortControl, this.Width, this.Height);
			IfDefaultSetting = 1;
			IfDrawFrame = 1;
			IfDrawAxis = 1;
			DrawAxisPos = DRAWAXISPOS.Corner;
			IfDefaultViewport = 1;
			IfViewportCtrl = 1;
			IfViewportChange = 0;
			IfDrawViewportTag = 1;

			// Initial viewport control variables
			TrackMouseBtn = System.Windows.Forms.MouseButtons.Middle;
			IfTrackMouseDown = false;
			SlideMouseBtn = System.Windows.Forms.MouseButtons.Middle;
			IfSlideMouseDown = false;
			TrackKeyBtn = System.Windows.Forms.Keys.Alt;
			IfTrackKeyDown = false;
			SlideKeyBtn = System.Windows.Forms.Keys.None;
			IfSlideKeyDown = true;
			SlideRes = 100.0f;
			ZoomRes = 1000.0f;
		}

		///////////////////////////////////////////////////////////
		/// <summary>
		/// Clean up: the OpenGL context, the fonts and the viewport block
		/// </summary>
		///////////////////////////////////////////////////////////
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			// The GL context and font lists are released first, then the unmanaged viewport block,
			// all before base.Dispose tears down the control. Nulling the pointer makes a second
			// Dispose skip the free.
			ReleaseGL();
			if(ViewPortControl != null)
			{
				Marshal.FreeHGlobal((IntPtr)ViewPortControl);
				ViewPortControl = null;
			}
			base.Dispose(disposing);
		}

		// For OpenGL
		#region GLFunction
		/////////////////////////////////////
		protected bool InitialGL()
		{
			// The descriptor starts zero-initialised, so every field not set below stays 0. Alpha,
			// accumulation, stencil and auxiliary buffers are requested only when their flags are
			// set.
			PIXELFORMATDESCRIPTOR pfd = new PIXELFORMATDESCRIPTOR();
			int pixel_format;

			// Get window and its device context
			m_hwnd = this.Handle;
			// The DC is kept until ReleaseGL, because the context and SwapBuffers are tied to it.
			m_hdc = NativeMethods.GetDC(m_hwnd);
			if(m_hdc == IntPtr.Zero) return false;

			// Pixel format from the GLPanel Format setting
			pfd.nSize = (ushort)sizeof(PIXELFORMATDESCRIPTOR);
			pfd.nVersion = 1;
			pfd.dwFlags = NativeMethods.PFD_DRAW_TO_WINDOW | NativeMethods.PFD_SUPPORT_OPENGL | NativeMethods.PFD_DOUBLEBUFFER;
			pfd.iPixelType = NativeMethods.PFD_TYPE_RGBA;
			pfd.cColorBits = m_Color_Bit;
			// With the defaults, the request is 32 colour bits, 32 depth bits and no optional
			// buffers.
			if(m_Alpha_Buffer_Flag!=0) pfd.cAlphaBits = 8;
			if(m_Accum_Buffer_Flag!=0) pfd.cAccumBits = 64;
			pfd.cDepthBits = m_Z_Buffer_Bit;
			if(m_Stencil_Buffer_Flag!=0) pfd.cStencilBits = 8;
			if(m_Aux_Buffer_Flag!=0) pfd.cAuxBuffers = 1;
			pfd.iLayerType = NativeMethods.PFD_MAIN_PLANE;

			// Choose and set pixel format, then create OpenGL rendering context
			pixel_format = NativeMethods.ChoosePixelFormat(m_hdc, ref pfd);
			// ChoosePixelFormat returns the closest matching format, or 0 if none matches. The
			// format is set and a context created only when that succeeds; otherwise m_hglrc is
			// not assigned and the branch below cleans up.
			if(pixel_format != 0 && NativeMethods.SetPixelFormat(m_hdc, pixel_format, ref pfd))
				m_hglrc = NativeMethods.wglCreateContext(m_hdc);
			// A context that exists but cannot be made current is deleted as well. After a false
			// return both handles are zero, so later calls such as ResizeGL do nothing.
			if(m_hglrc == IntPtr.Zero || !NativeMethods.wglMakeCurrent(m_hdc, m_hglrc))
			{
				// Leave no context behind
				if(m_hglrc != IntPtr.Zero) NativeMethods.wglDeleteContext(m_hglrc);
				m_hglrc = IntPtr.Zero;
				NativeMethods.ReleaseDC(m_hwnd, m_hdc);
				m_hdc = IntPtr.Zero;
				return false;
			}

			// Initial OpenGL state
			SetGLClearColor(this.BackColor);
			// The clear colour follows BackColor, and depth testing and light 0 are switched on.
			// Lighting itself stays off until Draw_3D_Text enables it.
			NativeMethods.glEnable(NativeMethods.GL_DEPTH_TEST);
			NativeMethods.glEnable(NativeMethods.GL_LIGHT0);

			// Build fonts
			Build2DFont();
			// Both font builders return early unless the handles are set, which is why they run
			// only after the context has been made current.
			Build3DFont();

			return true;
		}

		/// <summary>
		/// Returns false when there is no context. Otherwise it releases the current context,
		/// releases the DC, deletes the context, then runs the font cleanup.
		/// </summary>
		protected bool ReleaseGL()
		{
			// If there exist OpenGL rendering object
			if(m_hglrc != IntPtr.Zero)
			{
				// Release OpenGL
				NativeMethods.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
				NativeMethods.ReleaseDC(m_hwnd, m_hdc);
				m_hdc = IntPtr.Zero;
				NativeMethods.wglDeleteContext(m_hglrc);
				m_hglrc = IntPtr.Zero;

				// Release font
				Kill2DFont();
				Kill3DFont();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Resizes only when a context exists. The native resize receives the current control size
		/// and runs with this panel's context current.
		/// </summary>
		protected void ResizeGL()
		{
			// Check OpenGL object
			if (m_hdc == IntPtr.Zero || m_hglrc == IntPtr.Zero) return;

			// Make this viewport current
			NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);

			// Resize viewport
			HKOpenGL.hk_viewport_resize(ViewPortControl, this.Width, this.Height);
		}

		/// <summary>
		/// Draws a 200 by 200 unit grid on the y = 0 plane: black X and Z axes from -100 to 100,
		/// then grey lines at each integer offset from 1 to 99 on both sides. That makes four lines
		/// per step, 396 grid lines in all. Lighting is turned off so the colours show as given,
		/// and the attribute push restores line width and lighting state afterwards.
		/// </summary>
		protected void DrawGLFrame()
		{
			int i;
			float ii;

			NativeMethods.glPushAttrib(NativeMethods.GL_LINE_BIT | NativeMethods.GL_LIGHTING_BIT);
			NativeMethods.glDisable(NativeMethods.GL_LIGHTING);

			// Draw main axis
			NativeMethods.glLineWidth(1.0f);
			NativeMethods.glColor3ub(0, 0, 0);
			NativeMethods.glBegin(NativeMethods.GL_LINES);
				NativeMethods.glVertex3f(0.0f, 0.0f, 100.0f);	NativeMethods.glVertex3f(0.0f, 0.0f, -100.0f);
				NativeMethods.glVertex3f(100.0f, 0.0f, 0.0f);   	NativeMethods.glVertex3f(-100.0f, 0.0f, 0.0f);
			NativeMethods.glEnd();

			// Draw grid
			NativeMethods.glLineWidth(0.1f);
			NativeMethods.glColor3f(0.5f, 0.5f, 0.5f);
			NativeMethods.glBegin(NativeMethods.GL_LINES);
			for(i=1; i<100; i=i+1)
			{
				ii=(float)i;
				NativeMethods.glVertex3f(ii, 0.0f, 100.0f); 	NativeMethods.glVertex3f(ii, 0.0f, -100.0f);
				NativeMethods.glVertex3f(-ii, 0.0f, 100.0f); 	NativeMethods.glVertex3f(-ii, 0.0f, -100.0f);

				NativeMethods.glVertex3f(100.0f, 0.0f, ii); 	NativeMethods.glVertex3f(-100.0f, 0.0f, ii);
				NativeMethods.glVertex3f(100.0f, 0.0f, -ii); 	NativeMethods.glVertex3f(-100.0f, 0.0f, -ii);
			}
			NativeMethods.glEnd();

			NativeMethods.glPopAttrib();
		}

		/// <summary>
		/// Draws the coordinate axes at the scene origin, in a fixed corner inset, or both,
		/// depending on DrawAxisPos. Corner skips the origin axes, Center skips the inset, and any
		/// other value draws both.
		/// </summary>
		protected void DrawGLAxis()
		{
			// Scratch space for the 16 column-major doubles of the model-view matrix; it lives
			// only for this call.
			double* m = stackalloc double[16];
			double s;

			// Colour, line width, lighting, depth test, viewport and matrix mode are restored afterwards.
			NativeMethods.glPushAttrib(NativeMethods.GL_CURRENT_BIT | NativeMethods.GL_LINE_BIT | NativeMethods.GL_LIGHTING_BIT | NativeMethods.GL_ENABLE_BIT | NativeMethods.GL_VIEWPORT_BIT | NativeMethods.GL_TRANSFORM_BIT);
			NativeMethods.glDisable(NativeMethods.GL_LIGHTING);
			NativeMethods.glLineWidth(2.0f);

			// Axis at the origin of the scene
			if(DrawAxisPos!=DRAWAXISPOS.Corner) DrawGLAxisLines(5.0f);

			// Small axis in the lower-left corner: it turns with the view, but it does not move
			if(DrawAxisPos!=DRAWAXISPOS.Center)
			{
				// Rotation part of the model-view only
				NativeMethods.glGetDoublev(NativeMethods.GL_MODELVIEW_MATRIX, m);
				// Divides out uniform scale using the length of the first column. For example, a
				// view scaled by 2 gives s = 2, and dividing elements 0 to 11 by it leaves
				// unit-length axes. Zeroing elements 12 to 14 then removes the translation, so the
				// inset shows only orientation.
				s = Math.Sqrt(m[0]*m[0] + m[1]*m[1] + m[2]*m[2]);
				for(int i=0; i<12; i++) m[i] /= s;
				m[12] = m[13] = m[14] = 0.0;

				// Depth testing is turned off so scene depth values cannot hide the inset axes.
				// The 60 by 60 viewport sits 30 units above the bottom-left corner, and the -1..1
				// orthographic box contains the 0.8-long axes.
				NativeMethods.glDisable(NativeMethods.GL_DEPTH_TEST);
				NativeMethods.glViewport(0, 30, 60, 60);
				NativeMethods.glMatrixMode(NativeMethods.GL_PROJECTION);
				// Projection and model-view are pushed and popped in matching pairs. The matrix
				// mode is left at projection here and then restored through GL_TRANSFORM_BIT by
				// glPopAttrib.
				NativeMethods.glPushMatrix();
				NativeMethods.glLoadIdentity();
				NativeMethods.glOrtho(-1.0, 1.0, -1.0, 1.0, -1.0, 1.0);
				NativeMethods.glMatrixMode(NativeMethods.GL_MODELVIEW);
				NativeMethods.glPushMatrix();
				NativeMethods.glLoadMatrixd(m);
				DrawGLAxisLines(0.8f);
				NativeMethods.glPopMatrix();
				NativeMethods.glMatrixMode(NativeMethods.GL_PROJECTION);
				NativeMethods.glPopMatrix();
			}

			// Restores the viewport, depth test, lighting, line width, colour and matrix mode
			// saved at the start.
			NativeMethods.glPopAttrib();
		}

		// X red, Y green, Z blue from the origin
		private void DrawGLAxisLines(float length)
		{
			// Colour is set between glBegin and glEnd, so each axis line gets its own colour.
			NativeMethods.glBegin(NativeMethods.GL_LINES);
				NativeMethods.glColor3ub(255, 0, 0);
				NativeMethods.glVertex3f(0.0f, 0.0f, 0.0f);	NativeMethods.glVertex3f(length, 0.0f, 0.0f);
				NativeMethods.glColor3ub(0, 255, 0);
				NativeMethods.glVertex3f(0.0f, 0.0f, 0.0f);	NativeMethods.glVertex3f(0.0f, length, 0.0f);
				NativeMethods.glColor3ub(0, 0, 255);
				NativeMethods.glVertex3f(0.0f, 0.0f, 0.0f);	NativeMethods.glVertex3f(0.0f, 0.0f, length);
			NativeMethods.glEnd();
		}

		/// <summary>
		/// Converts 0..255 channels to 0..1 floats; for example, R = 128 gives about 0.502. The
		/// context is made current first because glClearColor applies to the current context.
		/// </summary>
		protected void SetGLClearColor(System.Drawing.Color clear_color)
		{
			float red, green, blue, alpha;

			// Make this viewport current
			NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);

			// Clear and Setting color
			red = (float)(clear_color.R/255.0);
			green = (float)(clear_color.G/255.0);
			blue = (float)(clear_color.B/255.0);
			alpha = (float)(clear_color.A/255.0);
			NativeMethods.glClearColor(red, green, blue, alpha);
		}

		protected void Kill2DFont()
		{
			// Deletes the 96 lists starting at base_2D_Font; this count must match the one passed
			// to glGenLists in Build2DFont.
			NativeMethods.glDeleteLists(base_2D_Font, 96);
		}

		// GDI font from a font setting
		private IntPtr CreateGDIFont(HKCFont2DType font_type)
		{
			// Lookup arrays indexed by the integer values of the font setting's Bold and Charset
			// members; CreateFont receives the selected entries unchanged.
			int[] weight = { 0, 400, 700, 900 };
			uint[] charset = { 0, 136, 161, 204, 1, 2 };
			System.Drawing.Font font = font_type.Font;

			// A negative height asks GDI for character height in pixels, converted from points at
			// a fixed 96 per inch with rounding. For example, 12 pt gives 12*96/72 + 0.5 = 16.5,
			// which truncates to 16 and is passed as -16. Width 0 lets GDI choose the aspect, and
			// italic, underline and strikeout come from the Font.
			return NativeMethods.CreateFont(-(int)(font.SizeInPoints*96.0f/72.0f + 0.5f), 0, 0, 0, 
				weight[(int)font_type.Bold], font.Italic ? 1u : 0u, font.Underline ? 1u : 0u, 
				font.Strikeout ? 1u : 0u, charset[(int)font_type.Charset], 0, 0, 0, 
				(uint)font_type.Pitch, font.Name);
		}

		/// <summary>
		/// Rebuilds the bitmap font lists each time it is called, so it can follow any setting
		/// change. Before InitialGL it returns early, and InitialGL builds the lists once the
		/// context exists.
		/// </summary>
		protected void Build2DFont()
		{
			// Font lists are built only with this panel's OpenGL context
			if(m_hdc == IntPtr.Zero || m_hglrc == IntPtr.Zero) return;
			NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);

			// Remove old lists; a base of 0 means there are none
			if(base_2D_Font != 0) Kill2DFont();
			// Reset so that a disabled font leaves the base at 0; glIsList(0) is then false and
			// the 2D text calls do nothing.
			base_2D_Font = 0;

			if(IfUse_2D_Font!=0)
			{
				// Bitmap lists for the characters 32 to 127
				IntPtr hfont = CreateGDIFont(m_Font2D_Type);
				// The GDI font must be selected into the DC while wglUseFontBitmaps reads it.
				// Afterwards the previous font is reselected and the new one deleted.
				IntPtr old_font = NativeMethods.SelectObject(m_hdc, hfont);
				base_2D_Font = NativeMethods.glGenLists(96);
				// Character codes 32 to 127 map to lists base through base + 95; Draw_2D_Text
				// subtracts 32 from the list base to match.
				NativeMethods.wglUseFontBitmaps(m_hdc, 32, 96, base_2D_Font);
				NativeMethods.SelectObject(m_hdc, old_font);
				NativeMethods.DeleteObject(hfont);
			}
		}

		/// <summary>
		/// Every change, whether or not it rebuilds the lists, repaints and is then forwarded to
		/// Font2DTypePropertyChanged subscribers with this control as the sender.
		/// </summary>
		protected void m_font2d_type_PropertyChanged(object sender, Font2DTypePropertyEventArgs e)
		{
			mcFont2DTypeProperty ft2d_pt = e.Property;
			// Font, bold, charset and pitch rebuild the display lists; a colour change only
			// repaints.
			if((ft2d_pt==mcFont2DTypeProperty.Font) || 
			   (ft2d_pt==mcFont2DTypeProperty.Bold) || 
			   (ft2d_pt==mcFont2DTypeProperty.Charset) || 
			   (ft2d_pt==mcFont2DTypeProperty.Pitch))
			  { 
				Build2DFont();
			  }
			this.Invalidate();

			if(this.Font2DTypePropertyChanged != null) 
				this.Font2DTypePropertyChanged(this, e);
		}

	
		/// <summary>
		/// Deletes the 256 outline lists starting at base_3D_Font and frees the glyph metrics,
		/// nulling the pointer so a repeat call does not free it twice.
		/// </summary>
		protected void Kill3DFont()
		{
			NativeMethods.glDeleteLists(base_3D_Font, 256);
			if(m_gmf != null) 
			{
				Marshal.FreeHGlobal((IntPtr)m_gmf);
				m_gmf = null;
			}
		}

		/// <summary>
		/// Follows the same flow as Build2DFont, but creates outline lists for all 256 codes, so
		/// Draw_3D_Text can use the list base without an offset. Extrusion depth and draw mode come
		/// from the 3D properties, and a deviation of 0.0 is passed.
		/// </summary>
		protected void Build3DFont()
		{
			// Font lists are built only with this panel's OpenGL context
			if(m_hdc == IntPtr.Zero || m_hglrc == IntPtr.Zero) return;
			NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);

			// Remove old lists and glyph metrics; a base of 0 means there are none
			if(base_3D_Font != 0) Kill3DFont();
			base_3D_Font = 0;

			if(IfUse_3D_Font!=0)
			{
				// Outline lists and glyph metrics for all 256 characters
				IntPtr hfont = CreateGDIFont(m_Font3D_Type);
				IntPtr old_font = NativeMethods.SelectObject(m_hdc, hfont);
				base_3D_Font = NativeMethods.glGenLists(256);
				// Allocates room for one metrics entry per character, which wglUseFontOutlines
				// fills.
				m_gmf = (GLYPHMETRICSFLOAT*)Marshal.AllocHGlobal(256*sizeof(GLYPHMETRICSFLOAT));
				NativeMethods.wglUseFontOutlines(m_hdc, 0, 256, base_3D_Font, 0.0f, 
					m_Font3D_Extru, (int)m_Font3D_Draw, m_gmf);
				NativeMethods.SelectObject(m_hdc, old_font);
				NativeMethods.DeleteObject(hfont);
			}
		}

		/// <summary>
		/// Mirrors the 2D handler: Font, Bold, Charset and Pitch changes rebuild the outline lists,
		/// and every change repaints and is raised as Font3DTypePropertyChanged.
		/// </summary>
		protected void m_font3d_type_PropertyChanged(object sender, Font2DTypePropertyEventArgs e)
		{
			mcFont2DTypeProperty ft2d_pt = e.Property;
			if((ft2d_pt==mcFont2DTypeProperty.Font) || 
			   (ft2d_pt==mcFont2DTypeProperty.Bold) || 
			   (ft2d_pt==mcFont2DTypeProperty.Charset) || 
			   (ft2d_pt==mcFont2DTypeProperty.Pitch))
			  { 
				Build3DFont();
			  }
			this.Invalidate();

			if(this.Font3DTypePropertyChanged != null) 
				this.Font3DTypePropertyChanged(this, e);
		}
		#endregion

		// For property 
		#region GLPanelFormatFunction
		/////////////////////////////////////
		[Category("GLPanel Format"),
		 Description("Color Depth for each pixel"), 
		 DefaultValue(COLORBITS.COLOR_BIT_32)]
		public COLORBITS Color_Bit
		{
			// Maps the stored bit count back to its enum value; any other count reads as
			// COLOR_BIT_16.
			get
			{
				switch(m_Color_Bit)
				{
					case 16:
						return COLORBITS.COLOR_BIT_16;
					case 24:
						return COLORBITS.COLOR_BIT_24;
					case 32:
						return COLORBITS.COLOR_BIT_32;
				}
				return COLORBITS.COLOR_BIT_16;
			}

			// Only stores the count; the new value is used the next time InitialGL builds a pixel
			// format.
			set
			{
				switch(value)
				{
					case COLORBITS.COLOR_BIT_16:
						m_Color_Bit = 16;
						break;
					case COLORBITS.COLOR_BIT_24:
						m_Color_Bit = 24;
						break;
					case COLORBITS.COLOR_BIT_32:
						m_Color_Bit = 32;
						break;
				}
			}
	    }

		/// <summary>
		/// The buffer flags are plain 0/1 bytes cast to and from BOOLTYPE; like Color_Bit, they
		/// affect only the next InitialGL.
		/// </summary>
		[Category("GLPanel Format"),
		 Description("If using alpha buffer"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Alpha_Buffer
		{
			get
			{
				return (BOOLTYPE)m_Alpha_Buffer_Flag;
			}

			set
			{
				m_Alpha_Buffer_Flag = (byte)value;
			}
		}

		[Category("GLPanel Format"),
		 Description("If using accumulation buffer"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Accum_Buffer
		{
			get
			{
				return (BOOLTYPE)m_Accum_Buffer_Flag;
			}

			set
			{
				m_Accum_Buffer_Flag = (byte)value;
			}
		}

		[Category("GLPanel Format"),
		 Description("Z-Buffer Depth for each pixel"), 
		 DefaultValue(DEPTHBITS.DEPTH_BIT_32)]
		public DEPTHBITS Depth_Bit
		{
			// Any stored depth other than 16 or 32 reads as DEPTH_BIT_16.
			get
			{
				switch(m_Z_Buffer_Bit)
				{
					case 16:
						return DEPTHBITS.DEPTH_BIT_16;
					case 32:
						return DEPTHBITS.DEPTH_BIT_32;
				}
				return DEPTHBITS.DEPTH_BIT_16;
			}

			set
			{
				switch(value)
				{
					case DEPTHBITS.DEPTH_BIT_16:
						m_Z_Buffer_Bit = 16;
						break;
					case DEPTHBITS.DEPTH_BIT_32:
						m_Z_Buffer_Bit = 32;
						break;
				}
			}
		}

		[Category("GLPanel Format"),
		 Description("If using stencil buffer"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Stencil_Buffer
		{
			get
			{
				return (BOOLTYPE)m_Stencil_Buffer_Flag;
			}

			set
			{
				m_Stencil_Buffer_Flag = (byte)value;
			}
		}

		[Category("GLPanel Format"),
		 Description("If using Auxiliary buffer"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Aux_Buffer
		{
			get
			{
				return (BOOLTYPE)m_Aux_Buffer_Flag;
			}

			set
			{
				m_Aux_Buffer_Flag = (byte)value;
			}
		}

		/// <summary>
		/// Turning the 2D font on or off rebuilds its lists at once, though Build2DFont returns
		/// early if no context exists yet.
		/// </summary>
		[Category("GLPanel Format"),
		 Description("If using 2D Bitmap Font"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Font2D_Enable
		{
			get
			{
				return (BOOLTYPE)IfUse_2D_Font;
			}

			set
			{
				if(IfUse_2D_Font!=(int)value)
				{
					IfUse_2D_Font = (int)value;
					Build2DFont();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Content serialization makes the designer save the font setting's own members. Assigning
		/// another object moves the change handler from the old instance to the new one, so only
		/// the current setting triggers rebuilds; it then rebuilds the lists and repaints.
		/// </summary>
		[Category("GLPanel Format"), 
		 Description("2D Bitmap Font setting"), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		 Browsable(true)]
		public HKCFont2DType Font2D_Type
		{
			set
			{
				if(m_Font2D_Type!=value)
				{
				   m_Font2D_Type.PropertyChanged -= new Font2DTypePropertyEventHandler(m_font2d_type_PropertyChanged);
				   m_Font2D_Type = value;
				   m_Font2D_Type.PropertyChanged += new Font2DTypePropertyEventHandler(m_font2d_type_PropertyChanged);
				   Build2DFont();
				   this.Invalidate();
				}
			}

			get
			{
				return m_Font2D_Type;
			}
	   }

		/// <summary>
		/// Enabling builds the 256 outline lists and the metrics array; disabling deletes them and
		/// leaves base_3D_Font at 0.
		/// </summary>
		[Category("GLPanel Format"),
		 Description("If using 3D Outline Font"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Font3D_Enable
		{
			get
			{
				return (BOOLTYPE)IfUse_3D_Font;
			}

			set
			{
				if(IfUse_3D_Font!=(int)value)
				{
					IfUse_3D_Font = (int)value;
					Build3DFont();
					this.Invalidate();
				}
			}
		}

		[Category("GLPanel Format"), 
		 Description("3D Outline Font setting"), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		 Browsable(true)]
		public HKCFont2DType Font3D_Type
		{
			set
			{
				if(m_Font3D_Type!=value)
				{
				   m_Font3D_Type.PropertyChanged -= new Font2DTypePropertyEventHandler(m_font3d_type_PropertyChanged);
				   m_Font3D_Type = value;
				   m_Font3D_Type.PropertyChanged += new Font2DTypePropertyEventHandler(m_font3d_type_PropertyChanged);
				   Build3DFont();
				   this.Invalidate();
				}
			}

			get
			{
				return m_Font3D_Type;
			}
	   }

		/// <summary>
		/// Any change in extrusion rebuilds every outline list, because the depth is fixed into the
		/// geometry when wglUseFontOutlines runs.
		/// </summary>
		[Category("GLPanel Format"),
		 Description("Extrusion of 3D Outline Font"), 
		 DefaultValue(0.1f)]
		public float Font3D_Extrution
		{
			get
			{
				return m_Font3D_Extru;
			}

			set
			{
				if(m_Font3D_Extru!=value)
				{
					m_Font3D_Extru = value;
					Build3DFont();
					this.Invalidate();
		        }
			}
		}

		/// <summary>
		/// The draw mode is cast to int for the format argument of wglUseFontOutlines, so its enum
		/// values are passed as that call's format codes.
		/// </summary>
		[Category("GLPanel Format"),
		 Description("Drawing Mode of 3D Outline Font"), 
		 DefaultValue(OUTLINEFONTDRAWMODE.FONT_POLYGONS)]
		public OUTLINEFONTDRAWMODE Font3D_DrawMode
		{
			get
			{
				return m_Font3D_Draw;
			}

			set
			{
				if(m_Font3D_Draw!=value)
				{
					m_Font3D_Draw = value;
					Build3DFont();
					this.Invalidate();
		        }
			}
		}
		#endregion

		// For property of parent class
		#region parentclass_property
		/////////////////////////////////////
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}

			set
			{
				// Besides storing the colour, pushes it into the GL clear colour so the next
				// glClear in OnPaint uses it.
				if(base.BackColor!=value)
				{
					base.BackColor = value;
					SetGLClearColor(base.BackColor);
					this.Invalidate();
				}
			}
		}
		#endregion

		// For OpenGL GLPanel Control
		#region GLPanelControlFunction
		/////////////////////////////////////
		[Category("GLPanel Control"),
		 Description("If using default OpenGL environment setting"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Default_Setting 
		{
			get 
			{
				return (BOOLTYPE)IfDefaultSetting;
			}

			set 
			{
				// A change repaints because OnPaint and the input handlers check this flag on
				// every event.
				if(IfDefaultSetting!=(int)value)
				{
					IfDefaultSetting = (int)value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Controls whether DrawGLFrame runs in OnLoad and OnPaint.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("If draw grid plane"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Draw_Grid 
		{
			get 
			{
				return (BOOLTYPE)IfDrawFrame;
			}

			set 
			{
				if(IfDrawFrame!=(int)value)
				{
					IfDrawFrame = (int)value;
					this.Invalidate();
				}
			}
		}

		[Category("GLPanel Control"),
		 Description("If draw coordinate axis"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Draw_Axis
		{
			get 
			{
				return (BOOLTYPE)IfDrawAxis;
			}

			set 
			{
				if(IfDrawAxis!=(int)value)
				{
					IfDrawAxis = (int)value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Selects where DrawGLAxis places the axes; the default, Corner, draws only the inset.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("Draw position of coordinate axis"), 
		 DefaultValue(DRAWAXISPOS.Corner)]
		public DRAWAXISPOS Draw_Axis_Pos
		{
			get 
			{
				return DrawAxisPos;
			}

			set 
			{
				if(DrawAxisPos!=value)
				{
					DrawAxisPos = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// When this is 0, OnPaint skips hk_viewport_set, and every method that checks it does
		/// nothing, including Reset_Viewport, Look_At and Draw_Ortho_2D_Text.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("If using build-in viewport"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Default_Viewport
		{
			get 
			{
				return (BOOLTYPE)IfDefaultViewport;
			}

			set 
			{
				if(IfDefaultViewport!=(int)value)
				{
					IfDefaultViewport = (int)value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// No repaint is needed, because this only decides whether later mouse and key input
		/// reaches the viewport.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("If using build-in viewport controller"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Viewport_Control
		{
			get 
			{
				return (BOOLTYPE)IfViewportCtrl;
			}

			set 
			{
				if(IfViewportCtrl!=(int)value)
				{
					IfViewportCtrl = (int)value;
				}
			}
		}

		/// <summary>
		/// Enables the letter keys A, D, S, W, E, Q and R in OnKeyDown; nothing changes on screen
		/// until one of them is pressed.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("If using build-in change viewport function"), 
		 DefaultValue(BOOLTYPE.DISABLE)]
		public BOOLTYPE Viewport_Change
		{
			get 
			{
				return (BOOLTYPE)IfViewportChange;
			}

			set 
			{
				if(IfViewportChange!=(int)value)
				{
					IfViewportChange = (int)value;
				}
			}
		}

		[Category("GLPanel Control"),
		 Description("If draw viewport tag"), 
		 DefaultValue(BOOLTYPE.ENABLE)]
		public BOOLTYPE Viewport_Tag
		{
			get 
			{
				return (BOOLTYPE)IfDrawViewportTag;
			}

			set 
			{
				if(IfDrawViewportTag!=(int)value)
				{
					IfDrawViewportTag = (int)value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Track and slide may use the same button, as they do by default; OnMouseDown then tells
		/// them apart by the modifier key.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("Specify which mouse button trigger trackball"), 
		 DefaultValue(System.Windows.Forms.MouseButtons.Middle)]
		public System.Windows.Forms.MouseButtons Track_MouseBtn
		{
			get 
			{
				return TrackMouseBtn;
			}

			set 
			{
				TrackMouseBtn = value;
			}
		}

		[Category("GLPanel Control"),
		 Description("Specify which mouse button trigger scene slider"), 
		 DefaultValue(System.Windows.Forms.MouseButtons.Middle)]
		public System.Windows.Forms.MouseButtons SceneSlide_MouseBtn
		{
			get 
			{
				return SlideMouseBtn;
			}

			set 
			{
				SlideMouseBtn = value;
			}
		}

		[Category("GLPanel Control"),
		 Description("Specify which key modifer trigger trackball"), 
		 DefaultValue(KEYMODIFIERS.Alt)]
		public KEYMODIFIERS Track_KeyBtn
		{
			// Translates the stored Keys value back to KEYMODIFIERS; any value not listed reads as
			// None.
			get 
			{
				switch(TrackKeyBtn)
				{
					case System.Windows.Forms.Keys.None:
						return KEYMODIFIERS.None;
					case System.Windows.Forms.Keys.Alt:
						return KEYMODIFIERS.Alt;
					case System.Windows.Forms.Keys.Control:
						return KEYMODIFIERS.Ctrl;
					case System.Windows.Forms.Keys.Shift:
						return KEYMODIFIERS.Shift;
				}

				return KEYMODIFIERS.None;
			}

			// Clears the key-down flag so that a new modifier must be pressed again. None, or a
			// value not listed, sets the flag true, which means the mouse button alone starts
			// tracking.
			set 
			{
				IfTrackKeyDown = false;
				switch(value)
				{
					case KEYMODIFIERS.None:
						IfTrackKeyDown = true;
						TrackKeyBtn = System.Windows.Forms.Keys.None;
						break;
					case KEYMODIFIERS.Alt:
						TrackKeyBtn = System.Windows.Forms.Keys.Alt;
						break;
					case KEYMODIFIERS.Ctrl:
						TrackKeyBtn = System.Windows.Forms.Keys.Control;
						break;
					case KEYMODIFIERS.Shift:
						TrackKeyBtn = System.Windows.Forms.Keys.Shift;
						break;
					default:
						IfTrackKeyDown = true;
						TrackKeyBtn = System.Windows.Forms.Keys.None;
						break;
				}
			}
		}

		[Category("GLPanel Control"),
		 Description("Specify which key modifer trigger scene slider"), 
		 DefaultValue(KEYMODIFIERS.None)]
		public KEYMODIFIERS SceneSlide_KeyBtn
		{
			// Uses the same mapping and flag rules as Track_KeyBtn, applied to the slide modifier;
			// with the default None, sliding needs no key.
			get 
			{
				switch(SlideKeyBtn)
				{
					case System.Windows.Forms.Keys.None:
						return KEYMODIFIERS.None;
					case System.Windows.Forms.Keys.Alt:
						return KEYMODIFIERS.Alt;
					case System.Windows.Forms.Keys.Control:
						return KEYMODIFIERS.Ctrl;
					case System.Windows.Forms.Keys.Shift:
						return KEYMODIFIERS.Shift;
				}

				return KEYMODIFIERS.None;
			}

			set 
			{
				IfSlideKeyDown = false;
				switch(value)
				{
					case KEYMODIFIERS.None:
						IfSlideKeyDown = true;
						SlideKeyBtn = System.Windows.Forms.Keys.None;
						break;
					case KEYMODIFIERS.Alt:
						SlideKeyBtn = System.Windows.Forms.Keys.Alt;
						break;
					case KEYMODIFIERS.Ctrl:
						SlideKeyBtn = System.Windows.Forms.Keys.Control;
						break;
					case KEYMODIFIERS.Shift:
						SlideKeyBtn = System.Windows.Forms.Keys.Shift;
						break;
					default:
						IfSlideKeyDown = true;
						SlideKeyBtn = System.Windows.Forms.Keys.None;
						break;
				}
			}
		}

		/// <summary>
		/// Passed as the resolution argument of hk_viewport_scene_zoom on each wheel event.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("Specify the resolution of zooming operation"), 
		 DefaultValue(1000.0)]
		public float SceneZoom_Resolution
		{
			get 
			{
				return ZoomRes;
			}

			set 
			{
				ZoomRes = value;
			}
		}

		/// <summary>
		/// Passed to hk_viewport_slide_update on each mouse move while sliding.
		/// </summary>
		[Category("GLPanel Control"),
		 Description("Specify the resolution of sliding operation"), 
		 DefaultValue(100.0)]
		public float SceneSlide_Resolution
		{
			get 
			{
				return SlideRes;
			}

			set 
			{
				SlideRes = value;
			}
		}

		/// <summary>
		/// Returns 1 and makes the context current when both handles exist; otherwise returns 0 and
		/// leaves the current context untouched.
		/// </summary>
		public int MakeGLPanelCurrent()
		{
			if(m_hdc != IntPtr.Zero && m_hglrc != IntPtr.Zero)
			{
				NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Clears whichever context is current on the calling thread, whether or not it belongs to
		/// this panel.
		/// </summary>
		public void MakeGLPanelNotCurrent()
		{
			NativeMethods.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Returns 1 only when both the current DC and the current context equal this panel's
		/// handles. Before InitialGL both handles are zero, so the result is also 1 when no context
		/// is current at all.
		/// </summary>
		public int IfGLPanelCurrent()
		{
			IntPtr ihdc = NativeMethods.wglGetCurrentDC();
			IntPtr ihglrc = NativeMethods.wglGetCurrentContext();
			
			if(m_hdc==ihdc && m_hglrc==ihglrc) return 1;
			else return 0;
		}

		/// <summary>
		/// Returns 0 without swapping when there is no DC.
		/// </summary>
		public int GLSwapBuffers()
		{
			if(m_hdc != IntPtr.Zero) 
			{
				NativeMethods.SwapBuffers(m_hdc);
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Resets only when the built-in viewport is in use. Unlike Sync_Viewport, it requests no
		/// repaint.
		/// </summary>
		public void Reset_Viewport()
		{
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0)
			{
				HKOpenGL.hk_viewport_reset(ViewPortControl); 
			}
		}

		/// <summary>
		/// Copies another panel's viewport state into this one through hk_viewport_sync, skipping
		/// itself and null, and repaints only this panel.
		/// </summary>
		public void Sync_Viewport(HKGLAPPanelControl _panel)
		{
			if(this!=_panel && IfDefaultSetting!=0 && IfDefaultViewport!=0)
			{
				if(_panel != null)
				{
					HKOpenGL.hk_viewport_sync(ViewPortControl, _panel.ViewPortControl);
					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// Passes the eye point, look-at point, up vector and _clear_track to the native viewport
		/// unchanged. Does nothing without the built-in viewport and requests no repaint.
		/// </summary>
		public void Look_At(float _ex, float _ey, float _ez, 
		             float _lx, float _ly, float _lz, 
		             float _ux, float _uy, float _uz, 	// Counterclockwise Arect. to Up vector
					 bool _clear_track)
		{
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0)
			{
				HKOpenGL.hk_viewport_lookat(ViewPortControl, _ex, _ey, _ez, 
					_lx, _ly, _lz, _ux, _uy, _uz, _clear_track);
			}
		}

		/// <summary>
		/// A shorthand that passes true for _clear_track.
		/// </summary>
		public void Look_At(float _ex, float _ey, float _ez, 
		             float _lx, float _ly, float _lz, 
		             float _ux, float _uy, float _uz) 	// Counterclockwise Arect. to Up vector
		{
			Look_At(_ex, _ey, _ez, _lx, _ly, _lz, _ux, _uy, _uz, true); 
		}

		/// <summary>
		/// The matrix getters come in pairs: one passes a caller pointer to the native call, and
		/// the other returns the pointer the native call gives back.
		/// </summary>
		public void TrackBall_Matrix(float* _m)
		{
			HKOpenGL.hk_viewport_get_tr_m(ViewPortControl, _m);
		}

		public float* TrackBall_Matrix()
		{
			return HKOpenGL.hk_viewport_get_tr_m(ViewPortControl);
		}

		/// <summary>
		/// The camera queries take float pointers and the model-view queries below take double
		/// pointers; each passes the pointer straight to its native getter.
		/// </summary>
		public void Camera_Position(float* _p)
		{
			HKOpenGL.hk_viewport_get_cm_pos(ViewPortControl, _p);
		}

		public void Camera_XDir(float* _xdir)
		{
			HKOpenGL.hk_viewport_get_cm_xdir(ViewPortControl, _xdir);
		}

		public void Camera_YDir(float* _ydir)
		{
			HKOpenGL.hk_viewport_get_cm_ydir(ViewPortControl, _ydir);
		}

		public void Camera_ZDir(float* _zdir)
		{
			HKOpenGL.hk_viewport_get_cm_zdir(ViewPortControl, _zdir);
		}

		public void Camera_Matrix(float* _m)
		{
			HKOpenGL.hk_viewport_get_cm_m(ViewPortControl, _m);
		}

		public float* Camera_Matrix()
		{
			return HKOpenGL.hk_viewport_get_cm_m(ViewPortControl);
		}

		public void ModelView_Position(double* _p)
		{
			HKOpenGL.hk_viewport_get_mv_pos(ViewPortControl, _p);
		}

		public void ModelView_XDir(double* _xdir)
		{
			HKOpenGL.hk_viewport_get_mv_xdir(ViewPortControl, _xdir);
		}

		public void ModelView_YDir(double* _ydir)
		{
			HKOpenGL.hk_viewport_get_mv_ydir(ViewPortControl, _ydir);
		}

		public void ModelView_ZDir(double* _zdir)
		{
			HKOpenGL.hk_viewport_get_mv_zdir(ViewPortControl, _zdir);
		}

		public void ModelView_Matrix(double* _m)
		{
			HKOpenGL.hk_viewport_get_mv_m(ViewPortControl, _m);
		}

		public double* ModelView_Matrix()
		{
			return HKOpenGL.hk_viewport_get_mv_m(ViewPortControl);
		}

		/// <summary>
		/// Uses the 2D font setting's colour; the colour overload then forwards the R, G, B and A
		/// channels.
		/// </summary>
		public void Draw_2D_Text(int _x, int _y, sbyte* fmt)
		{
			System.Drawing.Color draw_font_color = m_Font2D_Type.Color;
			Draw_2D_Text(_x, _y, fmt, ref draw_font_color);
		}

		public void Draw_2D_Text(int _x, int _y, sbyte* fmt, ref System.Drawing.Color _color)
		{
			Draw_2D_Text(_x, _y, fmt, _color.R, _color.G, _color.B, _color.A);
		}

		/// <summary>
		/// Draws a zero-terminated byte string at raster position (_x, _y). glIsList fails when
		/// base_2D_Font is 0, so without font lists the call does nothing.
		/// </summary>
		public void Draw_2D_Text(int _x, int _y, sbyte* fmt, 
			byte _r, byte _g, byte _b, byte _a)
		{
			if(fmt != null && NativeMethods.glIsList(base_2D_Font) != 0)
			{
				// Saves the list base, colour, depth and enable state; lighting is turned off so
				// that glColor4ub sets the colour directly.
				NativeMethods.glPushAttrib(NativeMethods.GL_LIST_BIT | NativeMethods.GL_CURRENT_BIT | NativeMethods.GL_DEPTH_BUFFER_BIT | NativeMethods.GL_ENABLE_BIT);
					NativeMethods.glDisable(NativeMethods.GL_LIGHTING);

					// Draw Text
					NativeMethods.glColor4ub(_r, _g, _b, _a);
					NativeMethods.glPushMatrix();
						NativeMethods.glRasterPos2i(_x, _y);
						// The offset is needed because the lists start at code 32: with
						// glListBase(base - 32), 'A' (65) calls list base + 33.
						NativeMethods.glListBase(base_2D_Font-32);
						// The string must be zero-terminated, since the loop scans until it
						// reaches a 0 byte.
						int fmt_len = 0;
						while(fmt[fmt_len] != 0) fmt_len++;
						NativeMethods.glCallLists(fmt_len, NativeMethods.GL_UNSIGNED_BYTE, fmt);
					NativeMethods.glPopMatrix();
				NativeMethods.glPopAttrib();
			}
		}


		/// <summary>
		/// Works like Draw_2D_Text, but switches the viewport camera to orthographic projection
		/// around the call and back afterwards.
		/// </summary>
		public void Draw_Ortho_2D_Text(int _x, int _y, sbyte* fmt)
		{
			System.Drawing.Color draw_font_color = m_Font2D_Type.Color;
			Draw_Ortho_2D_Text(_x, _y, fmt, ref draw_font_color);
		}

		public void Draw_Ortho_2D_Text(int _x, int _y, sbyte* fmt, ref System.Drawing.Color _color)
		{
			Draw_Ortho_2D_Text(_x, _y, fmt, _color.R, _color.G, _color.B, _color.A);
		}

		public void Draw_Ortho_2D_Text(int _x, int _y, sbyte* fmt, 
			byte _r, byte _g, byte _b, byte _a)
		{
			// Requires font lists and the built-in viewport, since the projection switch works on
			// that viewport's camera.
			if(fmt != null && NativeMethods.glIsList(base_2D_Font) != 0 && IfDefaultSetting!=0 && IfDefaultViewport!=0)
			{
				// Entering 2D text drawing mode
				HKOpenGL.hk_camera_projtoort(&(ViewPortControl->camera)); 
				// Draw text, with the caller's blend state restored afterwards
				NativeMethods.glPushAttrib(NativeMethods.GL_ENABLE_BIT);
				// Blending is off for the text, and the pushed enable bits return it to the
				// caller's setting afterwards.
				NativeMethods.glDisable(NativeMethods.GL_BLEND); 
				Draw_2D_Text(_x, _y, fmt, _r, _g, _b, _a);
				NativeMethods.glPopAttrib();
				// Exiting 2D text drawing mode
				HKOpenGL.hk_camera_ortotoproj(&(ViewPortControl->camera)); 
			}
		}


		/// <summary>
		/// Uses the 3D font setting's colour.
		/// </summary>
		public void Draw_3D_Text(float _x, float _y, float _z, sbyte* fmt)
		{
			System.Drawing.Color draw_font_color = m_Font3D_Type.Color;
			Draw_3D_Text(_x, _y, _z, fmt, ref draw_font_color);
		}

		public void Draw_3D_Text(float _x, float _y, float _z, sbyte* fmt, ref System.Drawing.Color _color)
		{
			Draw_3D_Text(_x, _y, _z, fmt, _color.R, _color.G, _color.B, _color.A);
		}

		public void Draw_3D_Text(float _x, float _y, float _z, sbyte* fmt, 
			byte _r, byte _g, byte _b, byte _a)
		{
			// Requires both the outline lists and the metrics array. The text is drawn with
			// lighting and colour material on, so glColor4ub becomes the material colour and the
			// glyphs are shaded.
			if(fmt != null && NativeMethods.glIsList(base_3D_Font) != 0 && m_gmf != null)
			{
				// Draw Text
				NativeMethods.glPushAttrib(NativeMethods.GL_LIST_BIT | NativeMethods.GL_CURRENT_BIT | NativeMethods.GL_DEPTH_BUFFER_BIT | NativeMethods.GL_ENABLE_BIT);
					NativeMethods.glEnable(NativeMethods.GL_LIGHTING);
					NativeMethods.glEnable(NativeMethods.GL_COLOR_MATERIAL);

					// Draw Text
					NativeMethods.glColor4ub(_r, _g, _b, _a);
					NativeMethods.glPushMatrix();
						// The text starts at (_x, _y, _z) in model space; the matrix push keeps
						// this translation and the per-glyph advances from affecting later
						// drawing.
						NativeMethods.glTranslatef(_x, _y, _z);
						// No offset is applied, because the lists cover all 256 codes; a byte c
						// calls base_3D_Font + c.
						NativeMethods.glListBase(base_3D_Font);
						int fmt_len = 0;
						while(fmt[fmt_len] != 0) fmt_len++;
						NativeMethods.glCallLists(fmt_len, NativeMethods.GL_UNSIGNED_BYTE, fmt);
					NativeMethods.glPopMatrix();
				NativeMethods.glPopAttrib();
			}
		}

		/// <summary>
		/// The demo fields are written straight into the native viewport block, and no repaint is
		/// requested.
		/// </summary>
		public void Enable_Demo_Mode()
		{
			ViewPortControl->demo_mode = 1;
		}

		public void Disable_Demo_Mode()
		{
			ViewPortControl->demo_mode = 0;
		}

		public void set_Demo_Rotate_Axis(float _x, float _y, float _z)
		{
			ViewPortControl->demo_sys.rot_axis[0] = _x;
			ViewPortControl->demo_sys.rot_axis[1] = _y;
			ViewPortControl->demo_sys.rot_axis[2] = _z;
		}

		public void set_Demo_Rotate_Angle(float _angle)
		{
			ViewPortControl->demo_sys.rot_angle = _angle;
		}

		public void set_Demo_Zoom_Factor(float _factor)
		{
			ViewPortControl->demo_sys.zoom_factor = _factor;
		}

		/// <summary>
		/// Each demo step passes the demo sub-block to its native routine, which uses the axis,
		/// angle and zoom factor set above.
		/// </summary>
		public void Demo_Rotate_CCW()
		{
			HKOpenGL.hk_viewport_demo_rotate_ccw(&(ViewPortControl->demo_sys));
		}

		public void Demo_Rotate_CW()
		{
			HKOpenGL.hk_viewport_demo_rotate_cw(&(ViewPortControl->demo_sys));
		}

		public void Demo_Zoom_In()
		{
			HKOpenGL.hk_viewport_demo_zoom_in(&(ViewPortControl->demo_sys));
		}

		public void Demo_Zoom_Out()
		{
			HKOpenGL.hk_viewport_demo_zoom_out(&(ViewPortControl->demo_sys));
		}

		public void Demo_Reset()
		{
			HKOpenGL.hk_viewport_demo_reset(&(ViewPortControl->demo_sys));
		}
		#endregion

		// For main function
		#region Main

		protected override void OnLoad(System.EventArgs e) 
		{
			// Check for valid OpenGL object
			if(InitialGL())
			{
				// InitialGL must succeed before anything is drawn.
				if(IfDefaultSetting!=0)
				{
					// Resize OpenGL window first
					ResizeGL();

					// Draw Open_GL Frame
					if(IfDrawFrame!=0) DrawGLFrame();

					// Draw Coord. axis
					if(IfDrawAxis!=0) DrawGLAxis();

					// Test Bitmap Font Function
					if(IfUse_2D_Font!=0 && IfDrawViewportTag!=0)
					{
						// The tag is a native zero-terminated string in the viewport block, drawn
						// at y = Height - 15.
						Draw_Ortho_2D_Text(10, this.Height-15, ViewPortControl->tag);
					}					
				}

				// Swap OpenGL buffers
				NativeMethods.SwapBuffers(m_hdc);
			}

			// Runs whether or not InitialGL succeeded, so Load handlers still fire without a
			// context.
			base.OnLoad(e);
		}

		protected override void OnResize(System.EventArgs e) 
		{
			// Clear and Resize OpengGL window
			if(IfDefaultSetting!=0) ResizeGL();

			// ResizeGL returns at once until OnLoad has created the context.
			base.OnResize(e);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			// Make this viewport current
			NativeMethods.wglMakeCurrent(m_hdc, m_hglrc);

			// With the default setting off, OnPaint only makes the context current, raises Paint
			// and swaps, leaving clearing and drawing to the Paint handlers.
			if(IfDefaultSetting!=0)
			{
				// Initialize Openg_GL state variables
				NativeMethods.glClear(NativeMethods.GL_COLOR_BUFFER_BIT | NativeMethods.GL_DEPTH_BUFFER_BIT);
				// Loading the identity first gives hk_viewport_set a clean matrix to work from.
				NativeMethods.glLoadIdentity();

				// Set Openg_GL view (according to built-in viewport)
				if(IfDefaultViewport!=0) HKOpenGL.hk_viewport_set(ViewPortControl);
							
				// Draw Open_GL Frame
				if(IfDrawFrame!=0) DrawGLFrame();

				// Draw Coord. axis
				if(IfDrawAxis!=0) DrawGLAxis();

				// Test Bitmap Font Function
				if(IfUse_2D_Font!=0 && IfDrawViewportTag!=0)
				{
					Draw_Ortho_2D_Text(5, this.Height-15, ViewPortControl->tag);
				}
			}

			// Draw
			base.OnPaint(e);
		
			// Swap OpenGL buffers
			NativeMethods.SwapBuffers(m_hdc);
		}

		// Built-in function to response keyboard event
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Records modifier presses for the trackball and slider and, when viewport change is
			// enabled, maps letter keys to preset views; all of this needs the built-in viewport.
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0)
			{
				if(IfViewportCtrl!=0)
				{
					// Modifiers must match exactly, so Ctrl+Alt does not count as Alt.
					if(e.Modifiers==TrackKeyBtn) IfTrackKeyDown = true;
					if(e.Modifiers==SlideKeyBtn) IfSlideKeyDown = true;
				}

				if(IfViewportChange!=0)
				{
					switch(e.KeyCode)
					{
						// Key codes are the same for either case, and each selects a fixed mode
						// number in the native change routine.
						case System.Windows.Forms.Keys.A:
							HKOpenGL.hk_viewport_change(ViewPortControl, 4);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.D:
							HKOpenGL.hk_viewport_change(ViewPortControl, 5);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.S:
							HKOpenGL.hk_viewport_change(ViewPortControl, 2);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.W:
							HKOpenGL.hk_viewport_change(ViewPortControl, 3);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.E:
							HKOpenGL.hk_viewport_change(ViewPortControl, 0);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.Q:
							HKOpenGL.hk_viewport_change(ViewPortControl, 6);
							this.Invalidate();
							break;
						case System.Windows.Forms.Keys.R:
							HKOpenGL.hk_viewport_change(ViewPortControl, 1);
							this.Invalidate();
							break;
						default:
							break;
					}
				}
			}

			base.OnKeyDown(e);
		}

		// Built-in function to response keyboard event
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Acts only when every modifier has been released. Clearing track_flag directly stops
			// an active trackball drag, and slide_end stops sliding. A key of None never needs
			// releasing, so its flag is left alone.
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0 && IfViewportCtrl!=0 && e.Modifiers==0) 
			{
				if(TrackKeyBtn!=System.Windows.Forms.Keys.None)
				{
					IfTrackKeyDown = false;
					ViewPortControl->track_flag = 0;
				}

				if(SlideKeyBtn!=System.Windows.Forms.Keys.None)
				{
					IfSlideKeyDown = false;
					HKOpenGL.hk_viewport_slide_end(ViewPortControl);
				}
			}

			base.OnKeyUp(e);
		}

		// Built-in function to response mouse event
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Tracking wins over sliding when both could start. With the defaults both use the
			// middle button: with Alt held, tracking begins; without Alt, IfSlideKeyDown is still
			// true because the slide key is None, so sliding begins.
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0 && IfViewportCtrl!=0)
			{	
				if(e.Button==TrackMouseBtn) IfTrackMouseDown = true;
				if(e.Button==SlideMouseBtn) IfSlideMouseDown = true;

				if(IfTrackMouseDown && IfTrackKeyDown) 
				{
					HKOpenGL.hk_viewport_track_begin(ViewPortControl, e.X, e.Y);
				} else if(IfSlideMouseDown && IfSlideKeyDown)
				{
					HKOpenGL.hk_viewport_slide_begin(ViewPortControl, e.X, e.Y);
				}
			}

			base.OnMouseDown(e);
		}

		// Built-in function to respond mouse event
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0 && IfViewportCtrl!=0)
			{		
				// Movement is routed by the flags in the native block rather than by the button
				// state here, with tracking checked first; each update repaints.
				if(ViewPortControl->track_flag != 0)
				{
					HKOpenGL.hk_viewport_track_update(ViewPortControl, e.X, e.Y);
					this.Invalidate();
				} else if(ViewPortControl->slide_flag != 0)
				{
					HKOpenGL.hk_viewport_slide_update(ViewPortControl, e.X, e.Y, SlideRes);
					this.Invalidate();
				}
			}

			base.OnMouseMove(e);
		}

		// Built-in function to respond mouse event
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0 && IfViewportCtrl!=0)
			{		
				// Releasing each configured button clears its down flag and ends its operation;
				// when both operations use the same button, both end.
				if(e.Button==TrackMouseBtn) 
				{
					IfTrackMouseDown = false;
					HKOpenGL.hk_viewport_track_end(ViewPortControl, e.X, e.Y);
				}
			
				if(e.Button==SlideMouseBtn)
				{
					IfSlideMouseDown = false;
					HKOpenGL.hk_viewport_slide_end(ViewPortControl);
				}
			}

			base.OnMouseUp(e);
		}

		// Built-in function to respond mouse wheel event
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if(IfDefaultSetting!=0 && IfDefaultViewport!=0 && IfViewportCtrl!=0)
			{		
				// Passes the wheel delta to the native zoom together with ZoomRes, then repaints.
				HKOpenGL.hk_viewport_scene_zoom(ViewPortControl, e.Delta, ZoomRes);
				this.Invalidate();
			}

			base.OnMouseWheel(e);
		}

		#endregion
		

#region EvenetDefinition	
		// EVENT DEFINITION BEGIN ===============================
		[Category("PropertyChanged"),
		Description("Indicates that a Font2D_Type property has changed"), 
		Browsable(true)]
		public event Font2DTypePropertyEventHandler Font2DTypePropertyChanged;

		/// <summary>
		/// Raised from m_font3d_type_PropertyChanged after any rebuild and repaint request; it
		/// reuses the 2D handler type.
		/// </summary>
		[Category("PropertyChanged"),
		Description("Indicates that a Font3D_Type property has changed"), 
		Browsable(true)]
		public event Font2DTypePropertyEventHandler Font3DTypePropertyChanged;
		// EVENT DEFINITION END ===============================
#endregion
	}
}
