using System;
using GLAPPanel;

namespace HK_OpenGL_DLL
{
	// Viewport routines of the panel; all state sits in the HKViewport block
	public static unsafe class HKOpenGL
	{
		// Default eye: on the diagonal above the grid, looking at the origin
		private const float DefaultEyeX = 20.0f;
		private const float DefaultEyeY = 20.0f;
		private const float DefaultEyeZ = 20.0f;
		// Perspective projection
		private const double FovY = 45.0;
		private const double ZNear = 0.1;
		private const double ZFar = 1000.0;
		// Closest distance of the eye to the look-at point
		private const float MinDistance = 0.01f;

		// ---- viewport ----

		public static void hk_viewport_resize(HKViewport* vp, int w, int h)
		{
			// Only recorded here; hk_viewport_set applies it (no GL context is needed)
			vp->camera.width = w;
			vp->camera.height = h;
		}

		public static void hk_viewport_set(HKViewport* vp)
		{
			HKCamera* c = &vp->camera;
			double* p = stackalloc double[16];

			update(vp);
			perspective(p, c);
			NativeMethods.glViewport(0, 0, c->width, c->height);
			NativeMethods.glMatrixMode(NativeMethods.GL_PROJECTION);
			NativeMethods.glLoadMatrixd(p);
			NativeMethods.glMatrixMode(NativeMethods.GL_MODELVIEW);
			NativeMethods.glLoadMatrixd(vp->mv_m);
		}

		public static void hk_viewport_reset(HKViewport* vp)
		{
			hk_viewport_lookat(vp, DefaultEyeX, DefaultEyeY, DefaultEyeZ, 
				0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, true);
			set_tag(vp, "Perspective");
		}

		public static void hk_viewport_lookat(HKViewport* vp, float ex, float ey, float ez, 
			float lx, float ly, float lz, float ux, float uy, float uz, bool clear_track)
		{
			HKCamera* c = &vp->camera;
			float* x = c->xdir;
			float* y = c->ydir;
			float* z = c->zdir;

			c->eye[0] = ex; c->eye[1] = ey; c->eye[2] = ez;
			c->look[0] = lx; c->look[1] = ly; c->look[2] = lz;

			// z = unit(eye - look), x = unit(up x z), y = z x x
			z[0] = ex - lx; z[1] = ey - ly; z[2] = ez - lz;
			unit(z);
			x[0] = ux; x[1] = uy; x[2] = uz;
			cross(x, z);
			unit(x);
			if(x[0]*x[0] + x[1]*x[1] + x[2]*x[2] < 1e-12f)
			{
				// Up along the view axis: use +Y, or -Z/+Z when looking along Y
				bool along_y = Math.Abs(z[1]) > 0.9f;
				x[0] = 0.0f;
				x[1] = along_y ? 0.0f : 1.0f;
				x[2] = along_y ? (z[1] > 0.0f ? -1.0f : 1.0f) : 0.0f;
				cross(x, z);
				unit(x);
			}
			y[0] = z[0]; y[1] = z[1]; y[2] = z[2];
			cross(y, x);

			if(clear_track) identity(vp->tr_m);
			update(vp);
		}

		public static void hk_viewport_sync(HKViewport* dst, HKViewport* src)
		{
			// dst takes src's view and keeps its own size
			int w = dst->camera.width;
			int h = dst->camera.height;
			int i;

			dst->camera = src->camera;
			dst->camera.width = w;
			dst->camera.height = h;
			for(i = 0; i < 16; i++) dst->tr_m[i] = src->tr_m[i];
			for(i = 0; i < 32; i++) dst->tag[i] = src->tag[i];
			update(dst);
		}

		// ---- trackball ----

		public static void hk_viewport_track_begin(HKViewport* vp, int x, int y)
		{
			vp->track_flag = 1;
			vp->last_x = x;
			vp->last_y = y;
		}

