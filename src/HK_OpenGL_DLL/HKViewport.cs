namespace HK_OpenGL_DLL
{
	// Camera of a viewport: eye, look-at point, axes, view matrix, window size and the
	// matrices saved while drawing in pixel (text) mode
	public unsafe struct HKCamera
	{
		internal fixed float eye[3];
		internal fixed float look[3];
		internal fixed float xdir[3];
		internal fixed float ydir[3];
		internal fixed float zdir[3];
		internal fixed float m[16];				// view matrix, column-major
		internal int width;
		internal int height;
		internal fixed double save_proj[16];	// saved by hk_camera_projtoort
		internal fixed double save_mv[16];
	}

	// Demo turn and scale, applied to the scene while demo_mode is not 0
	public unsafe struct HKDemoSystem
	{
		public fixed float rot_axis[3];
		public float rot_angle;				// degrees per step
		public float zoom_factor;			// scale per step
		internal fixed float rot_m[16];		// accumulated turn, column-major
		internal float scale;				// accumulated scale
	}

	// View state of one panel; it lives in unmanaged memory, so it holds no managed references
	public unsafe struct HKViewport
	{
		public HKCamera camera;
		public int demo_mode;
		public HKDemoSystem demo_sys;
		public fixed sbyte tag[32];			// zero-terminated view name
		public int track_flag;
		public int slide_flag;
		internal int last_x;				// last mouse point of a track or slide
		internal int last_y;
		internal fixed float tr_m[16];		// trackball motion in world coordinates, column-major
		internal fixed double mv_m[16];		// model-view matrix loaded by hk_viewport_set

		// Default view, demo settings that do something, and the tag
		public HKViewport()
		{
			this = default;
			fixed(HKViewport* vp = &this)
			{
				vp->demo_sys.rot_axis[0] = 0.0f;
				vp->demo_sys.rot_axis[1] = 1.0f;
				vp->demo_sys.rot_axis[2] = 0.0f;
				vp->demo_sys.rot_angle = 5.0f;
				vp->demo_sys.zoom_factor = 1.1f;
				HKOpenGL.hk_viewport_demo_reset(&vp->demo_sys);
				HKOpenGL.hk_viewport_reset(vp);
			}
		}
	}
}
