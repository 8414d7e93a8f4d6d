using System;
using System.Drawing;
using System.Windows.Forms;

using IxlaNex;
using CrossLib;

namespace HelpLib
{
	/// <summary>
	/// Handles the drawing of help icons in the render window.
	/// </summary>
	public class HelpIconManager
	{
		#region Global variables
		/// <summary>
		/// Shared by every DrawIcons call and created once for the lifetime of the type. It is not
		/// disposed here.
		/// </summary>
		static Font m_font = new Font("Verdana", 12, FontStyle.Bold);
		/// <summary>
		/// Layout in drawing units. The first slot starts at X 65, and each next slot is the bitmap
		/// width plus 60 further right. For example, a 32 px bitmap puts slots at 65, 157 and 249.
		/// </summary>
		static int m_startPosX = 65, m_startPosY = 65, m_spaceBetween = 60, m_iconSpace = 10;
		#endregion

		#region Private variables
		private static Bitmap m_leftDownBitmap;
		private static Bitmap m_rightDownBitmap;
		private static Bitmap m_middleDownBitmap;
		#endregion

		#region Public functions
		/// <summary>
		/// Sets images to be used when drawing the icons.
		/// </summary>
		/// <param name="leftDownBitmap">The image to use for HelpIcon.HELP_ICON.LEFT_DOWN</param>
		/// <param name="rightDownBitmap">The image to use for HelpIcon.HELP_ICON.RIGHT_DOWN</param>
		/// <param name="middleDownBitmap">The image to use for HelpIcon.HELP_ICON.MIDDLE_DOWN</param>
		public static void SetIcons(Bitmap leftDownBitmap, Bitmap rightDownBitmap, Bitmap middleDownBitmap)
		{
			// Must run before IsMouseOver or DrawIcons. Both read m_leftDownBitmap.Width to size
			// every slot, so all three images are laid out as if they had the left image's width.
			m_leftDownBitmap = leftDownBitmap;
			m_rightDownBitmap = rightDownBitmap;
			m_middleDownBitmap = middleDownBitmap;
		}

		/// <summary>
		/// Returns true if the mouse is over one of the icons being displayed.
		/// </summary>
		/// <param name="p">Position of the mouse.</param>
		/// <param name="helpIcons">The icons being displayed.</param>
		/// <returns>True if mouse is over icons.</returns>
		public static bool IsMouseOver(Point p, HelpIcon[] helpIcons)
		{
			// A null array means nothing is shown, so there is nothing to hover.
			if (helpIcons == null)
				return false;

			// The hit box spans the whole row plus a 40 unit margin, from (10, 10) to (endX,
			// endY). For example, with a 32 px bitmap and 3 icons, endX = (32 + 60) * 3 + 65 + 40
			// = 381 and endY = 32 + 10 + 65 + 40 = 147. An empty array still gives a box up to X
			// 105.
			int endX = (m_leftDownBitmap.Width + m_spaceBetween) * helpIcons.Length + m_startPosX + 40;
			int endY = m_leftDownBitmap.Width + m_iconSpace + m_startPosY + 40;

			if (p.X >= 10 && p.Y >= 10 && p.X <= endX && p.Y <= endY)
				return true;

			return false;
		}

