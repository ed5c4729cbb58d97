using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using GLAPPanel;
using HK_OpenGL_DLL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GLAPPanel.Tests
{
	// The panel as a program places it, with its protected handlers and a frame read-back for the tests
	public unsafe class TestPanel : HKGLAPPanelControl
	{
		[DllImport("libGL.so.1")]
		public static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] data);
		[DllImport("libGL.so.1")]
		public static extern void glDeleteLists(uint list, int range);
		[DllImport("libGL.so.1")]
		public static extern void glEnable(uint cap);
		[DllImport("libGL.so.1")]
		public static extern byte glIsEnabled(uint cap);

		public static TestPanel Show(out Form form)
		{
			form = new Form();
			form.ClientSize = new Size(240, 180);
			TestPanel panel = new TestPanel();
			panel.Dock = DockStyle.Fill;
			form.Controls.Add(panel);
			form.Show();
			Application.DoEvents();
			return panel;
		}

		// Paints the panel and reads its frame (RGBA, bottom row first) before the swap
		public byte[] Frame(Action draw)
		{
			byte[] pixels = new byte[Width * Height * 4];
			PaintEventHandler grab = (s, e) =>
			{
				if(draw != null) draw();
				glReadPixels(0, 0, Width, Height, 0x1908, 0x1401, pixels);
			};
			Paint += grab;
			Refresh();
			Paint -= grab;
			return pixels;
		}

		// Pixels of one colour, within a small tolerance, in window rows top to bottom and columns from left
		public int Count(byte[] pixels, Color c, int top = 0, int bottom = int.MaxValue, int left = 0)
		{
			int n = 0;
			for(int i = 0; i < pixels.Length; i += 4)
			{
				int y = Height - 1 - i / 4 / Width;
				if(y >= top && y <= bottom && i / 4 % Width >= left && Math.Abs(pixels[i] - c.R) < 8 && Math.Abs(pixels[i + 1] - c.G) < 8 && Math.Abs(pixels[i + 2] - c.B) < 8) n++;
			}
			return n;
		}

		public static sbyte* Ansi(string s)
		{
			byte[] b = Encoding.ASCII.GetBytes(s + "\0");
			IntPtr p = Marshal.AllocHGlobal(b.Length);
			Marshal.Copy(b, 0, p, b.Length);
			return (sbyte*)p;
		}

		public T Field<T>(string name)
		{
			return (T)typeof(HKGLAPPanelControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
		}

		// The viewport block, from the trackball read-out that points into it (Mono's reflection
		// does not hand out pointer fields)
		public string ViewTag()
		{
			HKViewport* vp = (HKViewport*)((byte*)TrackBall_Matrix() - (int)Marshal.OffsetOf(typeof(HKViewport), "tr_m"));
			return new string(vp->tag);
		}

		public float[] CameraPosition() { float[] v = new float[3]; fixed(float* p = v) Camera_Position(p); return v; }
		public float[] CameraZDir() { float[] v = new float[3]; fixed(float* p = v) Camera_ZDir(p); return v; }
		public double[] ModelView() { double[] m = new double[16]; fixed(double* p = m) ModelView_Matrix(p); return m; }

		public static void Near(double[] expected, double[] actual)
		{
			for(int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 4);
		}

		public static void Near(float[] expected, float[] actual)
		{
			for(int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 4);
		}

		public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
		public void KeyRelease(Keys key) { OnKeyUp(new KeyEventArgs(key)); }
		public void Mouse(string what, MouseButtons button, int x, int y, int delta = 0)
		{
			MouseEventArgs e = new MouseEventArgs(button, 1, x, y, delta);
			if(what == "down") OnMouseDown(e);
			if(what == "move") OnMouseMove(e);
			if(what == "up") OnMouseUp(e);
			if(what == "wheel") OnMouseWheel(e);
		}
	}
}
