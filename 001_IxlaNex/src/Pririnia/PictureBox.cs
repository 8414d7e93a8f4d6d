/*
 * Shows a bitmap inside the control and lets the user pan and zoom it. An image pixel reaches the
 * screen through one chain: scale by the fit factor from ComputeRenderRect, move to the fitted
 * rectangle inside the control, scale by Scale, then move by Offset. DrawPicture, CurrentScale,
 * ComputeInsideOffset, PointToScreen and PointToPicture each rebuild all or part of that chain, so
 * a change to one must be made in all of them. ProcessClick rewrites Scale and Offset for the zoom
 * tools and raises ViewChanged, and MouseUp raises it when a move drag ends. ToolMode also decides
 * whether the control takes input and which icon follows the cursor.
 */
using System;

namespace Pririnia {

	public class PictureBox : Control {
		/// <summary>
		/// Carries the Graphics that DrawPicture hands to AdditionalDrawing handlers.
		/// </summary>
		public class AdditionalDrawingEventArgs {
			private System.Drawing.Graphics m_graphics;
			public System.Drawing.Graphics Graphics {
				get {
					return m_graphics;
				}
			}
			public AdditionalDrawingEventArgs(System.Drawing.Graphics graphics) {
				m_graphics = graphics;
			}
		}
		public delegate void AdditionalDrawingEventHandler(object sender, AdditionalDrawingEventArgs e);
		public event AdditionalDrawingEventHandler AdditionalDrawing;
		public event EventHandler ViewChanged;
		private bool            m_mouseDown = false;
		private System.Drawing.PointF           m_mouseDownPos;
    private System.Drawing.PointF           m_mouseDownOffset;
    private bool            m_changeMouseIcon = false;
	/// <summary>
	/// NONE makes ConquerInput decline the mouse. MOVE, ZOOM_IN and ZOOM_OUT each select the cursor
	/// icon that Draw paints.
	/// </summary>
	public enum TOOL_MODE {MOVE, ZOOM_IN, ZOOM_OUT, NONE};
    private TOOL_MODE       m_toolMode = TOOL_MODE.MOVE;

		private System.Drawing.PointF            m_offset;
		private float           m_scale = 1;
		private float           m_circulateRadius = 0;
		private bool            m_circulate = false;
		private bool            m_showBorder = false;
		private System.Drawing.Bitmap           m_image = null;

		public override void Draw(Pririnia pririnia, System.Drawing.Graphics g) {
			base.Draw(pririnia, g);

			// With Circulate set, the picture moves around a circle of m_circulateRadius driven by
			// pririnia.Time. The translation is undone afterwards so the cursor icon is not shifted.
			if(m_circulate) {
				System.Drawing.PointF dir = new System.Drawing.PointF((float)System.Math.Cos(pririnia.Time), (float)System.Math.Sin(pririnia.Time));
				dir = Vecmath.Multiply(dir, (float)m_circulateRadius);
				g.TranslateTransform(dir.X, dir.Y);
				DrawPicture(pririnia, g);
				g.TranslateTransform(-dir.X, -dir.Y);
			} else {
				DrawPicture(pririnia, g);
			}

      if(m_changeMouseIcon) {
        System.Drawing.Point pct = pririnia.PointToClient(System.Windows.Forms.Cursor.Position);
        // The 40 by 40 rectangle centred on the origin, offset by the cursor position, centres
        // each icon on the pointer in client coordinates.
        if(m_toolMode == TOOL_MODE.MOVE) PririniaDrawing.DrawMoveIcon(g, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(-20f, -20f, 40f, 40f), new System.Drawing.PointF(pct.X, pct.Y));
        if(m_toolMode == TOOL_MODE.ZOOM_IN) PririniaDrawing.DrawZoomInIcon(g, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(-20f, -20f, 40f, 40f), new System.Drawing.PointF(pct.X, pct.Y));
        if(m_toolMode == TOOL_MODE.ZOOM_OUT) PririniaDrawing.DrawZoomOutIcon(g, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(-20f, -20f, 40f, 40f), new System.Drawing.PointF(pct.X, pct.Y));
      }
		}