		public static void hk_viewport_track_update(HKViewport* vp, int x, int y)
		{
			HKCamera* c = &vp->camera;
			float* p0 = stackalloc float[3];
			float* p1 = stackalloc float[3];
			float* w = stackalloc float[3];
			double* r = stackalloc double[16];
			double* t = stackalloc double[16];
			double s, d;
			int i;

			if(vp->track_flag == 0 || (x == vp->last_x && y == vp->last_y)) return;

			// Turn from the last point to this one on the virtual ball (camera coordinates)
			ball(c, vp->last_x, vp->last_y, p0);
			ball(c, x, y, p1);
			vp->last_x = x;
			vp->last_y = y;
			d = p0[0]*p1[0] + p0[1]*p1[1] + p0[2]*p1[2];
			cross(p0, p1);
			s = Math.Sqrt(p0[0]*p0[0] + p0[1]*p0[1] + p0[2]*p0[2]);
			if(s < 1e-9) return;

			// Axis carried into world coordinates through the camera axes
			for(i = 0; i < 3; i++)
				w[i] = p0[0]*c->xdir[i] + p0[1]*c->ydir[i] + p0[2]*c->zdir[i];

			// tr_m = T(look) R T(-look) tr_m
			rotation(r, Math.Atan2(s, d), w);
			about(r, c->look[0], c->look[1], c->look[2], 1.0);
			to_double(t, vp->tr_m);
			mul(t, r, t);
			for(i = 0; i < 16; i++) vp->tr_m[i] = (float)t[i];
			update(vp);
		}

		public static void hk_viewport_track_end(HKViewport* vp, int x, int y)
		{
			if(vp->track_flag == 0) return;
			hk_viewport_track_update(vp, x, y);
			vp->track_flag = 0;
		}

		// ---- slide and zoom ----

		public static void hk_viewport_slide_begin(HKViewport* vp, int x, int y)
		{
			vp->slide_flag = 1;
			vp->last_x = x;
			vp->last_y = y;
		}

		public static void hk_viewport_slide_update(HKViewport* vp, int x, int y, float res)
		{
			HKCamera* c = &vp->camera;
			float dx, dy, v;
			int i;

			if(vp->slide_flag == 0) return;
			if(res <= 0.0f) res = 1.0f;
			dx = (x - vp->last_x) / res;
			dy = (y - vp->last_y) / res;
			vp->last_x = x;
			vp->last_y = y;

			// Window y points down: the eye moves against the mouse, so the scene follows it
			for(i = 0; i < 3; i++)
			{
				v = -dx*c->xdir[i] + dy*c->ydir[i];
				c->eye[i] += v;
				c->look[i] += v;
			}
			update(vp);
		}

		public static void hk_viewport_slide_end(HKViewport* vp)
		{
			vp->slide_flag = 0;
		}

		public static void hk_viewport_scene_zoom(HKViewport* vp, int delta, float res)
		{
			HKCamera* c = &vp->camera;
			float dist;
			int i;

			if(res == 0.0f) return;
			// A positive delta (wheel forward) brings the eye closer
			dist = distance(c) * (1.0f - delta / res);
			if(dist < MinDistance) dist = MinDistance;
			for(i = 0; i < 3; i++) c->eye[i] = c->look[i] + dist*c->zdir[i];
			update(vp);
		}

		// Standard views: 0 front, 1 back, 2 bottom, 3 top, 4 left, 5 right, 6 perspective
		public static void hk_viewport_change(HKViewport* vp, int mode)
		{
			HKCamera* c = &vp->camera;
			float dx = 0.0f, dy = 0.0f, dz = 0.0f, uy = 1.0f, uz = 0.0f, n;
			float lx = c->look[0], ly = c->look[1], lz = c->look[2];
			float dist = distance(c);
			string name;

			switch(mode)
			{
				case 0: dz = 1.0f; name = "Front"; break;
				case 1: dz = -1.0f; name = "Back"; break;
				case 2: dy = -1.0f; uy = 0.0f; uz = 1.0f; name = "Bottom"; break;
				case 3: dy = 1.0f; uy = 0.0f; uz = -1.0f; name = "Top"; break;
				case 4: dx = -1.0f; name = "Left"; break;
				case 5: dx = 1.0f; name = "Right"; break;
				case 6:
					n = (float)Math.Sqrt(DefaultEyeX*DefaultEyeX + DefaultEyeY*DefaultEyeY + DefaultEyeZ*DefaultEyeZ);
					dx = DefaultEyeX / n; dy = DefaultEyeY / n; dz = DefaultEyeZ / n;
					name = "Perspective";
					break;
				default: return;
			}
			hk_viewport_lookat(vp, lx + dist*dx, ly + dist*dy, lz + dist*dz, 
				lx, ly, lz, 0.0f, uy, uz, true);
			set_tag(vp, name);
		}

