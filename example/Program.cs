/*
 * Opens a window filled by a GLAPPanel control. The control's Paint handler adds two texts to each
 * frame: a dark blue hint in pixel coordinates near the top left, and a 3D label at the scene
 * origin.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GLAPPanel;

namespace GLAPPanelExample
{
	// A form with the panel docked; the panel's Paint event draws a 2D and a 3D text.
	public unsafe class ExampleForm : Form
	{
		private HKGLAPPanelControl panel;

		public ExampleForm()
		{
			this.Text = "GLAPPanel example";
			this.ClientSize = new Size(640, 480);

			panel = new HKGLAPPanelControl();
			panel.Dock = DockStyle.Fill;
			panel.Font3D_Enable = BOOLTYPE.ENABLE;
			panel.Viewport_Change = BOOLTYPE.ENABLE;
			panel.Paint += new PaintEventHandler(panel_Paint);
			this.Controls.Add(panel);
		}

		private void panel_Paint(object sender, PaintEventArgs e)
		{
			// The text ends in a zero byte and stays pinned only inside the fixed block, so the
			// pointer is used before the block ends.
			fixed(byte* text = Encoding.ASCII.GetBytes("GLAPPanel: Alt + middle drag turns, middle drag slides, wheel zooms\0"))
			{
				panel.Draw_Ortho_2D_Text(10, 20, (sbyte*)text, 0, 0, 128, 255);
			}
			fixed(byte* text = Encoding.ASCII.GetBytes("3D Text\0"))
			{
				panel.Draw_3D_Text(0.0f, 0.0f, 0.0f, (sbyte*)text, 200, 60, 0, 255);
			}
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