		private void DrawPicture(Pririnia pririnia, System.Drawing.Graphics g) {
			if(m_image != null) {
				System.Drawing.RectangleF rrect = IxlaNex.Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)Width, (int)Height);

				System.Drawing.Bitmap backbuffer = pririnia.BackBuffer;

        // The entry transform is saved so that the border, and later the cursor icon in Draw, use
        // it unchanged. GDI+ prepends each call, so a pixel is scaled by scaler first and moved by
        // m_offset last. For example, scaler 0.5, Left+rrect.X 5, m_scale 2 and m_offset.X 10 map
        // image x 100 to (100*0.5+5)*2+10 = 120.
        System.Drawing.Drawing2D.Matrix oldTransform = g.Transform.Clone();
        g.TranslateTransform(m_offset.X, m_offset.Y);
				g.ScaleTransform(m_scale, m_scale);
				g.TranslateTransform(Left+rrect.X, Top+rrect.Y);
				float scaler = rrect.Width/m_image.Width;
				g.ScaleTransform(scaler, scaler);
        ImageLib.ImageDrawing.DrawImageFast(m_image, backbuffer, g.Transform);

				// Handlers run before the restore, so they draw in image pixel coordinates.
				if(AdditionalDrawing != null) AdditionalDrawing(this, new AdditionalDrawingEventArgs(g));

        g.Transform = oldTransform;
			}