		// ---- read-outs ----

		public static void hk_viewport_get_tr_m(HKViewport* vp, float* m) => copy(m, vp->tr_m, 16);
		public static float* hk_viewport_get_tr_m(HKViewport* vp) => vp->tr_m;
		public static void hk_viewport_get_cm_pos(HKViewport* vp, float* p) => copy(p, vp->camera.eye, 3);
		public static void hk_viewport_get_cm_xdir(HKViewport* vp, float* p) => copy(p, vp->camera.xdir, 3);
		public static void hk_viewport_get_cm_ydir(HKViewport* vp, float* p) => copy(p, vp->camera.ydir, 3);
		public static void hk_viewport_get_cm_zdir(HKViewport* vp, float* p) => copy(p, vp->camera.zdir, 3);
		public static void hk_viewport_get_cm_m(HKViewport* vp, float* m) => copy(m, vp->camera.m, 16);
		public static float* hk_viewport_get_cm_m(HKViewport* vp) => vp->camera.m;

		// The eye and the camera axes in model coordinates: columns of the model-view's inverse
		public static void hk_viewport_get_mv_pos(HKViewport* vp, double* p) => mv_column(vp, 3, p);
		public static void hk_viewport_get_mv_xdir(HKViewport* vp, double* p) => mv_column(vp, 0, p);
		public static void hk_viewport_get_mv_ydir(HKViewport* vp, double* p) => mv_column(vp, 1, p);
		public static void hk_viewport_get_mv_zdir(HKViewport* vp, double* p) => mv_column(vp, 2, p);

		public static void hk_viewport_get_mv_m(HKViewport* vp, double* m)
		{
			update(vp);
			for(int i = 0; i < 16; i++) m[i] = vp->mv_m[i];
		}

		public static double* hk_viewport_get_mv_m(HKViewport* vp)
		{
			update(vp);
			return vp->mv_m;
		}

		// ---- text mode ----

		public static void hk_camera_projtoort(HKCamera* c)
		{
			NativeMethods.glGetDoublev(NativeMethods.GL_PROJECTION_MATRIX, c->save_proj);
			NativeMethods.glGetDoublev(NativeMethods.GL_MODELVIEW_MATRIX, c->save_mv);

			// Pixel projection, origin at the top left and y down like mouse coordinates;
			// raster z 0 lands at depth 0.5, in front of the scene
			NativeMethods.glMatrixMode(NativeMethods.GL_PROJECTION);
			NativeMethods.glLoadIdentity();
			NativeMethods.glOrtho(0.0, c->width > 0 ? c->width : 1, c->height > 0 ? c->height : 1, 0.0, -1.0, 1.0);
			NativeMethods.glMatrixMode(NativeMethods.GL_MODELVIEW);
			NativeMethods.glLoadIdentity();
		}

		public static void hk_camera_ortotoproj(HKCamera* c)
		{
			NativeMethods.glMatrixMode(NativeMethods.GL_PROJECTION);
			NativeMethods.glLoadMatrixd(c->save_proj);
			NativeMethods.glMatrixMode(NativeMethods.GL_MODELVIEW);
			NativeMethods.glLoadMatrixd(c->save_mv);
		}

		// ---- demo ----

		public static void hk_viewport_demo_rotate_ccw(HKDemoSystem* d) => demo_turn(d, d->rot_angle);
		public static void hk_viewport_demo_rotate_cw(HKDemoSystem* d) => demo_turn(d, -d->rot_angle);
		public static void hk_viewport_demo_zoom_in(HKDemoSystem* d) => d->scale *= d->zoom_factor;

		public static void hk_viewport_demo_zoom_out(HKDemoSystem* d)
		{
			if(d->zoom_factor != 0.0f) d->scale /= d->zoom_factor;
		}

		public static void hk_viewport_demo_reset(HKDemoSystem* d)
		{
			identity(d->rot_m);
			d->scale = 1.0f;
		}

		// ---- helpers ----

