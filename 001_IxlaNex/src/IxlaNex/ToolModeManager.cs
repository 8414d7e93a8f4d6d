namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.Collections;
	using Microsoft.VisualBasic;
	using System.Windows.Forms;

	/// <summary>
	/// Draws a column of round mode buttons at the left edge of the work area and picks the mode
	/// under the cursor; the three lists are matched by index.
	/// </summary>
	public class ToolModeManager
	{
		private ArrayList m_modes = new ArrayList();
		private ArrayList m_descriptions = new ArrayList();
		private ArrayList m_images = new ArrayList();
		private int m_selectedMode = 0;
		private Font m_font = new Font("Verdana", 15f, FontStyle.Bold);

		/// <summary>
		/// The three arrays should have the same length; images decide how many buttons exist, so a
		/// missing description throws when that button is hovered.
		/// </summary>
		public ToolModeManager(string[] modes, string[] descriptions, string[] images)
		{
			m_modes.AddRange(modes);
			m_descriptions.AddRange(descriptions);

			Pictures.Open();
			Bitmap image;
			foreach(string str in images)
			{
				image = Pictures.GetPicture(str);
				m_images.Add(image);
			}
			Pictures.Close();
		}

		public string SelectedMode
		{
			get
			{
				// A setter value not found in the list leaves the index at -1, and this getter
				// then throws.
				return (string)m_modes[m_selectedMode];
			}

			set
			{
				// Dirty code here: If value is not in collection, IndexOf will return -1
				m_selectedMode = m_modes.IndexOf(value);

			}
		}

		public int SelectedModeIndex
		{
			get
			{
				return m_selectedMode;
			}

			set
			{
				m_selectedMode = value;
			}
		}

		/// <summary>
		/// Uses the same layout as Draw so a click hits the button drawn under it. Returns false
		/// when the cursor is outside every button.
		/// </summary>
		public bool ChangeMode(ToolManager manager, ITool tool)
		{
			int height = (int)manager.WorkArea.Height;
			Point p = manager.Control.PointToClient(Cursor.Position);
			p.X -= (int)manager.WorkArea.X;
			p.Y -= (int)manager.WorkArea.Y;
			// Buttons are square and sized from the first image's width, so all images should
			// share it; an empty image list throws here.
			int imgSize = ((Bitmap)m_images[0]).Width;
			int nummodes = m_images.Count;
			// Centres the column vertically, e.g. height 400, size 32, 5 modes gives ty = 200 - 80
			// = 120.
			int ty = (int)(height / 2f - imgSize * nummodes / 2f);
			for(int i = 0; i < nummodes; i++)
			{
				const int tx = 5;
				int y = i * imgSize + ty;
				if(p.X >= tx && p.X < tx + imgSize && p.Y >= y && p.Y < y + imgSize)
				{
					m_selectedMode = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The mode button under point p of a panel of the given height, laid out like the overlay
		/// column; -1 when there is none.
		/// </summary>
		private int ModeAt(Point p, int height)
		{
			int imgSize = ((Bitmap)m_images[0]).Width;
			int nummodes = m_images.Count;
			int ty = (int)(height / 2f - imgSize * nummodes / 2f);
			for(int i = 0; i < nummodes; i++)
			{
				const int tx = 5;
				int y = i * imgSize + ty;
				if(p.X >= tx && p.X < tx + imgSize && p.Y >= y && p.Y < y + imgSize)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Selects the mode whose button on the panel control is under the cursor; returns false
		/// when the cursor is outside every button. The tool argument is not used.
		/// </summary>
		public bool ChangeMode(Control control, ITool tool)
		{
			int mode = ModeAt(control.PointToClient(Cursor.Position), control.Height);
			if(mode == -1)
				return false;
			m_selectedMode = mode;
			return true;
		}

		/// <summary>
		/// Draws the mode buttons on a panel of their own, in the overlay's column; the button under
		/// the cursor gets a thick ring and its description as the panel's tooltip.
		/// </summary>
		public void Draw(Graphics g, Control control, ToolTip tip)
		{
			int mouseOver = ModeAt(control.PointToClient(Cursor.Position), control.Height);
			int imgSize = ((Bitmap)m_images[0]).Width;
			int ty = (int)(control.Height / 2f - imgSize * m_images.Count / 2f);
			g.Clear(control.BackColor);
			for(int i = 0; i < m_images.Count; i++)
			{
				const int tx = 5;
				int y = i * imgSize + ty;
				using(Brush brush = new SolidBrush(i == m_selectedMode ? Color.PowderBlue : SystemColors.Control))
					g.FillEllipse(brush, tx, y, imgSize, imgSize);
				using(Pen pen = new Pen(Color.Black, i == mouseOver ? 3f : 1f))
					g.DrawEllipse(pen, tx, y, imgSize, imgSize);
				g.DrawImage((Bitmap)m_images[i], tx, y);
			}
			string text = mouseOver == -1 ? null : (string)m_descriptions[mouseOver];
			if(tip.GetToolTip(control) != (text ?? ""))
				tip.SetToolTip(control, text);
		}

		public void Draw(ToolManager manager)
		{
			// Nothing is drawn while the manager reports an operation in progress.
			if(manager.IsDoingSomething)
				return;
			ToolGraphics g = manager.ToolGraphics;
			int height = (int)manager.WorkArea.Height;
			Point p = manager.Control.PointToClient(Cursor.Position);
			p.X -= (int)manager.WorkArea.X;
			p.Y -= (int)manager.WorkArea.Y;
			int imgSize = ((Bitmap)m_images[0]).Width;
			int nummodes = m_images.Count;
			QuarinoBrush brush = new QuarinoSolidBrush(SystemColors.Control);
			Pen pen = Pens.Black;
			Pen penSelected = new Pen(Color.Black, 1f);
			Pen penMouseOver = new Pen(Color.Black, 3f);

			int ty = (int)(height / 2f - imgSize * nummodes / 2f);
			for(int i = 0; i < nummodes; i++)
			{
				const int tx = 5;
				int y = i * imgSize + ty;
				Bitmap img = (Bitmap)m_images[i];
				if(i == m_selectedMode)
				{
					g.Graphics.FillEllipse(this, new QuarinoSolidBrush(Color.PowderBlue), tx, y, imgSize, imgSize);
					g.Graphics.DrawEllipse(this, penSelected, tx, y, imgSize, imgSize);
				}
				else
				{
					g.Graphics.FillEllipse(this, brush, tx, y, imgSize, imgSize);
					g.Graphics.DrawEllipse(this, pen, tx, y, imgSize, imgSize);
				}
				if(p.X >= tx && p.X < tx + imgSize && p.Y >= y && p.Y < y + imgSize && !manager.IsDoingSomething)
				{
					// Draw txt
					string txt = (string)m_descriptions[i];
					SizeF sz = Utils.TextBounds(txt, m_font);
					g.Graphics.FillRectangle(this, new QuarinoSolidBrush(Color.Black), tx + imgSize + 10, y + imgSize/2 - m_font.Height/2, sz.Width + 30, sz.Height + 10);
					g.Graphics.DrawString(this, txt, m_font, new QuarinoSolidBrush(Color.White), tx + imgSize + 20, y + imgSize/2 - m_font.Height/2);

					g.Graphics.DrawEllipse(this, penMouseOver, tx, y, imgSize, imgSize);

				}
				// The icon is drawn last so it sits over the fill and outline.
				g.Graphics.DrawImage(this, img, tx, y);
			}
		}
	}
}