			if(m_showBorder) {
				System.Drawing.Pen controlBorderPen = pririnia.ControlBorderPen;
				PririniaDrawing.DrawAbsoluteBorder(pririnia, g, controlBorderPen, Left, Top, Width, Height);
			}
		}
		public override bool ConquerInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			// Every mode other than NONE defers to the base class.
			if(m_toolMode == TOOL_MODE.NONE) return false;
			return base.ConquerInput(pririnia, e);
		}
		public override bool ReleaseInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			bool release = base.ReleaseInput(pririnia, e);
			// A true result from the base becomes false while a MOVE drag is active. This keeps
			// input with this control until MouseUp clears m_mouseDown.
			if(release && m_toolMode == TOOL_MODE.MOVE && m_mouseDown) {
				return false;
			}
			return release;
		}

		public System.Drawing.Bitmap Image {
			get {
				return m_image;
			}
			set {
				m_image = value;
			}
		}
		public bool ShowBorder {
			get {
				return m_showBorder;
			}
			set {
				m_showBorder = value;
			}
		}
		public bool Circulate {
			get {
				return m_circulate;
			}
			set {
				m_circulate = value;
			}
		}

		public System.Drawing.PointF Offset {
			get {
				return m_offset;
			}
			set {
				m_offset = value;
			}
		}
		public float Scale {
			get {
				return m_scale;
			}
			set {
				m_scale = value;
			}
		}
		public TOOL_MODE ToolMode {
			get {
				return m_toolMode;
			}
			set {
				m_toolMode = value;
			}
		}
		public override void MouseLeave(Pririnia pririnia) {
			base.MouseLeave(pririnia);
			m_changeMouseIcon = false;
      pririnia.Control.Cursor = System.Windows.Forms.Cursors.Default;
		}
		public override void ProcessClick(System.Windows.Forms.MouseEventArgs e) {
			base.ProcessClick(e);
			// The offset shift keeps the clicked point fixed on screen. With offset (0,0) and a
			// click at (100,40), center is (100,40), Scale grows by 1.25 and Offset becomes
			// (-25,-10). An image point that was at x 100 lands at -25+1.25*100 = 100.
			if(m_toolMode == TOOL_MODE.ZOOM_IN) {
				float zoomScale = 1.25f;
				System.Drawing.PointF center = new System.Drawing.PointF(e.X-m_offset.X, e.Y-m_offset.Y);
				float alpha = Vecmath.Angle(center);
				float length = Vecmath.Length(center);
				System.Drawing.PointF norm = new System.Drawing.PointF((float)System.Math.Cos(alpha), (float)System.Math.Sin(alpha));
				m_scale *= zoomScale;
				m_offset = Vecmath.Subtract(m_offset, Vecmath.Subtract(Vecmath.Multiply(center, zoomScale), center));
				if(ViewChanged != null) ViewChanged(this, new System.EventArgs());
			} else if(m_toolMode == TOOL_MODE.ZOOM_OUT) {
				// The same anchoring uses factor 0.8, so Offset moves by +0.2 times center. A
				// click at (100,40) from offset (0,0) gives (20,8).
				float zoomScale = 0.8f;
				System.Drawing.PointF center = new System.Drawing.PointF(e.X-m_offset.X, e.Y-m_offset.Y);
				float alpha = Vecmath.Angle(center);
				float length = Vecmath.Length(center);
				System.Drawing.PointF norm = new System.Drawing.PointF((float)System.Math.Cos(alpha), (float)System.Math.Sin(alpha));
				m_scale *= zoomScale;
				m_offset = Vecmath.Subtract(m_offset, Vecmath.Subtract(Vecmath.Multiply(center, zoomScale), center));
				if(ViewChanged != null) ViewChanged(this, new System.EventArgs());
			}
		}
		public override void MouseUp(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			base.MouseUp(pririnia, e);
			// ViewChanged fires only if a MOVE drag was in progress, and m_mouseDown is cleared
			// after any release.
			if(m_toolMode == TOOL_MODE.MOVE && m_mouseDown) {
				if(ViewChanged != null) ViewChanged(this, new System.EventArgs());
			}
			m_mouseDown = false;
		}
		/// <summary>
		/// Returns the Offset that puts picturePosition at the control's centre. controlPos is
		/// where that pixel lands with zero offset, and Left+Width/2 minus it is the needed shift.
		/// Like the three methods below, it reads m_image's size, so Image must be set first.
		/// </summary>
		public System.Drawing.PointF ComputeInsideOffset(System.Drawing.PointF picturePosition) {
			System.Drawing.RectangleF rrect = IxlaNex.Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)Width, (int)Height);
			float scaler = rrect.Width/m_image.Width;
			System.Drawing.PointF controlPos = new System.Drawing.PointF(
			  (picturePosition.X*scaler+rrect.X+Left)*m_scale , 
			  (picturePosition.Y*scaler+rrect.Y+Top)*m_scale);

      System.Drawing.PointF controlOffsetPos = new System.Drawing.PointF(controlPos.X-Width/2, controlPos.Y-Height/2);
			return new System.Drawing.PointF(-controlOffsetPos.X+Left, -controlOffsetPos.Y+Top);
    }
    /// <summary>
    /// Gives screen pixels per image pixel: the fit factor times Scale, for example 0.5*2 = 1.
    /// </summary>
    public float CurrentScale() {
      System.Drawing.RectangleF rrect = IxlaNex.Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)Width, (int)Height);
      float scaler = rrect.Width/m_image.Width;
      return m_scale*scaler;
    }
    /// <summary>
    /// Uses the same chain as DrawPicture. The Circulate translation applied in Draw is not
    /// included.
    /// </summary>
    public System.Drawing.PointF PointToScreen(System.Drawing.PointF p) {
      System.Drawing.RectangleF rrect = IxlaNex.Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)Width, (int)Height);
      float scaler = rrect.Width/m_image.Width;
      System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
      m.Translate(m_offset.X, m_offset.Y);
      m.Scale(m_scale, m_scale);
      m.Translate(Left+rrect.X, Top+rrect.Y);
      m.Scale(scaler, scaler);
      System.Drawing.PointF[] pts = new System.Drawing.PointF[1];
      pts[0] = p;
      m.TransformPoints(pts);
      return pts[0];
    }
    /// <summary>
    /// Applies the same matrix inverted, mapping a screen point back to image pixels.
    /// </summary>
    public System.Drawing.PointF PointToPicture(System.Drawing.PointF p) {
      System.Drawing.RectangleF rrect = IxlaNex.Utils.ComputeRenderRect(m_image.Width, m_image.Height, (int)Width, (int)Height);
      float scaler = rrect.Width/m_image.Width;
      System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
      m.Translate(m_offset.X, m_offset.Y);
      m.Scale(m_scale, m_scale);
      m.Translate(Left+rrect.X, Top+rrect.Y);
      m.Scale(scaler, scaler);
      m.Invert();
      System.Drawing.PointF[] pts = new System.Drawing.PointF[1];
      pts[0] = p;
      m.TransformPoints(pts);
      return pts[0];
    }
	}
}
