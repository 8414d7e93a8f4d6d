/*
 * Adapts a System.Drawing Graphics to IGraphics by forwarding shape, text and transform calls to
 * it, and skips every drawing call while the tag filter reports the current content hidden.
 * BeginRegion and EndRegion nest clip regions by pushing and popping the previous clip, and each
 * marks the cached mask as stale. The sender overload of DrawImage does not go through the
 * Graphics object: it composites pixels straight into the back buffer through ImageLib using the
 * current transform. When any clip is open, that overload builds a mask bitmap from the clip with
 * GetMask. Calls to BeginRegion/EndRegion and PushTransform/PopTransform are expected to be
 * paired.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageLib;
using CrossLib;

namespace IxlaNex {
	public class GDIGraphics : IGraphics {
		private Graphics m_g;
		/// <summary>
		/// Scales pen widths in CorrectRelativePen; the default of 1 leaves widths unchanged.
		/// </summary>
		private float m_penFactor = 1.0f;
		private float m_time = 0;
		/// <summary>
		/// Target for ImageLib pixel drawing, and the source of the screen size and of the size of
		/// any newly allocated mask.
		/// </summary>
		private Bitmap m_backBuffer;
		private object m_doc;
		/// <summary>
		/// Screen width and height stay 0 when the constructor gets no back buffer.
		/// </summary>
		private int m_screenWidth;
		private int m_screenHeight;
		private bool m_drawEffects = false;
		private bool m_highQuality;
		private Matrix m_screenTransform;
		// Render target
		private Bitmap m_maskBuffer = null;

		/// <summary>
		/// Holds the transforms saved by PushTransform, passed in together with the sender.
		/// </summary>
		private MatrixStack m_matrixStack = new MatrixStack();
		private TagFilter m_tagFilter = new TagFilter();
		/// <summary>
		/// Cached result of the tag filter, refreshed after every tag or filter change, so drawing
		/// calls only need to test this flag.
		/// </summary>
		private bool m_isVisible = true;
		/// <summary>
		/// Starts true so the first GetMask call draws a supplied mask buffer instead of using its
		/// old contents.
		/// </summary>
		private bool m_maskChanged = true;
		/// <summary>
		/// Saved clip regions, one per open BeginRegion; an empty stack means image drawing needs
		/// no mask.
		/// </summary>
		private Stack m_regionStack = new Stack();
		/// <summary>
		/// Serialises the ImageLib writes into the back buffer inside DrawImage.
		/// </summary>
		private object m_dummyLock = new object();		

		public GDIGraphics(Graphics g, Bitmap backBuffer, Bitmap maskBuffer, float penFactor, object doc, bool highQuality, float time, bool drawEffects, Matrix screenTransform)
		{
			this.m_screenTransform = screenTransform;
			this.m_drawEffects = drawEffects;
			this.Time = time;
			this.PenFactor = penFactor;
			this.m_g = g;

			// Both branches set PixelOffsetMode to HighSpeed; only the interpolation, smoothing
			// and compositing modes depend on the flag.
			if (highQuality)
			{
				m_g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				m_g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				m_g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				m_g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
			}
			else
			{
				m_g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				m_g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
				m_g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
				m_g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
			}

			m_highQuality = highQuality;

			this.m_backBuffer = backBuffer;	

			this.m_maskBuffer = maskBuffer;

			if (backBuffer != null)
			{
				this.m_screenWidth = backBuffer.Width;
				this.m_screenHeight = backBuffer.Height;
			}

			this.m_doc = doc;
		}

		public bool HighQuality
		{
			get
			{
				return m_highQuality;
			}
			// Unlike the constructor, this setter leaves InterpolationMode as it is, so changing
			// quality later does not change how GDI+ resamples images.
			set
			{
				m_highQuality = value;

				if (m_highQuality)
				{
					m_g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					m_g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
					m_g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
				}
				else
				{
					m_g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
					m_g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
					m_g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
				}
			}
		}

		public Graphics Graphics
		{
			get
			{
				return m_g;
			}
		}

		public float Time
		{
			get
			{
				return m_time;
			}
			set
			{
				m_time = value;
			}
		}

		public float PenFactor
		{
			get
			{
				return m_penFactor;
			}
			set
			{
				m_penFactor = value;
			}
		}

		public object Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;

			}
		}

		public void SetTransform(object sender, Matrix matrix)
		{			
			m_g.Transform = matrix;
		}

		public Matrix GetTransform(object sender)
		{
			return m_g.Transform;
		}

		public int GetScreenWidth(object sender)
		{
			return m_screenWidth;
		}

		public int GetScreenHeight(object sender)
		{
			return m_screenHeight;
		}

		public void Clear(object sender, Color c) {
			m_g.Clear(c);
		}

		/// <summary>
		/// Goes through the Graphics object, so the current clip and transform apply; the source
		/// rectangle is read in pixels.
		/// </summary>
		public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
			if (m_isVisible)
			{
				m_g.DrawImage(bitmap, destPoints, sourceRectangle, GraphicsUnit.Pixel, imgAttributes);
			}
		}

		/// <summary>
		/// Builds a new Pen on every call with round joins and caps; its width is the source width
		/// times the pen factor, e.g. width 2 with factor 1.5 gives 3.
		/// </summary>
		public Pen CorrectRelativePen(object sender, Pen p) {
			Pen pen = new Pen(p.Color, p.Width * m_penFactor);
			pen.LineJoin = LineJoin.Round;
			pen.EndCap = LineCap.Round;
			pen.StartCap = LineCap.Round;
			return pen;
		}

		public void DrawClosedCurve(object sender, Pen pen, PointF[] points) {
			if (m_isVisible)
			{
				m_g.DrawClosedCurve(pen, points);
			}
		}

		public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points) {
			if (m_isVisible)
			{
				m_g.FillPolygon(brush.ToGdiBrush(), points);
			}
		}

		public void DrawPolygon(object sender, Pen pen, PointF[] points) {
			if (m_isVisible)
			{
				m_g.DrawPolygon(pen, points);
			}
		}

		public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height) {
			if (m_isVisible)
			{
				m_g.DrawRectangle(pen, x, y, width, height);
			}
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height) {
			if (m_isVisible)
			{
				m_g.FillRectangle(brush.ToGdiBrush(), x, y, width, height);
			}
		}

		#region Transformations

		public void MultiplyTransform(object sender, Matrix matrix)
		{
			m_g.MultiplyTransform(matrix);
		}

		public void TranslateTransform(object sender, float x, float y)
		{
			m_g.TranslateTransform(x, y);
		}	

		public void ScaleTransform(object sender, float sx, float sy)
		{
			m_g.ScaleTransform(sx, sy);
		}		

		#endregion

		/// <summary>
		/// The new clip is the current clip intersected with the region, so nested regions can only
		/// shrink the drawable area; the old clip is kept for EndRegion, and the method always
		/// returns true.
		/// </summary>
		public bool BeginRegion(object sender, Region region)
		{
			Region clipRegionOld = m_g.Clip;
			m_regionStack.Push(clipRegionOld);

			Region clipRegionNew = clipRegionOld.Clone();
			clipRegionNew.Intersect(region);
			m_g.Clip = clipRegionNew;

			m_maskChanged = true;

			return true;
		}

		/// <summary>
		/// Restores the clip saved by the matching BeginRegion; with no region open, Stack.Pop
		/// throws InvalidOperationException.
		/// </summary>
		public void EndRegion(object sender)
		{
			Region clipRegion = (Region)m_regionStack.Pop();
			m_g.Clip = clipRegion;

			m_maskChanged = true;
		}

		public Region GetClip(object sender)
		{
			return m_g.Clip;
		}

		/// <summary>
		/// Text is turned into a path and filled, so it goes through the transform like any shape;
		/// font.Size serves as the em size in world units.
		/// </summary>
		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
			if (m_isVisible)
			{
				GraphicsPath path = new GraphicsPath();
				StringFormat strFormat = new StringFormat();
				path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new PointF(x, y), strFormat);

				m_g.FillPath(brush.ToGdiBrush(), path);
			}
		}

		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format) {
			if (m_isVisible)
			{
				GraphicsPath path = new GraphicsPath();
				path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new PointF(x, y), format);

				m_g.FillPath(brush.ToGdiBrush(), path);
			}
		}

		public void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2) {
			if (m_isVisible)
			{
				m_g.DrawLine(pen, x1, y1, x2, y2);
			}
		}

		public void RotateTransform(object sender, float angle)
		{
			m_g.RotateTransform(angle);
		}

		public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode) {
			if (m_isVisible)
			{
				m_g.FillClosedCurve(brush.ToGdiBrush(), points, fillMode);
			}
		}

		public void DrawCurve(object sender, Pen pen, PointF[] points) {
			if (m_isVisible)
			{
				m_g.DrawCurve(pen, points);
			}
		}

		public Bitmap GetBackBuffer(object sender)
		{
			return m_backBuffer;
		}

		/// <summary>
		/// Writes pixels directly into the back buffer, so the Graphics clip does not act here and
		/// a mask stands in for it. Translate prepends, so x and y are local offsets: under a 2x
		/// scale, x = 10 puts the image at device x = 20.
		/// </summary>
		public void DrawImage(object sender, Bitmap image, float x, float y)
		{
			if (m_isVisible)
			{
				if (m_highQuality)
				{
					lock ( m_dummyLock )
					{
						// Make a copy of the current transform and translate it
						// this will be used by the DrawImage function
						Matrix newTransform = m_g.Transform.Clone();
						newTransform.Translate(x, y);
						if (m_regionStack.Count == 0)
						{
							// Simple draw
							ImageLib.ImageDrawing.DrawImageNice(image, m_backBuffer, newTransform);
						}
						else
						{
							// Clipped draw
							// Generate a mask and draw the transparent image with that mask
							Bitmap mask = GetMask(this);
							ImageLib.ImageDrawing.DrawImageNice(image, m_backBuffer, newTransform, mask);
							// A mask that GetMask allocated for this call is disposed; a mask
							// buffer passed to the constructor is kept for later calls.
							if (m_maskBuffer == null)
							{
								mask.Dispose();
							}
						}
					}
				}
				else
				{
					lock ( m_dummyLock )
					{
						// Make a copy of the current transform and translate it
						// this will be used by the DrawImage function
						Matrix newTransform = m_g.Transform.Clone();
						newTransform.Translate(x, y);
						if (m_regionStack.Count == 0)
						{
							// Only an ImageElement sender that is not transparent takes the
							// overwrite path; any other sender is blended.
							if (sender is ImageElement && !((ImageElement)sender).IsTransparent)
							{
								// Simple opaque draw
								ImageLib.ImageDrawing.DrawImageFastOverwrite(image, m_backBuffer, newTransform);
							}
							else
							{
								// Simple transparent draw
								ImageLib.ImageDrawing.DrawImageFast(image, m_backBuffer, newTransform);
							}
						}
						else
						{
							// Clipped draw
							// Generate a mask and draw the transparent image with that mask
							Bitmap mask = GetMask(this);
							ImageLib.ImageDrawing.DrawImageFast(image, m_backBuffer, newTransform, mask);
							if (m_maskBuffer == null)
							{
								mask.Dispose();
							}
						}
					}
				}
			}
		}

		public void PushTransform(object sender)
		{
			// A clone is saved, so later transform calls cannot change the stored matrix.
			m_matrixStack.PushMatrix(sender, m_g.Transform.Clone());
		}

		public void PopTransform(object sender)
		{
			Matrix gT = m_matrixStack.PopMatrix(sender);
			m_g.Transform = gT;
		}

		/// <summary>
		/// Returns a bitmap the size of the back buffer that is white where drawing is allowed and
		/// transparent elsewhere, or all white when no clip is open. It uses the constructor's mask
		/// buffer if one was given, or else a new one that the caller must dispose.
		/// </summary>
		public Bitmap GetMask(object sender)
		{
			// Mask buffer caching
			Bitmap maskBuffer = m_maskBuffer;
			bool newMaskBuffer = false;
			if (maskBuffer == null)
			{
				maskBuffer = new Bitmap(m_backBuffer.Width, m_backBuffer.Height, PixelFormat.Format32bppArgb);
				newMaskBuffer = true;
			}
			Graphics maskGraphics = Graphics.FromImage(maskBuffer);
			// A new buffer is always drawn; a reused one only when the clip changed since the
			// last build, as otherwise its previous contents are still valid.
			if (m_maskChanged || newMaskBuffer)
			{
				if (m_regionStack.Count == 0)
				{
					maskGraphics.Clear(Color.White);
				}
				else
				{
					maskGraphics.Clear(Color.Transparent);
					// The clip from Graphics.Clip is in world coordinates, so it is mapped through
					// the current transform to line up with back-buffer pixels.
					Region newRegion = m_g.Clip.Clone();
					Matrix transform = m_g.Transform.Clone();
					newRegion.Transform(transform);
					maskGraphics.SetClip(newRegion, System.Drawing.Drawing2D.CombineMode.Intersect);
					// Because of the clip set above, filling the whole bitmap paints white only
					// inside the region.
					maskGraphics.FillRectangle(Brushes.White, 0,0,maskBuffer.Width, maskBuffer.Height);
					maskGraphics.Flush();
				}
				m_maskChanged = false;
			}
			maskGraphics = null;

			return maskBuffer;
		}

		public void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height) {
			if (m_isVisible)
			{
				m_g.DrawEllipse(pen, x, y, width, height);
			}
		}

		public void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height) {
			if (m_isVisible)
			{
				m_g.FillEllipse(brush.ToGdiBrush(), x, y, width, height);
			}
		}

		public void DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint) {
			if (m_isVisible)
			{
				m_g.DrawLine(pen, fromPoint, toPoint);
			}
		}
			
		public void DrawCurve(object sender, Pen pen, PointF[] points, int offset, int numberOfSegments) {
			if (m_isVisible)
			{
				m_g.DrawCurve(pen, points, offset, numberOfSegments);
			}
		}

		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path) {
			if (m_isVisible)
			{
				// When convexFix is set, the path is split by CrossShape into polygons and each
				// polygon is filled separately.
				bool convexFix = false;
				if (convexFix)
				{				
					CrossShape shape = CrossShape.FromTextGraphicsPath(path, true);
					PointF[][] polyss = shape.GetPolygons();
					foreach ( PointF[] polys in polyss )
					{
						m_g.FillPolygon(brush.ToGdiBrush(), polys);
					}
				}
				else
				{
					m_g.FillPath(brush.ToGdiBrush(), path);
				}
			}
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path) {
			if (m_isVisible)
			{
				
				bool convexFix = false;
				if (convexFix)
				{
					CrossShape shape = CrossShape.FromTextGraphicsPath(path, false);
					PointF[][] polyss = shape.GetPolygons();
					foreach (PointF[] polys in polyss)
					{
						m_g.DrawPolygon(pen, polys);
					}
				}
				else
				{
					m_g.DrawPath(pen, path);
				}
			}
		}

		/// <summary>
		/// Each pair of neighbouring points becomes its own line, e.g. 3 points give 2 lines; fewer
		/// than 2 points draw nothing. The segments meet through their caps rather than through a
		/// line join.
		/// </summary>
		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
			if (m_isVisible)
			{
				for (int i = 1; i < points.Length; i++)
				{
					m_g.DrawLine(pen, points[i - 1], points[i]);
				}
			}
		}

		/// <summary>
		/// Number of BeginRegion calls not yet closed by EndRegion.
		/// </summary>
		public int ClipDepth 
		{
			get
			{
				return this.m_regionStack.Count;
			}
		}

		public bool DrawEffects
		{
			get
			{
				return m_drawEffects;
			}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return m_screenTransform;
		}

		public void AddTag(object sender, string tag)
		{
			// Visibility is computed again after each change, so drawing methods only check
			// m_isVisible.
			m_tagFilter.PushTag(tag);
			this.m_isVisible = m_tagFilter.IsVisible();
		}

		public void RemoveTag(object sender, string tag)
		{
			m_tagFilter.PopTag(tag);
			this.m_isVisible = m_tagFilter.IsVisible();
		}

		public void AddFilter(object sender, string filter, bool inversed)
		{
			m_tagFilter.PushFilter(filter, inversed);
			this.m_isVisible = m_tagFilter.IsVisible();
		}

		public void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_tagFilter.PopFilter(filter, inversed);
			this.m_isVisible = m_tagFilter.IsVisible();
		}

		public bool IsVisible(object sender)
		{
			return (m_isVisible);
		}

		public void DrawMe(IDrawOperation op)
		{
			// The operation draws itself by calling back into this object's drawing methods.
			op.Draw(this);
		}

	}

}
