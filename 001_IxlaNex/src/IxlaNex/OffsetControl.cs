/*
 * Timeline slider that draws a horizontal track with a red knob, whose position along the track
 * stands for the selected frame's place in the animation's range. A press or drag turns the mouse
 * X into a fraction of the track, then into a frame that is selected through StickmanHelper, and
 * the control repaints. On release, an undo action is recorded that goes from the frame selected
 * at press time to the current frame. Painting goes into a reused back-buffer bitmap that is then
 * copied to the screen. App must be set before any paint or mouse event, since the length and
 * position getters read it without a null check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public partial class OffsetControl : System.Windows.Forms.UserControl {

        /// <summary>
        /// Holds an offset before and after a change as read-only values fixed at construction.
        /// </summary>
        public class AfterOffsetChangedEventArgs : EventArgs {

			private int m_oldOffset;
			private int m_newOffset;

			public int OldOffset {
				get {
					return m_oldOffset;
				}
			}
			
			public int NewOffset {
				get {
					return m_newOffset;
				}
			}
			
			public AfterOffsetChangedEventArgs(int oldOffset, int newOffset) {
				m_oldOffset = oldOffset;
				m_newOffset = newOffset;
			}

		}

		private System.Drawing.PointF m_mouseDownPos;
		private System.Drawing.PointF m_mouseMovePos;
		private System.Drawing.Bitmap m_backBuffer;


		private IStickman m_app;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Margin in pixels left free at each end of the track.
		/// </summary>
		private int m_spaceX = 8;
		private int m_radiusSphere = 7;
		/// <summary>
		/// Length used for the range when there is no document or the animation has no ending.
		/// </summary>
		private int m_frameLength = 5000;
		/// <summary>
		/// Knob X at mouse down; during a drag the mouse's horizontal travel is added to it.
		/// </summary>
		private float m_oldOffsetX = 0;
		private bool m_dragging = false;
		private float m_dragStartX = 0;
		/// <summary>
		/// Set while a paint is in progress so a nested paint call returns at once.
		/// </summary>
		private bool m_drawing = false;
		/// <summary>
		/// Frame selected at mouse down, passed on release as the previous frame for undo.
		/// </summary>
		private int m_oldFrame = 0;

		public OffsetControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "OffsetControl";
            this.Size = new System.Drawing.Size(368, 32);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OffsetControl_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OffsetControl_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OffsetControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OffsetControl_MouseDown);

		}
		#endregion

		public IStickman App {
			get {
				return m_app;
			}
			set {
				m_app = value;
			}
		}

		private int DocumentLength {
			get {
				// Range length in frames: End minus Start when the animation has an ending,
				// otherwise the fixed fallback length.
				return ((m_app.StickmanDocument == null) || (!m_app.StickmanDocument.AnimationInfo.HasEnding)) ? m_frameLength : m_app.StickmanDocument.AnimationInfo.End - m_app.StickmanDocument.AnimationInfo.Start;
			}
		}
		
		private float Factor {
			get {
				int documlent_length = this.DocumentLength;
				if ((m_app.StickmanDocument == null) || (documlent_length == 0))
					return 0.0F;

				// Selected frame as a fraction of the range, clamped to 0..1; e.g. Start 10, End
				// 110 and frame 60 give 50 / 100 = 0.5.
				int diff = m_app.SelectedFrame - m_app.StickmanDocument.AnimationInfo.Start;
				float factor = (float)diff / (float)documlent_length;
				factor = (factor > 1) ? 1 : (factor < 0) ? 0 : factor;
				return factor;
			}
			set {
				float length = this.DocumentLength;
				// Inverse mapping, rounded: 0.5 * 100 + Start 10 selects frame 60. No undo action
				// is passed, so moves during a drag are not recorded one by one.
				int new_offset = (int)Math.Round(value * length) + ((m_app.StickmanDocument == null) ? 0 : m_app.StickmanDocument.AnimationInfo.Start);
				StickmanHelper sh = new StickmanHelper(m_app, null);
				sh.SelectFrame(new_offset);
				sh.Refresh();
			}
		}
		
		private int LineWidth {
			get {
				// Usable track width, e.g. 368 - 2 * 8 = 352 for the designer size.
				return base.Width - (m_spaceX * 2);
			}
		}
		
		private Graphics OffsetGraphics {
			get {
				// back buffer
                if (m_backBuffer == null || m_backBuffer.Width != base.Width || m_backBuffer.Height != base.Height)
                {
                    // The bitmap is rebuilt only when the control's size changes; otherwise it is
                    // reused and cleared on each access.
                    m_backBuffer = new System.Drawing.Bitmap(base.Width, base.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                }
                    
                Graphics g = Graphics.FromImage(m_backBuffer);
                g.Clear(this.BackColor);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                return g;
			}
		}

		private float CenterY {
			get {
				return base.Height / 2F;
			}
		}
		
		private float EndLineX {
			get {
				return  base.Width - m_spaceX;
			}
		}
		
		private Pen OffsetPen {
			get {
				return new Pen(Brushes.Black, 3);
			}
		}

		private float OffsetX {
			get {
				// Obtenemos el ancho de la linea de tiempo
				float factor = this.Factor;
				// Pixel X of the knob centre; factor 0.5 at width 368 gives 0.5 * 352 + 8 = 184.
				return factor * this.LineWidth + m_spaceX;
			}
			set {
				// Calculamos el nuevo factor
				float factor = (value - m_spaceX) / (this.LineWidth - m_radiusSphere);
				// The fraction is clamped so a drag past either end pins the knob to that end.
				factor = (factor > 1) ? 1 : (factor < 0) ? 0 : factor;

				// y asignamos
				Factor = factor;
					
				// movemos cursor
				Point client_origin = this.PointToScreen(new Point(0,0));
				// Keeps the cursor's X but snaps it vertically onto the track's centre line.
				Cursor.Position = new Point(Cursor.Position.X, client_origin.Y + (int)this.CenterY);

				// redibujamos
				this.Refresh();
			}
		}

		private float SphereDiameter {
			get {
				return (float) m_radiusSphere * 2;
			}
		}

		private RectangleF SphereRectangle {
			get {
				return new RectangleF(OffsetX - m_radiusSphere, CenterY - m_radiusSphere, SphereDiameter, SphereDiameter);
			}
		}

		private PointF DragPointOffset {
			get {
				return new PointF(this.OffsetX, this.CenterY);
			}
		}

		private float DragPointOffsetDistanceMouseDown {
			get {
				PointF pf_offset = this.DragPointOffset;
				PointF pf_down = m_mouseDownPos;
				// Straight-line distance from the press point to the knob centre, used to tell a
				// press on the knob from a press on the track.
				return (float) Math.Sqrt((pf_down.X - pf_offset.X) * (pf_down.X - pf_offset.X) + (pf_down.Y - pf_offset.Y) * (pf_down.Y - pf_offset.Y));
			}
		}

		private float DragPointOffsetDistanceMouseMove {
			get {
				PointF pf_offset = this.DragPointOffset;
				PointF pf_down = m_mouseMovePos;
				return (float) Math.Sqrt((pf_down.X - pf_offset.X) * (pf_down.X - pf_offset.X) + (pf_down.Y - pf_offset.Y) * (pf_down.Y - pf_offset.Y));
			}
		}

		private PointF DragPointStartTime {
			get {
				return new PointF(m_dragStartX, CenterY);
			}
		}

		public override void Refresh() {
			// Paints at once through InvokePaint on a graphics object from CreateGraphics, instead
			// of queueing an invalidation.
			Graphics f = this.CreateGraphics();
			PaintEventArgs pe = new PaintEventArgs(f, new Rectangle(0, 0, Width, Height));
			this.InvokePaint(this, pe);
			f.Flush();
		}

		private void OffsetControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Skips re-entrant paints and zero-sized controls, for which the bitmap could not be
			// created.
			if (m_drawing)
				return;

			else if (this.Width == 0 || this.Height == 0)
				return;
			
			m_drawing = true;
				
			Graphics g = this.OffsetGraphics;

			// variables de medicion
			int w = base.Width;
			int h = base.Height;
			int l = this.LineWidth;

			// centro de la linea
			float y = this.CenterY;

			// dibujamos linea
			g.DrawLine(Pens.Black, m_spaceX, y, this.EndLineX, y);

			// dibujamos linea de progreso en negro
			Pen p = this.OffsetPen;
			float x_offset = this.OffsetX;
			g.DrawLine(p, m_spaceX, y, x_offset, y);
				
			// dibujamos esfera
			Brush brSphere = new SolidBrush(Color.FromArgb(230, 0, 0));
			RectangleF radiusSphere = SphereRectangle;
			// The knob is filled after the progress line so it covers the line's end.
			g.FillEllipse(brSphere, radiusSphere);
			g.DrawEllipse(Pens.Black, radiusSphere);
			
			// dibujamos punto central
			g.DrawLine(Pens.White, x_offset - 4, y, x_offset + 4, y);
			g.DrawLine(Pens.White, x_offset, y - 4, x_offset, y + 4);

            // The finished frame is copied in one call to the target graphics.
            e.Graphics.DrawImage(m_backBuffer, 0,0);

			m_drawing = false;
		}

		/// <summary>
		/// A press on the knob starts dragging it; a press elsewhere on the track moves the knob
		/// there first. The frame selected before is kept for the undo step made on release.
		/// </summary>
		private void OffsetControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_mouseDownPos = new PointF(e.X, e.Y);
			m_oldFrame = m_app.SelectedFrame;
			// A press farther than the knob radius from its centre first jumps the knob, and so
			// the selected frame, to the press X.
			if (this.DragPointOffsetDistanceMouseDown > m_radiusSphere)
				this.OffsetX = e.X;
			// Read after any jump so that later moves are measured from where the knob now is.
			m_oldOffsetX = this.OffsetX;
			m_dragStartX = m_oldOffsetX;
			m_dragging = true;
		}

		/// <summary>
		/// While dragging, the knob follows the mouse across the track.
		/// </summary>
		private void OffsetControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_mouseMovePos = new PointF(e.X, e.Y);
			if (m_dragging)
				this.OffsetX = m_oldOffsetX + (e.X - m_mouseDownPos.X);
		}

		private void OffsetControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_dragging = false;

			int documlent_length = this.DocumentLength;

			int new_time = m_app.SelectedFrame;

			// An undo entry is added on every release, including when the frame did not change.
			UndoSubUndoListAction undo = new UndoSubUndoListAction("Change Selected Frame");
			StickmanHelper sh = new StickmanHelper(m_app, undo);
			
			sh.SelectFrame(new_time, m_oldFrame);
			sh.Refresh();
			
			m_app.UndoManager.AddUndo(undo);
		}
	}
}
