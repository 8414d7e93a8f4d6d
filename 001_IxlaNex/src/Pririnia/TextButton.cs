/*
 * Draws a text button each frame and fades its pressed highlight after release. The mouse handlers
 * only set flags and a fade end time. Draw reads those flags against pririnia.Time, so the fade
 * advances only as Draw is called.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Pririnia
{
	/// <summary>
	/// A button control that displays text.
	/// </summary>
	public class TextButton : Control
	{
		private bool m_checked = false;
		/// <summary>
		/// Length of the release fade, in the units of pririnia.Time.
		/// </summary>
		private float m_mouseUpFadeTime = 0.3f;

		private bool m_mouseUp = false;
		private bool m_mouseDown = false;
		/// <summary>
		/// The time the fade ends, set in MouseUp to the release time plus the fade length.
		/// </summary>
		private float m_mouseUpTime = 0;

		private string m_text = "[Button]";
		private Font m_font = new Font("Arial", 12f, FontStyle.Bold);

		public TextButton()
		{
		}

		public override void Draw(Pririnia pririnia, Graphics g)
		{
			base.Draw(pririnia, g);

			if (Visible)
			{
				// Once the fade end time has passed, both flags are cleared and the highlight
				// stops.
				if (m_mouseUp && pririnia.Time - m_mouseUpTime > 0)
				{
					m_mouseDown = false;
					m_mouseUp = false;
				}

				RectangleF r = new RectangleF(Left, Top, Width, Height);
				Brush br;

				// A checked button is drawn fully pressed, whatever its enabled or mouse state.
				if (m_checked)
				{
					g.FillRectangle(new SolidBrush(pririnia.ButtonBackColor), r.X, r.Y, r.Width, r.Height);
				}
				else
				{
					if (Enabled)
					{
						if (pririnia.InputControl != this)
							g.FillRectangle(pririnia.ButtonBackground, r.X, r.Y, r.Width, r.Height);
						else
							g.FillRectangle(pririnia.ButtonSelectedBrush, r.X, r.Y, r.Width, r.Height);

						if (m_mouseDown)
						{
							if (m_mouseUp)
							{
								// Alpha falls from 255 to 0 over the fade; for example, release at
								// 1.0 gives an end of 1.3, and at 1.15 the alpha is 255*0.15/0.3 =
								// 127.
								br = new SolidBrush(Color.FromArgb(
									(int)(255 * (m_mouseUpTime - pririnia.Time) / m_mouseUpFadeTime),
									pririnia.ButtonBackColor));
								
								g.FillRectangle(br, r.X, r.Y, r.Width, r.Height);
							}
							else
							{
								g.FillRectangle(new SolidBrush(pririnia.ButtonBackColor), r.X, r.Y, r.Width, r.Height);
							}
						}
					}
					else
						g.FillRectangle(pririnia.DisabledButtonBackground, r.X, r.Y, r.Width, r.Height);
				}

				// TEXT //

				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;

				GraphicsPath gp = new GraphicsPath(FillMode.Winding);

				// A button taller than it is wide gets its text drawn rotated.
				if (Width >= Height)
				{
					gp.AddString(
						m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size,
						r, sf);

					g.FillPath(pririnia.ButtonForeground, gp);
				}
				else
				{
					// The text is laid out at the origin with width and height swapped, then moved
					// to the bottom-left corner and turned -90 degrees, so it reads bottom to top.
					gp.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size,
						new RectangleF(0, 0, r.Height, r.Width), sf);

					// The transform is saved here and restored below, so the border and later
					// drawing are not rotated.
					Matrix m = g.Transform.Clone();

					g.TranslateTransform(r.X, r.Y + r.Height);
					g.RotateTransform(-90);

					g.FillPath(pririnia.ButtonForeground, gp);

					g.Transform = m;
				}

				// BORDER //
				Pen p = new Pen(pririnia.ButtonBackColor, 2);
				PririniaDrawing.DrawAbsoluteBorder(pririnia, g, p, r.X, r.Y, r.Width, r.Height);
			}
		}

		/// <summary>
		/// The text to display.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>
		/// The font for text display.
		/// </summary>
		public Font Font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		public override void MouseDown(Pririnia pririnia, MouseEventArgs e)
		{
			base.MouseDown(pririnia, e);

			m_mouseDown = true;
			m_mouseUp = false;
		}

		public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
		{
			base.MouseUp(pririnia, e);

			m_mouseUpTime = pririnia.Time + m_mouseUpFadeTime;
			m_mouseUp = true;
		}

		public override void MouseLeave(Pririnia pririnia)
		{
			base.MouseLeave(pririnia);

			// Leaving the button cancels a press, so no fade is drawn.
			m_mouseUp = false;
			m_mouseDown = false;
		}

		/// <summary>
		/// Whether it is checked (down). Checked are drawn like they're down or pressed.
		/// </summary>
		public bool Checked
		{
			get { return m_checked; }
			set { m_checked = value; }
		}
	}
}
