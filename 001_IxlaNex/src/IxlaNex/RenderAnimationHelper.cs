/*
 * Collects render settings through numbered Step calls, then draws one frame of an animation or
 * clip. Step1 picks the source, Step2 the quality and effects, Step3 the output size, Step4 the
 * targets, Step5 the background, Step6 all figures or one, Step7 the frame time and Step8 the
 * camera. Step9_Render reads these fields and draws into every enabled target. The Step7 and Step8
 * calls that consult the animation need Step1_SetAnimation first, and Step8_SetCamera samples the
 * time stored by Step7.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using FlashLib;
using AntiGrain;

namespace IxlaNex
{
	public class RenderAnimationHelper
	{
		/// <summary>
		/// When both an animation and a clip are set, Step9_Render draws only the animation.
		/// </summary>
		bool m_useAnimation = false;
		StickmanDocument m_animation;

		bool m_useClip = false;
		IClip m_clip;
		float m_frameTime;

		bool m_highQuality;

		bool m_drawEffects;

		/// <summary>
		/// The three target flags are set independently and never cleared, so setting several
		/// targets makes Step9_Render draw the same frame into each of them.
		/// </summary>
		bool m_gdi = false;
		Graphics m_bg;
		Swf m_swf;
		bool m_flash = false;
		Agg m_agg;
		bool m_antigrain = false;
		int m_width;
		int m_height;
		Matrix m_cameraTransform;

		/// <summary>
		/// True by default; Step6_RenderFigure turns it off, and then only that figure is drawn, or
		/// nothing at all when the figure name is null.
		/// </summary>
		bool m_renderAll = true;

		bool m_setBackColor = false;

		Bitmap m_buffer;
		Bitmap m_mask;

		GDIGraphics m_gdiGraphics;
		SwfGraphics m_swfGraphics;
		AggGraphics m_aggGraphics;

		string m_renderFigure;

		Color m_backColor;

		public RenderAnimationHelper()
		{
		}

		/// <summary>
		/// Maps scene points to the pixels of a width x height view as Step9_Render does: through
		/// the camera into the 720x576 frame, whose part with the view's proportions fills the view.
		/// </summary>
		public static Matrix GraphicsTransform(int width, int height, Matrix camera)
		{
			RectangleF rect = Utils.ComputeRenderRect(width, height, 720, 576);
			float factor = width / rect.Width;
			// System.Drawing matrix calls prepend by default, so points pass through the camera
			// first, then the shift by the rect origin, then the uniform scale by factor.
			Matrix transform = new Matrix();
			transform.Scale(factor, factor);
			transform.Translate(-rect.X, -rect.Y);
			transform.Multiply(camera);
			return transform;
		}

		public void Step1_SetAnimation(StickmanDocument animation)
		{ 
			m_animation = animation;
			m_useAnimation = true;
		}

		public void Step1_SetClip(IClip clip)
		{ 
			m_clip = clip;
			m_useClip = true;
		}

		public void Step2_SetHighQuality(bool drawEffects)
		{
			m_highQuality = true;
			m_drawEffects = drawEffects;
		}

		public void Step2_SetLowQuality(bool drawEffects)
		{ 
			m_highQuality = false;
			m_drawEffects = drawEffects;
		}

		public void Step3_SetResolution(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		public void Step4_SetBitmaps(Bitmap buffer, Bitmap mask)
		{ 
			m_gdi = true;
			m_bg = Graphics.FromImage(buffer);
			m_buffer = buffer;
			m_mask = mask;
		}

		public void Step4_SetSwf(Swf swf)
		{
			m_flash = true;
			m_swf = swf;
		}

		public void Step4_SetAntiGrain(Agg agg)
		{
			m_antigrain = true;
			m_agg = agg;
		}

		public void Step5_SetBackColor(Color c)
		{ 
			m_setBackColor = true;
			m_backColor = c;
		}

		public void Step5_SetUseCurrentBackColor()
		{
			m_setBackColor = false;
		}

		public void Step6_RenderWithClipSettings()
		{}

		public void Step6_RenderAllFigures()
		{
			m_renderAll = true;
		}

		public void Step6_RenderFigure(string figure)
		{ 
			m_renderAll = false;
			m_renderFigure = figure;
		}

		public void Step7_SetFrame(float time)
		{
			m_frameTime = time;
			m_animation.SetFrame(time);
		}

		public void Step7_SetUseCurrentTime()
		{
			// TimeServer.Time is multiplied by 25 to give the frame value kept in m_frameTime,
			// which Step9_Render divides by 25 again for the graphics objects. Unlike
			// Step7_SetFrame, this does not move the animation to that frame.
			m_frameTime = (float)(m_animation.TimeServer.Time * 25);
		}

		public void Step7_SetUseClipTime()
		{ 
		}

		public void Step8_SetCameraTransform(Matrix camera)
		{
			m_cameraTransform = camera;
		}

		public void Step8_SetCamera(string camera)
		{ 
			// The named camera's frame manager is cast to CameraFrameManager, which throws
			// InvalidCastException for any other type. It is then sampled at m_frameTime, so a
			// Step7 call must come first.
			m_cameraTransform = 
				((CameraFrameManager)
				m_animation.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true)).CameraAt(m_frameTime).Matrix;
		}

		public void Step8_SetUseClipCamera()
		{}

		public void Step9_Render()
		{ 
			RectangleF rect = Utils.ComputeRenderRect(m_width, m_height, 720, 576);
			
			float scaleX = rect.Width / 720;
			float scaleY = rect.Height / 576;
			float factor = m_width / rect.Width;

			Matrix screenTransform = new Matrix();
			screenTransform.Scale(factor, factor);
			// Every graphics object receives this matrix. With prepended order it shifts points by
			// half the 720x576 frame, (360, 288), and then scales them by factor.
			screenTransform.Translate(720 / 2, 576 / 2);

			float transX = rect.X;
			float transY = rect.Y;

			if (m_gdi)
			{
				m_gdiGraphics = new GDIGraphics(m_bg, m_buffer, m_mask, factor, null, m_highQuality, m_frameTime / 25, m_drawEffects, screenTransform);
				m_gdiGraphics.PushTransform("GDI Rendering");
				if (m_setBackColor) m_gdiGraphics.Clear(this, m_backColor);
				m_gdiGraphics.ScaleTransform(this, factor, factor);
				m_gdiGraphics.TranslateTransform(this, -transX, -transY);
				// Whole scenes get the camera through Render. A single figure needs the camera
				// multiplied in by hand and receives the frame time truncated to an int.
				if (m_useAnimation)
				{
					if (m_renderAll) m_animation.Render(m_gdiGraphics, m_cameraTransform, m_frameTime);
					else if (m_renderFigure != null)
					{ 
						m_gdiGraphics.MultiplyTransform(this, m_cameraTransform);
						m_animation.DrawStickman(m_gdiGraphics, m_renderFigure, (int)m_frameTime);
					}
				}
				else if (m_useClip)
				{ 
					m_clip.Draw(m_gdiGraphics);
				}
				m_gdiGraphics.PopTransform("GDI Rendering");
			}
			if (m_antigrain)
			{
				m_aggGraphics = new AggGraphics(m_agg, factor, null, m_highQuality, m_frameTime / 25, m_drawEffects, screenTransform);
				m_aggGraphics.PushTransform("Agg Rendering");
				if (m_setBackColor) m_aggGraphics.Clear(this, m_backColor);
				m_aggGraphics.ScaleTransform(this, factor, factor);
				m_aggGraphics.TranslateTransform(this, -transX, -transY);
				if (m_useAnimation)
				{
					if (m_renderAll) 
						m_animation.Render(m_aggGraphics, m_cameraTransform, m_frameTime);
					else if (m_renderFigure != null)
					{
						m_aggGraphics.MultiplyTransform(this, m_cameraTransform);
						m_animation.DrawStickman(m_aggGraphics, m_renderFigure, (int)m_frameTime);
					}
				}
				else if (m_useClip)
				{ 
					m_clip.Draw(m_aggGraphics);
				}
				m_aggGraphics.PopTransform("Agg Rendering");
			}
			if (m_flash)
			{
				// The Swf transform is cloned, extended with the scale and offset, and put back
				// after drawing, so the Swf object's transform is unchanged afterwards; this
				// target gets no background clear.
				Matrix swfTrans = m_swf.Transform.Clone();
				Matrix m = new Matrix();
				m.Scale(factor, factor);
				m.Translate(-transX, -transY);
				m_swf.MultiplyTransform(m);
				m_swfGraphics = new SwfGraphics(m_swf, null, factor, m_frameTime / 25, screenTransform);
				if (m_useAnimation)
				{ 
					if (m_renderAll) 
						m_animation.Render(m_swfGraphics, m_cameraTransform, m_frameTime);
					else if (m_renderFigure != null)
					{ 
						m_swfGraphics.MultiplyTransform(this, m_cameraTransform);
						m_animation.DrawStickman(m_swfGraphics, m_renderFigure, (int)m_frameTime);
					}
				}
				else if (m_useClip)
				{ 
					m_clip.Draw(m_swfGraphics);
				}
				m_swf.Transform = swfTrans;
			}
		}

		public GDIGraphics GetGDIGraphics()
		{ 
			return m_gdiGraphics;
		}

		public SwfGraphics GetSwfGraphics()
		{ 
			return m_swfGraphics;
		}

		public AggGraphics GetAggGraphics()
		{ 
			return m_aggGraphics;
		}

		public Matrix GetCameraTransform()
		{ 
			return m_cameraTransform;
		}
	}
}