		// Camera matrix and model-view: V x tr_m [x T(c) R_demo S T(-c)]
		private static void update(HKViewport* vp)
		{
			HKCamera* c = &vp->camera;
			float* m = c->m;
			float* t = vp->tr_m;
			double* a = stackalloc double[16];
			double* b = stackalloc double[16];
			double* o = stackalloc double[3];
			int i, j;

			for(i = 0; i < 3; i++)
			{
				m[i*4 + 0] = c->xdir[i];
				m[i*4 + 1] = c->ydir[i];
				m[i*4 + 2] = c->zdir[i];
				m[i*4 + 3] = 0.0f;
			}
			m[12] = -(c->xdir[0]*c->eye[0] + c->xdir[1]*c->eye[1] + c->xdir[2]*c->eye[2]);
			m[13] = -(c->ydir[0]*c->eye[0] + c->ydir[1]*c->eye[1] + c->ydir[2]*c->eye[2]);
			m[14] = -(c->zdir[0]*c->eye[0] + c->zdir[1]*c->eye[1] + c->zdir[2]*c->eye[2]);
			m[15] = 1.0f;

			to_double(a, m);
			to_double(b, t);
			mul(vp->mv_m, a, b);
			if(vp->demo_mode == 0) return;

			// Demo centre: the model point that tr_m (a rigid motion) brings to the look-at point
			for(i = 0; i < 3; i++)
			{
				o[i] = 0.0;
				for(j = 0; j < 3; j++) o[i] += t[i*4 + j] * (c->look[j] - t[12 + j]);
			}
			to_double(b, vp->demo_sys.rot_m);
			about(b, o[0], o[1], o[2], vp->demo_sys.scale);
			mul(vp->mv_m, vp->mv_m, b);
		}

		// Column col of the model-view's inverse; the axes (col < 3) are normalized
		private static void mv_column(HKViewport* vp, int col, double* p)
		{
			double* inv = stackalloc double[16];
			double n;
			int i;

			update(vp);
			if(!invert(vp->mv_m, inv))
			{
				p[0] = p[1] = p[2] = 0.0;
				return;
			}
			for(i = 0; i < 3; i++) p[i] = inv[col*4 + i];
			if(col < 3)
			{
				n = Math.Sqrt(p[0]*p[0] + p[1]*p[1] + p[2]*p[2]);
				if(n > 0.0) for(i = 0; i < 3; i++) p[i] /= n;
			}
		}

		// Point of the virtual ball under window point (x, y), in camera coordinates
		private static void ball(HKCamera* c, int x, int y, float* p)
		{
			float w = c->width > 0 ? c->width : 1;
			float h = c->height > 0 ? c->height : 1;
			float r = Math.Min(w, h) * 0.5f;
			float d2;

			p[0] = (x - w*0.5f) / r;
			p[1] = (h*0.5f - y) / r;
			d2 = p[0]*p[0] + p[1]*p[1];
			// Sphere near the centre, hyperbolic sheet farther out
			p[2] = d2 <= 0.5f ? (float)Math.Sqrt(1.0f - d2) : 0.5f / (float)Math.Sqrt(d2);
			unit(p);
		}

		private static void perspective(double* p, HKCamera* c)
		{
			double w = c->width > 0 ? c->width : 1;
			double h = c->height > 0 ? c->height : 1;
			double f = 1.0 / Math.Tan(FovY * Math.PI / 360.0);

			for(int i = 0; i < 16; i++) p[i] = 0.0;
			p[0] = f * h / w;
			p[5] = f;
			p[10] = (ZFar + ZNear) / (ZNear - ZFar);
			p[11] = -1.0;
			p[14] = 2.0 * ZFar * ZNear / (ZNear - ZFar);
		}

		private static void demo_turn(HKDemoSystem* d, float deg)
		{
			double* r = stackalloc double[16];
			double* t = stackalloc double[16];

			rotation(r, deg * Math.PI / 180.0, d->rot_axis);
			to_double(t, d->rot_m);
			mul(t, r, t);
			for(int i = 0; i < 16; i++) d->rot_m[i] = (float)t[i];
		}

		private static void set_tag(HKViewport* vp, string name)
		{
			int i;
			for(i = 0; i < name.Length && i < 31; i++) vp->tag[i] = (sbyte)name[i];
			vp->tag[i] = 0;
		}

		private static float distance(HKCamera* c)
		{
			float dx = c->eye[0] - c->look[0], dy = c->eye[1] - c->look[1], dz = c->eye[2] - c->look[2];
			return (float)Math.Sqrt(dx*dx + dy*dy + dz*dz);
		}

