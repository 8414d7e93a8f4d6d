/*
 * Turns mouse strokes into pixel changes on an InfinityCanvas. MouseDown copies the canvas for
 * undo, paints a dot and marks a stroke as running; MouseMove paints each segment from the last
 * position and always records the position, so Draw can put the pen circle at the mouse; MouseUp
 * ends the stroke and raises Changed with an undo action holding the canvas before and after.
 * Erase mode paints transparent pixels with SourceCopy so they replace what is there. ReplaceColor
 * uses the same undo path for a colour swap over the whole canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Paints on a drawing canvas of the animation editor with the pen size and color chosen in
	/// the drawing tool control; the erase mode clears the pixels under the eraser instead. Each
	/// stroke is one undo action.
	/// </summary>
	public class DrawingTool : ITool
	{
		public const string MODE_DRAW = "Draw";
		public const string MODE_ERASE = "Erase";

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Static, so the selected Draw or Erase mode is shared by every DrawingTool.
		/// </summary>
		private static ToolModeManager m_toolModeManager;

		private InfinityCanvas m_canvas;
		private IStickman m_app;
		/// <summary>
		/// Canvas copy taken when a stroke or colour swap starts; RaiseChanged pairs it with the
		/// canvas as it is afterwards.
		/// </summary>
		private IVariable m_oldValue;
		private Cursor m_cursor = Cursors.Cross;
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// Last mouse position in canvas coordinates: the start of the next segment and the centre
		/// of the pen circle.
		/// </summary>
		private PointF m_lastPos;

		static DrawingTool()
		{
			string[] modes = new string[] { MODE_DRAW, MODE_ERASE };
			string[] icons = new string[] { "Draw.ico", "Erase.ico" };
			m_toolModeManager = new ToolModeManager(modes, modes, icons);
		}

		public DrawingTool(InfinityCanvas canvas, IStickman app)
		{
			m_canvas = canvas;
			m_app = app;
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_canvas; }
		}

		public bool IsDoingSomething
		{
			get { return m_operation != OPERATION.NONE; }
		}

		public ToolModeManager ToolModeManager
		{
			get { return m_toolModeManager; }
		}

		public string Title
		{
			get { return "Drawing Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new DrawingToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		private bool Erasing
		{
			get { return m_toolModeManager.SelectedMode == MODE_ERASE; }
		}

		private float PenSize
		{
			get
			{
				DrawingToolControl control = m_app.StickmanToolbar.drawingToolControl;
				// Drawing and erasing keep separate sizes in the toolbar control.
				return Erasing ? control.SelectedEraserSize : control.SelectedPenSize;
			}
		}

		/// <summary>
		/// Paints the segment from a to b into every canvas tile it may touch.
		/// </summary>
		private void Paint(PointF a, PointF b)
		{
			float size = PenSize;
			// Half the pen plus one pixel of margin keeps the round caps and anti-aliased edge
			// inside the tiles fetched; with size 10, r is 6, so the segment (0,0) to (20,5)
			// fetches tiles over (-6,-6) to (26,11).
			float r = size / 2 + 1;
			Color color = Erasing ? Color.Transparent : m_app.StickmanToolbar.drawingToolControl.SelectedColor;
			InfinityCanvas.Tile[] tiles = m_canvas.ByRect(Math.Min(a.X, b.X) - r, Math.Min(a.Y, b.Y) - r,
				Math.Max(a.X, b.X) + r, Math.Max(a.Y, b.Y) + r, false, false);
			foreach (InfinityCanvas.Tile tile in tiles)
			{
				// Drawing goes into a new copy of the tile bitmap, which is then set on the tile's
				// image.
				Bitmap bmp = new Bitmap(tile.Img.Bitmap);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;
					// SourceCopy writes the transparent colour as it is; with the default
					// blending, painting transparent would leave the pixels unchanged.
					if (Erasing)
						g.CompositingMode = CompositingMode.SourceCopy;
					// Shifts canvas coordinates into the tile's own pixels, so the same a and b
					// serve every tile.
					g.TranslateTransform(-tile.Pos.X, -tile.Pos.Y);
					using (Pen pen = new Pen(color, size))
					using (Brush brush = new SolidBrush(color))
					{
						pen.StartCap = LineCap.Round;
						pen.EndCap = LineCap.Round;
						// A single point becomes a filled circle of the pen's diameter, since a
						// zero-length line may draw nothing.
						if (a == b)
							g.FillEllipse(brush, a.X - size / 2, a.Y - size / 2, size, size);
						else
							g.DrawLine(pen, a, b);
					}
				}
				tile.Img.Bitmap = bmp;
			}
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// Only the left button starts a stroke, and not while one is already running.
			if (m_canvas == null || button != MouseButtons.Left || m_operation != OPERATION.NONE)
				return;
			m_oldValue = m_canvas.Copy();
			m_lastPos = new PointF(x, y);
			m_operation = OPERATION.DRAW;
			Paint(m_lastPos, m_lastPos);
			OnRequestDrawing();
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			PointF pos = new PointF(x, y);
			// Without a stroke the move still records the position and asks for a redraw, so the
			// pen circle follows the mouse.
			if (m_operation == OPERATION.DRAW)
				Paint(m_lastPos, pos);
			m_lastPos = pos;
			OnRequestDrawing();
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_operation == OPERATION.NONE)
				return;
			m_operation = OPERATION.NONE;
			// The caption comes from the mode selected at release.
			RaiseChanged(manager.App, Erasing ? "Erase" : "Draw");
		}

		private void RaiseChanged(IBaseApp app, string caption)
		{
			UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
			// The undo step pairs the canvas copy made at the start with a copy made now.
			undo.AddSubUndo(new ChangeVariableSubUndo(app, m_oldValue, m_canvas.Copy()));
			undo.AddSubAction(new RefreshGraphicsSubAction(app));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
			OnRequestDrawing();
		}

		/// <summary>
		/// Gives every pixel of oldColor on the canvas the color newColor, as one undo action.
		/// </summary>
		public void ReplaceColor(Color oldColor, Color newColor)
		{
			if (m_canvas == null)
				return;
			m_oldValue = m_canvas.Copy();
			bool changed = false;
			// Packed ARGB values are compared, so alpha must match too: a half-transparent red is
			// not replaced when red is asked for.
			int oldArgb = oldColor.ToArgb();
			foreach (InfinityCanvas.Tile tile in m_canvas.All())
			{
				Bitmap bmp = new Bitmap(tile.Img.Bitmap);
				bool tileChanged = false;
				for (int y = 0; y < bmp.Height; y++)
				{
					for (int x = 0; x < bmp.Width; x++)
					{
						if (bmp.GetPixel(x, y).ToArgb() == oldArgb)
						{
							bmp.SetPixel(x, y, newColor);
							tileChanged = true;
						}
					}
				}
				// A new tile object leaves canvases sharing the old one untouched.
				if (tileChanged)
				{
					m_canvas.ReplaceTile(new InfinityCanvas.Tile(bmp, tile.Pos), false);
					changed = true;
				}
			}
			// No undo step is raised when no pixel matched.
			if (changed)
				RaiseChanged(m_app, "Replace Color");
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		private void OnRequestDrawing()
		{
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		/// <summary>
		/// A circle of the pen's size at the mouse.
		/// </summary>
		public void Draw(ToolManager manager)
		{
			float size = PenSize;
			// The pen size becomes a screen length by transforming a horizontal segment of that
			// length with the view matrix; at a uniform scale of 2, size 10 gives d = 20.
			PointF[] ps = new PointF[] { m_lastPos, new PointF(m_lastPos.X + size, m_lastPos.Y) };
			manager.Matrix.TransformPoints(ps);
			float d = (float)Math.Sqrt((ps[1].X - ps[0].X) * (ps[1].X - ps[0].X) + (ps[1].Y - ps[0].Y) * (ps[1].Y - ps[0].Y));
			// Red marks erase mode, black draw mode.
			manager.ToolGraphics.DrawEllipse(new Pen(Erasing ? Color.Red : Color.Black, 1), m_lastPos.X - d / 2, m_lastPos.Y - d / 2, d, d);
		}
	}
}
