/*
 * xUnit tests that drive a TestPanel through camera calls, mouse and key events and demo controls,
 * then check the camera position, camera z direction and model-view matrix it reports. Each test
 * builds fresh panels, so no state carries between tests. Look_At takes the eye first, then the
 * target. Values are compared with TestPanel.Near, or with xUnit asserts at a stated decimal
 * precision.
 */
using System;
using System.Windows.Forms;
using GLAPPanel;
using Xunit;

namespace GLAPPanel.Tests
{
	// The built-in viewport, its mouse and key control, the standard views, the demo mode
	public unsafe class ViewportTests
	{
		/// <summary>
		/// Length of the first three entries, used as the eye's distance from the origin; {3, 4, 0}
		/// gives 5.
		/// </summary>
		static float Distance(float[] a)
		{
			return (float)Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
		}

		[Fact]
		public void LookAtSetsTheCameraAndSyncViewportCarriesIt()
		{
			TestPanel panel = new TestPanel();
			TestPanel other = new TestPanel();
			panel.Look_At(3, 4, 10, 3, 4, 0, 0, 1, 0);

			TestPanel.Near(new float[] { 3, 4, 10 }, panel.CameraPosition());
			// The z axis points from target to eye: (3,4,10) minus (3,4,0), normalized, is
			// (0,0,1).
			TestPanel.Near(new float[] { 0, 0, 1 }, panel.CameraZDir());
			double[] p = new double[3];
			fixed(double* pp = p) panel.ModelView_Position(pp);
			TestPanel.Near(new double[] { 3, 4, 10 }, p);
			// With no rotation in this view, elements 12 to 14 hold the negated eye.
			TestPanel.Near(new double[] { -3, -4, -10 }, new double[] { panel.ModelView()[12], panel.ModelView()[13], panel.ModelView()[14] });

			other.Sync_Viewport(panel);
			TestPanel.Near(panel.CameraPosition(), other.CameraPosition());
			TestPanel.Near(panel.ModelView(), other.ModelView());

			// The synced panel keeps (3,4,10) after the source is reset.
			panel.Reset_Viewport();
			Assert.NotEqual(other.CameraPosition(), panel.CameraPosition());
		}

		[Fact]
		public void TrackDragWithTheTrackKeyTurnsTheModelViewNotTheCamera()
		{
			TestPanel panel = new TestPanel();
			panel.Look_At(0, 0, 10, 0, 0, 0, 0, 1, 0);
			float[] eye = panel.CameraPosition();
			double[] mv = panel.ModelView();

			// With Alt held, the middle drag below turns the scene; without it, as in the slide
			// test, the same drag slides.
			panel.Key(Keys.Menu | Keys.Alt);
			// From the middle of the panel (150 by 150 until it gets its context) to the right
			panel.Mouse("down", MouseButtons.Middle, 75, 75);
			panel.Mouse("move", MouseButtons.Middle, 115, 75);
			panel.Mouse("up", MouseButtons.Middle, 115, 75);

			TestPanel.Near(eye, panel.CameraPosition());
			// The point under the mouse follows it to the right: the scene turns about the up axis
			// and model x turns away from the eye
			Assert.True(panel.ModelView()[2] < -0.1);
			// Elements 0 to 2 hold the image of model x; a zero y part means the turn has no tilt.
			Assert.Equal(0.0, panel.ModelView()[1], 4);
		}

		[Fact]
		public void SlideMovesTheCameraAlongItsXAxisByPixelsOverResolution()
		{
			TestPanel panel = new TestPanel();
			panel.Look_At(0, 0, 10, 0, 0, 0, 0, 1, 0);
			panel.SceneSlide_Resolution = 50.0f;

			// No track key, so this drag slides: 100 pixels at 50 pixels per unit is 2 units.
			panel.Mouse("down", MouseButtons.Middle, 100, 100);
			panel.Mouse("move", MouseButtons.Middle, 200, 100);
			panel.Mouse("up", MouseButtons.Middle, 200, 100);
			// A move after button up must not slide further, so the eye stays at -2.
			panel.Mouse("move", MouseButtons.None, 300, 100);

			// The scene follows the mouse to the right, so the camera goes left by 100 / 50
			float[] eye = panel.CameraPosition();
			Assert.Equal(-2.0f, eye[0], 4);
			Assert.Equal(0.0f, eye[1], 4);
		}

