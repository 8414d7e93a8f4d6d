/*
 * Paints a bitmap into a control-sized area of a caller's Graphics, letterboxed by
 * ComputeRenderRect and scaled uniformly by the width ratio. Steps 1 to 3 must come first, because
 * Step4_SetBackColor clears the Graphics at once. Step5_Render can lay a checkerboard under the
 * picture.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class RenderPictureHelper
	{
		Bitmap m_picture;
		int m_controlWidth;
		int m_controlHeight;
		Graphics m_g;
		bool m_drawCheckboard = false;
		bool m_highQuality = false;

		public RenderPictureHelper()
		{
		}

		public void Step1_SetPicture(Bitmap picture)
		{ 
			m_picture = picture;
		}

		public void Step2_SetControl(Control control)
		{ 
			m_controlWidth = control.Width;
			m_controlHeight = control.Height;
		}

		public void Step3_SetOutput(Graphics g, bool highQuality)
		{ 
			m_g = g;
			m_highQuality = highQuality;
		}

		public void Step4_SetCheckboardBackground()
		{ 
			m_drawCheckboard = true;
		}

		public void Step4_SetBackColor(Color c)
		{
			m_g.Clear(c);
		}

		public void Step4_SetUseCurrentBackColor()
		{ 
		}

		public void Step5_Render()
		{ 
			int width = m_picture.Width;
			int height = m_picture.Height;
			RectangleF dest = Utils.ComputeRenderRect(width, height, m_controlWidth, m_controlHeight);
	
			Matrix savetrans = m_g.Transform.Clone();
			if (m_drawCheckboard)
			{ 
				int size = 10;
				Region save = m_g.Clip;
				m_g.SetClip(new System.Drawing.Region(dest), CombineMode.Intersect);
				for (float i = 0; i < dest.Width; i += size)
					for (float j = 0; j < dest.Height; j += size)
					{ 
						// Cells alternate by the parity of their grid position: (0,0) is gray,
						// (10,0) and (0,10) are white, and (10,10) is gray again; the clip trims
						// the edge cells to dest.
						if ((int)((i / 10) + (j / 10)) % 2 == 0)
						{
							m_g.FillRectangle(Brushes.Gray, i + dest.X, j + dest.Y, size, size);
						}
						else
						{
							m_g.FillRectangle(Brushes.White, i + dest.X, j + dest.Y, size, size);
						}
					}
					
				m_g.Clip = save;
			}

			if (m_highQuality)
			{ 
				// Bicubic is chosen when either side of the picture exceeds the control height;
				// otherwise bilinear is used.
				if (m_controlHeight < width || m_controlHeight < height)
				{
					m_g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				}
				else
				{
					m_g.InterpolationMode = InterpolationMode.Bilinear;
				}
			}
			else
			{
				m_g.InterpolationMode = InterpolationMode.Low;
			}

			m_g.TranslateTransform(dest.X, dest.Y);
			float scale = dest.Width / width;
			m_g.ScaleTransform(scale, scale);
			m_g.DrawImage(m_picture, 0, 0);
			// Restoring the saved transform leaves the caller's Graphics transform as it was,
			// though the interpolation mode stays changed.
			m_g.Transform = savetrans;
		}
	}
}
