/*
 * Checks the panel's text drawing by painting frames into a shown 240 by 180 panel and counting
 * pixels of one colour. The tests cover where ortho 2D text lands and whether blending survives
 * it, and that 3D text needs Font3D_Enable. They check that null strings and a disabled 2D font
 * draw nothing, and that only some font changes rebuild the glyph lists. They also check what the
 * designer exposes to a property grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GLAPPanel;
using Xunit;

namespace GLAPPanel.Tests
{
	// 2D bitmap text, 3D outline text, the font settings and the designer
	public unsafe class FontTests
	{
		static readonly Color Magenta = Color.FromArgb(255, 0, 255);

		[Fact]
		public void TwoDTextDrawsAtItsRasterPositionAndOrthoTextFromTheTopLeft()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			sbyte* text = TestPanel.Ansi("HELLO");

			byte[] frame = panel.Frame(() => panel.Draw_2D_Text(0, 0, text, 255, 0, 255, 255));
			Assert.True(panel.Count(frame, Magenta) > 20);

			// Baseline 40 pixels below the top edge: the glyphs stand above it
			frame = panel.Frame(() => panel.Draw_Ortho_2D_Text(20, 40, text, 255, 0, 255, 255));
			// Rows 25 to 40 and columns from 20 onward form the band just above the baseline,
			// right of the start point.
			Assert.True(panel.Count(frame, Magenta, 25, 40, 20) > 20);
			// Equal counts mean no magenta pixel lies outside that band.
			Assert.Equal(panel.Count(frame, Magenta), panel.Count(frame, Magenta, 25, 40, 20));

			// A caller's blending is back on for what it draws after the ortho text
			byte blend = 0;
			// Blending is switched on before the call and read back after it; 1 means the text
			// call left it on.
			panel.Frame(() => { TestPanel.glEnable(0x0BE2); panel.Draw_Ortho_2D_Text(20, 40, text, 255, 0, 255, 255); blend = TestPanel.glIsEnabled(0x0BE2); });
			Assert.Equal(1, blend);
			form.Dispose();
		}

		[Fact]
		public void ThreeDTextDrawsOnlyWhenItsFontIsEnabled()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			sbyte* text = TestPanel.Ansi("GL");
			panel.Look_At(1, 0.5f, 4, 1, 0.5f, 0, 0, 1, 0);
			panel.Draw_Grid = BOOLTYPE.DISABLE;
			// This reference frame has no grid and no text, for byte-wise comparison.
			byte[] empty = panel.Frame(null);

			byte[] frame = panel.Frame(() => panel.Draw_3D_Text(0, 0, 0, text));
			Assert.Equal(empty, frame);

			panel.Font3D_Enable = BOOLTYPE.ENABLE;
			frame = panel.Frame(() => panel.Draw_3D_Text(0, 0, 0, text, 255, 0, 0, 255));
			int changed = 0;
			for(int i = 0; i < frame.Length; i++) if(frame[i] != empty[i]) changed++;
			// More than 1000 differing bytes show that the enabled 3D text really changed the
			// picture.
			Assert.True(changed > 1000);

			frame = panel.Frame(() => panel.Draw_3D_Text(0, 0, 0, null));
			Assert.Equal(empty, frame);
			form.Dispose();
		}

		[Fact]
		public void DisabledFontOrNullStringDrawsNoTwoDText()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			sbyte* text = TestPanel.Ansi("HELLO");

			byte[] frame = panel.Frame(() => panel.Draw_Ortho_2D_Text(20, 40, null, 255, 0, 255, 255));
			Assert.Equal(0, panel.Count(frame, Magenta));

			panel.Font2D_Enable = BOOLTYPE.DISABLE;
			frame = panel.Frame(() => panel.Draw_Ortho_2D_Text(20, 40, text, 255, 0, 255, 255));
			Assert.Equal(0, panel.Count(frame, Magenta));

			panel.Font2D_Enable = BOOLTYPE.ENABLE;
			frame = panel.Frame(() => panel.Draw_Ortho_2D_Text(20, 40, text, 255, 0, 255, 255));
			Assert.True(panel.Count(frame, Magenta) > 20);
			form.Dispose();
		}

		[Fact]
		public void FontSettingChangesRaiseTheEventAndRebuildTheListsButColorOnlyRepaints()
		{
			Form form;
			TestPanel panel = TestPanel.Show(out form);
			sbyte* text = TestPanel.Ansi("HELLO");
			List<mcFont2DTypeProperty> raised = new List<mcFont2DTypeProperty>();
			panel.Font2DTypePropertyChanged += (s, e) => raised.Add(e.Property);
			panel.Font3DTypePropertyChanged += (s, e) => raised.Add(e.Property);
			panel.Font3D_Enable = BOOLTYPE.ENABLE;

			// Lose the lists behind the panel's back: only a rebuild brings the text back
			panel.MakeGLPanelCurrent();
			// Deletes 96 lists from the 2D base and 256 from the 3D base, both read by reflection,
			// with this panel's context made current just above.
			TestPanel.glDeleteLists(panel.Field<uint>("base_2D_Font"), 96);
			TestPanel.glDeleteLists(panel.Field<uint>("base_3D_Font"), 256);
			byte[] empty = panel.Frame(null);
			System.Action draw = () =>
			{
				panel.Draw_Ortho_2D_Text(20, 40, text, 255, 0, 255, 255);
				panel.Draw_3D_Text(0, 0, 0, text);
			};

			panel.Font2D_Type.Color = Color.Red;
			panel.Font3D_Type.Color = Color.Red;
			// The same colour again changes nothing, so it raises no third Color event.
			panel.Font2D_Type.Color = Color.Red;
			// Colour changes alone leave the deleted lists deleted, so the frame stays equal to
			// the empty one.
			Assert.Equal(empty, panel.Frame(draw));

			panel.Font2D_Type.Bold = FONTBOLD.BOLD;
			Assert.True(panel.Count(panel.Frame(draw), Magenta) > 20);
			panel.Font3D_Type.Font = new Font("Arial", 20.0f);
			// The test expects the 3D text, drawn without a colour argument, to appear in the red
			// set on Font3D_Type and add more than 20 red pixels.
			Assert.True(panel.Count(panel.Frame(draw), Color.Red) > panel.Count(empty, Color.Red) + 20);

			// Four events arrive in order: Color from each of the first two assignments, then Bold
			// and Font; the repeated red raised none.
			Assert.Equal(new[] { mcFont2DTypeProperty.Color, mcFont2DTypeProperty.Color, mcFont2DTypeProperty.Bold, mcFont2DTypeProperty.Font }, raised.ToArray());
			form.Dispose();
		}

		[Fact]
		public void DesignerAndExpandableFontSettingsServeThePropertyGrid()
		{
			// No form or window handle is needed for the designer and property checks.
			HKGLAPPanelControl panel = new HKGLAPPanelControl();

			Assert.IsType<HKGLAPPanelControlDesign>(TypeDescriptor.CreateDesigner(panel, typeof(IDesigner)));
			PropertyDescriptor font2d = TypeDescriptor.GetProperties(panel)["Font2D_Type"];
			Assert.True(font2d.Converter.GetPropertiesSupported());
			PropertyDescriptorCollection settings = font2d.Converter.GetProperties(panel.Font2D_Type);
			foreach(string name in new[] { "Font", "Color", "Bold", "Charset", "Pitch" }) Assert.NotNull(settings[name]);
		}
	}
}