		[Fact]
		public void WheelForwardShortensTheEyeDistanceButNeverToZero()
		{
			TestPanel panel = new TestPanel();
			panel.Look_At(0, 0, 10, 0, 0, 0, 0, 1, 0);

			panel.Mouse("wheel", MouseButtons.None, 0, 0, 120);
			// A wheel delta of 120 shortens the distance by 120/1000 of itself: 10 times 0.88 is
			// 8.8.
			Assert.Equal(10.0f * (1.0f - 120.0f / 1000.0f), panel.CameraPosition()[2], 3);

			// Scaled the same way, 2000 would shrink the distance by twice itself, taking it past
			// the target.
			panel.Mouse("wheel", MouseButtons.None, 0, 0, 2000);
			Assert.True(panel.CameraPosition()[2] > 0.0f);
		}

		[Fact]
		public void TrackEndWithNoTrackBegunChangesNothing()
		{
			TestPanel panel = new TestPanel();
			double[] mv = panel.ModelView();

			// Up and move events with no down before them must leave the matrix as built, with or
			// without the track key.
			panel.Mouse("up", MouseButtons.Middle, 150, 20);
			panel.Key(Keys.Menu | Keys.Alt);
			panel.Mouse("move", MouseButtons.Middle, 10, 10);
			panel.Mouse("up", MouseButtons.Middle, 190, 40);

			TestPanel.Near(mv, panel.ModelView());
		}

		[Fact]
		public void ViewKeysSelectStandardViewsOnlyWhenViewportChangeIsOn()
		{
			TestPanel panel = new TestPanel();
			float distance = Distance(panel.CameraPosition());

			panel.Key(Keys.W);
			Assert.Equal("Perspective", panel.ViewTag());

			panel.Viewport_Change = BOOLTYPE.ENABLE;
			panel.Key(Keys.W);
			Assert.Equal("Top", panel.ViewTag());
			TestPanel.Near(new float[] { 0, 1, 0 }, panel.CameraZDir());
			// The top view puts the eye on +y at the default camera's distance.
			Assert.Equal(distance, panel.CameraPosition()[1], 3);

			panel.Key(Keys.A);
			Assert.Equal("Left", panel.ViewTag());
			TestPanel.Near(new float[] { -1, 0, 0 }, panel.CameraZDir());
		}

		[Fact]
		public void DemoRotateChangesTheModelViewOnlyInDemoMode()
		{
			TestPanel panel = new TestPanel();
			double[] mv = panel.ModelView();

			panel.Demo_Rotate_CCW();
			TestPanel.Near(mv, panel.ModelView());

			panel.Enable_Demo_Mode();
			// Enabling demo mode alone changes the view.
			Assert.NotEqual(mv[0], panel.ModelView()[0], 4);
			panel.Demo_Reset();
			TestPanel.Near(mv, panel.ModelView());
			panel.Demo_Zoom_In();
			Assert.NotEqual(mv[0], panel.ModelView()[0], 4);
			panel.Demo_Zoom_Out();
			// Zoom out undoes zoom in, and 90 degrees clockwise then counterclockwise cancel,
			// leaving the reset view.
			panel.set_Demo_Rotate_Angle(90.0f);
			panel.Demo_Rotate_CW();
			panel.Demo_Rotate_CCW();
			TestPanel.Near(mv, panel.ModelView());

			panel.Disable_Demo_Mode();
			panel.Demo_Rotate_CW();
			TestPanel.Near(mv, panel.ModelView());
		}
	}
}