		private static void cross(float* a, float* b) => KC3DVector.Cross((KC3DVector*)a, (KC3DVector*)b);
		private static void unit(float* a) => KC3DVector.Unit((KC3DVector*)a);

		private static void copy(float* dst, float* src, int n)
		{
			for(int i = 0; i < n; i++) dst[i] = src[i];
		}

		private static void to_double(double* dst, float* src)
		{
			for(int i = 0; i < 16; i++) dst[i] = src[i];
		}

		private static void identity(float* m)
		{
			for(int i = 0; i < 16; i++) m[i] = (i % 5 == 0) ? 1.0f : 0.0f;
		}

		// r = a x b (column-major); r may be a or b
		private static void mul(double* r, double* a, double* b)
		{
			double* t = stackalloc double[16];
			int i, j, k;

			for(j = 0; j < 4; j++)
				for(i = 0; i < 4; i++)
				{
					t[j*4 + i] = 0.0;
					for(k = 0; k < 4; k++) t[j*4 + i] += a[k*4 + i] * b[j*4 + k];
				}
			for(i = 0; i < 16; i++) r[i] = t[i];
		}

		// Turn of rad radians about axis (right-handed); no turn for a zero axis
		private static void rotation(double* r, double rad, float* axis)
		{
			float* u = stackalloc float[3];
			double x, y, z, c = Math.Cos(rad), s = Math.Sin(rad), t = 1.0 - c;

			u[0] = axis[0]; u[1] = axis[1]; u[2] = axis[2];
			unit(u);
			if(u[0]*u[0] + u[1]*u[1] + u[2]*u[2] < 0.5f)
			{
				c = 1.0; s = 0.0; t = 0.0;
			}
			x = u[0]; y = u[1]; z = u[2];
			r[0] = t*x*x + c;	r[4] = t*x*y - s*z;	r[8] = t*x*z + s*y;		r[12] = 0.0;
			r[1] = t*x*y + s*z;	r[5] = t*y*y + c;	r[9] = t*y*z - s*x;		r[13] = 0.0;
			r[2] = t*x*z - s*y;	r[6] = t*y*z + s*x;	r[10] = t*z*z + c;		r[14] = 0.0;
			r[3] = 0.0;			r[7] = 0.0;			r[11] = 0.0;			r[15] = 1.0;
		}

		// Turns the pure rotation r into T(o) x R x S(s) x T(-o)
		private static void about(double* r, double ox, double oy, double oz, double s)
		{
			for(int i = 0; i < 3; i++)
			{
				r[i] *= s;
				r[4 + i] *= s;
				r[8 + i] *= s;
				r[12 + i] = (i == 0 ? ox : i == 1 ? oy : oz) - (r[i]*ox + r[4 + i]*oy + r[8 + i]*oz);
			}
		}

		// General 4x4 inverse (Gauss-Jordan, partial pivoting); false when singular
		private static bool invert(double* m, double* inv)
		{
			double* a = stackalloc double[16];
			double f, v;
			int i, k, r, p;

			for(i = 0; i < 16; i++)
			{
				a[i] = m[i];
				inv[i] = (i % 5 == 0) ? 1.0 : 0.0;
			}
			for(i = 0; i < 4; i++)
			{
				p = i;
				for(r = i + 1; r < 4; r++) if(Math.Abs(a[i*4 + r]) > Math.Abs(a[i*4 + p])) p = r;
				if(Math.Abs(a[i*4 + p]) < 1e-300) return false;
				for(k = 0; k < 4; k++)
				{
					v = a[k*4 + p]; a[k*4 + p] = a[k*4 + i]; a[k*4 + i] = v;
					v = inv[k*4 + p]; inv[k*4 + p] = inv[k*4 + i]; inv[k*4 + i] = v;
				}
				f = 1.0 / a[i*4 + i];
				for(k = 0; k < 4; k++)
				{
					a[k*4 + i] *= f;
					inv[k*4 + i] *= f;
				}
				for(r = 0; r < 4; r++)
				{
					if(r == i) continue;
					f = a[i*4 + r];
					for(k = 0; k < 4; k++)
					{
						a[k*4 + r] -= f*a[k*4 + i];
						inv[k*4 + r] -= f*inv[k*4 + i];
					}
				}
			}
			return true;
		}
	}
}
