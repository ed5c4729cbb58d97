/*
 * Checks the panel's context lifetime and its default frame. Two shown panels show that making one
 * current leaves the other not current, and that disposing one form stops only that panel's calls.
 * Frames read back then prove the background, grey grid, red, green and blue axes and black view
 * tag. They also show that each switch turns its part off, and where the axes sit for each
 * Draw_Axis_Pos.
 */
using System.Drawing;
using System.Windows.Forms;
using GLAPPanel;
using Xunit;

namespace GLAPPanel.Tests
{
	// The context on load, the default scene on each paint, the release on Dispose
	public class PanelTests
	{
		[Fact]
		public void ShownPanelGetsItsContextAndDisposeReleasesIt()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			TestPanel other = TestPanel.Show(out Form other_form);

			Assert.Equal(1, panel.MakeGLPanelCurrent());
			Assert.Equal(1, panel.IfGLPanelCurrent());
			Assert.Equal(0, other.IfGLPanelCurrent());
			Assert.Equal(1, panel.GLSwapBuffers());
			panel.MakeGLPanelNotCurrent();
			Assert.Equal(0, panel.IfGLPanelCurrent());

			form.Dispose();
			// After its form is disposed the panel's calls return 0, while the other panel still
			// gets its context.
			Assert.Equal(0, panel.MakeGLPanelCurrent());
			Assert.Equal(0, panel.GLSwapBuffers());
			Assert.Equal(1, other.MakeGLPanelCurrent());
			other_form.Dispose();
		}

		[Fact]
		public void PaintDrawsBackColorGridAxesTagThenTheCallersScene()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			panel.BackColor = Color.FromArgb(0, 0, 96);
			byte[] frame = panel.Frame(null);

			// With 4 bytes per pixel, a count above one eighth of the byte length means the
			// background covers over half the pixels.
			Assert.True(panel.Count(frame, Color.FromArgb(0, 0, 96)) > frame.Length / 8);
			Assert.True(panel.Count(frame, Color.FromArgb(128, 128, 128)) > 100);
			Assert.True(panel.Count(frame, Color.Red) > 10);
			Assert.True(panel.Count(frame, Color.Lime) > 10);
			Assert.True(panel.Count(frame, Color.Blue) > 10);

			// The tag alone is black, above the bottom edge
			panel.Draw_Grid = BOOLTYPE.DISABLE;
			panel.Draw_Axis = BOOLTYPE.DISABLE;
			frame = panel.Frame(null);
			Assert.Equal(0, panel.Count(frame, Color.FromArgb(128, 128, 128)));
			Assert.Equal(0, panel.Count(frame, Color.Red));
			// Black pixels are counted only in the rows from Height - 30 to Height - 10, just
			// above the bottom edge.
			Assert.True(panel.Count(frame, Color.Black, panel.Height - 30, panel.Height - 10) > 20);
			panel.Viewport_Tag = BOOLTYPE.DISABLE;
			frame = panel.Frame(null);
			Assert.Equal(0, panel.Count(frame, Color.Black));
			form.Dispose();
		}

		[Fact]
		public void AxisPosCenterDrawsTheAxesAtTheOriginNotInTheCorner()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			panel.Draw_Grid = BOOLTYPE.DISABLE;
			panel.Draw_Axis_Pos = DRAWAXISPOS.Center;
			byte[] center = panel.Frame(null);
			panel.Draw_Axis_Pos = DRAWAXISPOS.Corner;
			byte[] corner = panel.Frame(null);

			// The corner triad sits in the lower-left 60 by 90 pixels; the origin is mid-panel
			Assert.True(panel.Count(center, Color.Red, 0, panel.Height, 70) > 10);
			// Only columns from 70 rightward are counted: the corner axes leave no red there,
			// while axes centred at mid-panel do.
			Assert.Equal(0, panel.Count(corner, Color.Red, 0, panel.Height, 70));
			Assert.True(panel.Count(corner, Color.Red) > 10);
			form.Dispose();
		}
	}
}