		/// <summary>
		/// Draws the icons and text.
		/// </summary>
		/// <param name="g">The graphics context to use for drawing.</param>
		/// <param name="helpIcons">What to draw.</param>
		/// <param name="manager">The tool manager for graphics context sharing.</param>
		public static void DrawIcons(IGraphics g, HelpIcon[] helpIcons, ToolManager manager)
		{
			// Save original tansformation
			System.Drawing.Drawing2D.Matrix originalTransform = g.GetTransform(null).Clone();

			// Reset transformation
			g.SetTransform(null, new System.Drawing.Drawing2D.Matrix());

			// The transform is restored before the early return so the caller's transform stays
			// unchanged.
			if (helpIcons == null)
			{
				// Restore original transformation
				g.SetTransform(null, originalTransform);
				return;
			}

			// Get mouse position
			Point p = manager.Control.PointToClient(Cursor.Position);
			// The screen cursor is mapped to control client coordinates and then to drawing
			// coordinates, and truncated to whole units before the hit test.
			PointF pf = manager.PointToDrawingFromControl(new PointF(p.X, p.Y));
			p = new Point((int)pf.X, (int)pf.Y);
			
			// Check if mouse is over
			bool mouseOver = IsMouseOver(p, helpIcons) || manager.IsDoingSomething;

			// While hovered or while a tool is busy, only a translucent ring (alpha 100) is drawn,
			// so the canvas under the icons stays visible. Bitmaps and text are skipped.
			if (mouseOver)
			{
				for (int i = 0; i < helpIcons.Length; i++)
				{
					// Exclude the inner from outer circle
					float posX = m_startPosX + i * (m_leftDownBitmap.Width + m_spaceBetween);
					float posY = m_startPosY;
					float size = m_leftDownBitmap.Width + m_iconSpace;
					// Create outer and inner circle
					CrossShape c1 = CrossShape.FromEllipse(new RectangleF(posX - 20, posY - 10, size + 40, size + 40));
					CrossShape c2 = CrossShape.FromEllipse(new RectangleF(posX - 2, posY, size + 20, size + 20));
					
					// Removing the inner ellipse from the outer one leaves only the ring. Each
					// resulting polygon is filled on its own.
					c1 = CrossShape.Exclude(c1, c2);

					PointF[][] polygons = c1.GetPolygons();
					foreach(PointF[] p2 in polygons)
					{
						g.FillPolygon(null, new QuarinoSolidBrush(Color.FromArgb(100, SystemColors.Control)), p2);
					}
				}
			}
			else
			{
				// The disc is opaque: the outer ellipse uses the control colour, and the
				// WhiteSmoke inner ellipse is painted over it, giving the same geometry as the
				// hover ring.
				QuarinoBrush brush = new QuarinoSolidBrush(SystemColors.Control);
				for (int i = 0; i < helpIcons.Length; i++)
				{
					float posX = m_startPosX + i * (m_leftDownBitmap.Width + m_spaceBetween);
					float posY = m_startPosY;
					float size = m_leftDownBitmap.Width + m_iconSpace;
					g.FillEllipse(null, brush, posX - 20, posY - 10, size + 40, size + 40);
					g.FillEllipse(null, new QuarinoSolidBrush(Color.WhiteSmoke), posX - 2, posY, size + 20, size + 20);
				}
			}

			// Only draw text and icons when mouse is not over
			if (!mouseOver)
			{
				for (int i = 0; i < helpIcons.Length; i++)
				{
					HelpIcon icon = helpIcons[i];

					// Half the icon space is added so the bitmap sits left of posX (width + 4
					// further left), and the text starts just right of it.
					float posX = m_startPosX + i * (m_leftDownBitmap.Width + m_spaceBetween) + m_iconSpace/2;
					float posY = m_startPosY + m_iconSpace;

					// With NONE, the text is drawn 10 units left of posX, since no bitmap takes
					// space.
					if (icon.Icon != HelpIcon.HELP_ICON.NONE)
					{
						Bitmap b = null;

						// Convert help icon to bitmap; a combined value shows its first flag in the
						// order left, right, middle, as each slot holds one bitmap.
						if ((icon.Icon & HelpIcon.HELP_ICON.LEFT_DOWN) != 0) b = m_leftDownBitmap;
						else if ((icon.Icon & HelpIcon.HELP_ICON.RIGHT_DOWN) != 0) b = m_rightDownBitmap;
						else if ((icon.Icon & HelpIcon.HELP_ICON.MIDDLE_DOWN) != 0) b = m_middleDownBitmap;

						// Draw bitmap
						g.DrawImage(null, b, posX - m_leftDownBitmap.Width - 4, posY);

						// Draw text
						if (icon.Text != null)
							g.DrawString(null, icon.Text, m_font, new QuarinoSolidBrush(Color.Black), posX - 2, posY);
					}
					else
					{
						// Draw only text
						g.DrawString(null, icon.Text, m_font, new QuarinoSolidBrush(Color.Black), posX - 10, posY);
					}
				}
			}

			// Restore original transformation
			g.SetTransform(null, originalTransform);
		}
		#endregion
	}
}
