using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using IxlaNex;

namespace FlashLib
{
	/// <summary>
	/// Writes a Flash movie (SWF version 6, uncompressed). StartGenerate opens the file; each draw
	/// call defines one shape and places it on the next depth; ShowFrame ends the frame, removes its
	/// objects and starts the next frame from the identity transform; StopGenerate writes the end
	/// tag, the real file length and frame count. Coordinates go through Transform in pixels and are
	/// stored in twips (1/20 pixel). Actions write their bytes through Write, WriteUInt16 and
	/// WriteInt16.
	/// </summary>
	public class Swf
	{
		private const int VERSION = 6;
		private const int TAG_END = 0;
		private const int TAG_SHOW_FRAME = 1;
		private const int TAG_SET_BACKGROUND_COLOR = 9;
		private const int TAG_PLACE_OBJECT2 = 26;
		private const int TAG_REMOVE_OBJECT2 = 28;
		private const int TAG_DEFINE_SHAPE3 = 32;
		private const int TAG_DEFINE_BITS_LOSSLESS2 = 36;

		private Stream m_file;
		private Stream m_stream;
		private Stack m_streams = new Stack();
		private int m_bitBuffer;
		private int m_bitCount;
		private Size m_size;
		private long m_frameCountPosition;
		private int m_frameCount;
		private int m_nextId = 1;
		private int m_depth = 1;
		private Matrix m_transform = new Matrix();
		private Stack m_regions = new Stack();

		public Swf()
		{
		}

		public Size Size
		{
			get{return m_size;}
		}

		/// <summary>
		/// The live transform: changing the returned matrix changes what the next shapes use.
		/// </summary>
		public Matrix Transform
		{
			get{return m_transform;}
			set{m_transform = value;}
		}

		public void MultiplyTransform(Matrix matrix)
		{
			m_transform.Multiply(matrix);
		}

		public void StartGenerate(string file, Size size, int framesPerSecond, int numOfFrames)
		{
			m_size = size;
			m_file = new FileStream(file, FileMode.Create, FileAccess.ReadWrite);
			m_stream = m_file;
			// The file length after the version is written by StopGenerate.
			Write(new byte[]{(byte)'F', (byte)'W', (byte)'S', VERSION, 0, 0, 0, 0});
			WriteRect(0, size.Width * 20, 0, size.Height * 20);
			// Frame rate as 8.8 fixed point.
			WriteUInt16(framesPerSecond << 8);
			m_frameCountPosition = m_file.Position;
			WriteUInt16(numOfFrames);
		}

		public void SetBackground(Color color)
		{
			BeginBytes();
			Write(color.R, 8);
			Write(color.G, 8);
			Write(color.B, 8);
			WriteTag(TAG_SET_BACKGROUND_COLOR, EndBytes());
		}

		public void ShowFrame()
		{
			WriteTag(TAG_SHOW_FRAME, new byte[0]);
			m_frameCount++;
			for(int depth = 1; depth < m_depth; depth++)
			{
				BeginBytes();
				WriteUInt16(depth);
				WriteTag(TAG_REMOVE_OBJECT2, EndBytes());
			}
			m_depth = 1;
			m_regions.Clear();
			m_transform = new Matrix();
		}

		public void StopGenerate()
		{
			WriteTag(TAG_END, new byte[0]);
			int length = (int)m_file.Length;
			m_file.Position = 4;
			WriteUInt16(length & 0xFFFF);
			WriteUInt16(length >> 16);
			m_file.Position = m_frameCountPosition;
			WriteUInt16(m_frameCount);
			m_file.Close();
			m_file = null;
			m_stream = null;
		}

		public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			DrawLines(pen, new PointF[]{new PointF(x1, y1), new PointF(x2, y2)});
		}

		public void DrawLine(Pen pen, PointF fromPoint, PointF toPoint)
		{
			DrawLines(pen, new PointF[]{fromPoint, toPoint});
		}

		public void DrawLines(Pen pen, PointF[] points)
		{
			Shape shape = new Shape(pen, null);
			shape.AddOutline(points, false);
			WriteShape(shape);
		}

		public void DrawPolygon(Pen pen, PointF[] points)
		{
			Shape shape = new Shape(pen, null);
			shape.AddPolygon(points);
			WriteShape(shape);
		}

		public void FillPolygon(QuarinoBrush brush, PointF[] points)
		{
			Shape shape = new Shape(null, brush);
			shape.AddPolygon(points);
			WriteShape(shape);
		}

		public void DrawRectangle(Pen pen, RectangleF rect)
		{
			DrawPolygon(pen, Corners(rect));
		}

		public void FillRectangle(QuarinoBrush brush, float x, float y, float width, float height)
		{
			FillPolygon(brush, Corners(new RectangleF(x, y, width, height)));
		}

		public void DrawEllipse(Pen pen, RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(rect);
			WritePath(new Shape(pen, null), path, true);
		}

		public void FillEllipse(QuarinoBrush brush, RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(rect);
			WritePath(new Shape(null, brush), path, true);
		}

		public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddCurve(points, offset, numberOfSegments, 0.5f);
			WritePath(new Shape(pen, null), path, false);
		}

		public void DrawClosedCurve(Pen pen, PointF[] points)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddClosedCurve(points, 0.5f);
			WritePath(new Shape(pen, null), path, true);
		}

		public void FillClosedCurve(QuarinoBrush brush, PointF[] points)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddClosedCurve(points, 0.5f);
			WritePath(new Shape(null, brush), path, true);
		}

		/// <summary>
		/// Defines the bitmap (premultiplied ARGB, deflated) and places a rectangle filled with it,
		/// its top left corner at x, y.
		/// </summary>
		public void DrawImage(Bitmap image, float x, float y)
		{
			int bitmapId = m_nextId++;
			BeginBytes();
			WriteUInt16(bitmapId);
			Write(5, 8);
			WriteUInt16(image.Width);
			WriteUInt16(image.Height);
			Write(PngSupport.GetZLibBitmapData(image));
			WriteTag(TAG_DEFINE_BITS_LOSSLESS2, EndBytes());

			// A bitmap fill matrix maps one bitmap pixel to 20 twips at scale 1.
			Matrix m = m_transform.Clone();
			m.Translate(x, y);
			float[] e = m.Elements;
			BeginBytes();
			Write(0x41, 8);
			WriteUInt16(bitmapId);
			WriteMatrix(ToSwfMatrix(e[0] * 20, e[1] * 20, e[2] * 20, e[3] * 20, e[4] * 20, e[5] * 20));
			byte[] fill = EndBytes();

			Shape shape = new Shape();
			shape.AddPolygon(Corners(new RectangleF(x, y, image.Width, image.Height)));
			Place(DefineShape(shape, fill), m_depth++, 0);
		}

		/// <summary>
		/// Everything drawn until EndRegion is clipped to the shape, taken with the current
		/// transform. When visible is set the shape is also shown filled.
		/// </summary>
		public void BeginRegion(Shape shape, bool visible)
		{
			int id = DefineShape(shape, SolidFill(Color.Black));
			m_regions.Push(new int[]{id, m_depth++});
			if(visible)
			{
				Place(id, m_depth++, 0);
			}
		}

		/// <summary>
		/// Places the clip shape of the last BeginRegion over the depths used since; without an
		/// open region nothing happens.
		/// </summary>
		public void EndRegion()
		{
			if(m_regions.Count == 0)
			{
				return;
			}
			int[] region = (int[])m_regions.Pop();
			Place(region[0], region[1], Math.Max(region[1], m_depth - 1));
		}

		public void Write(int value, int bits)
		{
			for(int i = bits - 1; i >= 0; i--)
			{
				m_bitBuffer = (m_bitBuffer << 1) | ((value >> i) & 1);
				m_bitCount++;
				if(m_bitCount == 8)
				{
					m_stream.WriteByte((byte)m_bitBuffer);
					m_bitBuffer = 0;
					m_bitCount = 0;
				}
			}
		}

		public void Write(byte value)
		{
			Align();
			m_stream.WriteByte(value);
		}

		public void Write(byte[] bytes)
		{
			Align();
			m_stream.Write(bytes, 0, bytes.Length);
		}

		public void WriteUInt16(int value)
		{
			Align();
			m_stream.WriteByte((byte)value);
			m_stream.WriteByte((byte)(value >> 8));
		}

		public void WriteInt16(short value)
		{
			WriteUInt16(value);
		}

		private void Align()
		{
			if(m_bitCount > 0)
			{
				Write(0, 8 - m_bitCount);
			}
		}

		private void BeginBytes()
		{
			Align();
			m_streams.Push(m_stream);
			m_stream = new MemoryStream();
		}

		private byte[] EndBytes()
		{
			Align();
			byte[] bytes = ((MemoryStream)m_stream).ToArray();
			m_stream = (Stream)m_streams.Pop();
			return bytes;
		}

		/// <summary>
		/// Short header (code and length in one word) below 63 bytes, else the long one.
		/// </summary>
		private void WriteTag(int code, byte[] body)
		{
			Tag tag = new Tag(code, body.Length);
			if(tag.Length < 0x3F)
			{
				WriteUInt16(tag.TagCode << 6 | tag.Length);
			}
			else
			{
				WriteUInt16(tag.TagCode << 6 | 0x3F);
				WriteUInt16(tag.Length & 0xFFFF);
				WriteUInt16(tag.Length >> 16);
			}
			Write(body);
		}

		private static int SignedBits(int value)
		{
			if(value < 0)
			{
				value = ~value;
			}
			int bits = 1;
			while(value != 0)
			{
				value >>= 1;
				bits++;
			}
			return bits;
		}

		private void WriteRect(int xMin, int xMax, int yMin, int yMax)
		{
			int bits = Math.Max(Math.Max(SignedBits(xMin), SignedBits(xMax)), Math.Max(SignedBits(yMin), SignedBits(yMax)));
			Write(bits, 5);
			Write(xMin, bits);
			Write(xMax, bits);
			Write(yMin, bits);
			Write(yMax, bits);
			Align();
		}

		private static SwfMatrix ToSwfMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
		{
			SwfMatrix m = new SwfMatrix();
			m.HasScale = m11 != 1 || m22 != 1;
			m.ScaleX = m11;
			m.ScaleY = m22;
			m.HasRotate = m12 != 0 || m21 != 0;
			m.RotateSkew0 = m12;
			m.RotateSkew1 = m21;
			m.TranslateX = (int)Math.Round(dx);
			m.TranslateY = (int)Math.Round(dy);
			return m;
		}

		/// <summary>
		/// Scale and skew as 16.16 fixed point, translation in twips, each with the fewest bits.
		/// </summary>
		private void WriteMatrix(SwfMatrix m)
		{
			Write(m.HasScale ? 1 : 0, 1);
			if(m.HasScale)
			{
				WriteFixedPair(m.ScaleX, m.ScaleY);
			}
			Write(m.HasRotate ? 1 : 0, 1);
			if(m.HasRotate)
			{
				WriteFixedPair(m.RotateSkew0, m.RotateSkew1);
			}
			int bits = (m.TranslateX == 0 && m.TranslateY == 0) ? 0 : Math.Max(SignedBits(m.TranslateX), SignedBits(m.TranslateY));
			Write(bits, 5);
			Write(m.TranslateX, bits);
			Write(m.TranslateY, bits);
			Align();
		}

		private void WriteFixedPair(float a, float b)
		{
			int fa = (int)Math.Round(a * 65536);
			int fb = (int)Math.Round(b * 65536);
			int bits = Math.Max(SignedBits(fa), SignedBits(fb));
			Write(bits, 5);
			Write(fa, bits);
			Write(fb, bits);
		}

		private void WriteRgba(Color color)
		{
			Write(color.R, 8);
			Write(color.G, 8);
			Write(color.B, 8);
			Write(color.A, 8);
		}

		private byte[] SolidFill(Color color)
		{
			BeginBytes();
			Write(0x00, 8);
			WriteRgba(color);
			return EndBytes();
		}

		/// <summary>
		/// A solid brush gives a solid fill, a linear or path gradient brush a two-colour linear or
		/// radial gradient over the same span; the gradient square is 32768 units wide.
		/// </summary>
		private byte[] BrushFill(QuarinoBrush quarinoBrush)
		{
			Brush brush = quarinoBrush.ToGdiBrush();
			try
			{
				if(brush is LinearGradientBrush)
				{
					LinearGradientBrush lg = (LinearGradientBrush)brush;
					RectangleF r = lg.Rectangle;
					PointF[] ends = {new PointF(r.Left, r.Top + r.Height / 2), new PointF(r.Right, r.Top + r.Height / 2)};
					lg.Transform.TransformPoints(ends);
					m_transform.TransformPoints(ends);
					float dx = (ends[1].X - ends[0].X) * 20 / 32768;
					float dy = (ends[1].Y - ends[0].Y) * 20 / 32768;
					return GradientFill(0x10, ToSwfMatrix(dx, dy, -dy, dx, (ends[0].X + ends[1].X) * 10, (ends[0].Y + ends[1].Y) * 10),
						lg.LinearColors[0], lg.LinearColors[1]);
				}
				if(brush is PathGradientBrush)
				{
					PathGradientBrush pg = (PathGradientBrush)brush;
					RectangleF r = pg.Rectangle;
					PointF c = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
					PointF[] axes = {c, new PointF(r.Right, c.Y), new PointF(c.X, r.Bottom)};
					m_transform.TransformPoints(axes);
					float f = 20f / 16384;
					return GradientFill(0x12, ToSwfMatrix((axes[1].X - axes[0].X) * f, (axes[1].Y - axes[0].Y) * f,
						(axes[2].X - axes[0].X) * f, (axes[2].Y - axes[0].Y) * f, axes[0].X * 20, axes[0].Y * 20),
						pg.CenterColor, pg.SurroundColors[0]);
				}
				return SolidFill(brush is SolidBrush ? ((SolidBrush)brush).Color : Color.Black);
			}
			finally
			{
				brush.Dispose();
			}
		}

		private byte[] GradientFill(int type, SwfMatrix matrix, Color fromColor, Color toColor)
		{
			BeginBytes();
			Write(type, 8);
			WriteMatrix(matrix);
			// Pad spread, normal interpolation, two records.
			Write(0, 2);
			Write(0, 2);
			Write(2, 4);
			Write(0, 8);
			WriteRgba(fromColor);
			Write(255, 8);
			WriteRgba(toColor);
			return EndBytes();
		}

		private static PointF[] Corners(RectangleF rect)
		{
			return new PointF[]{new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
				new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)};
		}

		private float TransformScale()
		{
			float[] e = m_transform.Elements;
			float scale = (float)Math.Sqrt(Math.Abs(e[0] * e[3] - e[1] * e[2]));
			return scale > 0 ? scale : 1;
		}

		/// <summary>
		/// Curves are flattened to lines of at most a quarter pixel deviation on screen.
		/// </summary>
		private void WritePath(Shape shape, GraphicsPath path, bool closed)
		{
			path.Flatten(null, 0.25f / TransformScale());
			shape.AddOutline(path.PathPoints, closed);
			path.Dispose();
			WriteShape(shape);
		}

		private void WriteShape(Shape shape)
		{
			byte[] fill = shape.Brush != null ? BrushFill(shape.Brush) : null;
			int id = DefineShape(shape, fill);
			if(id > 0)
			{
				Place(id, m_depth++, 0);
			}
		}

		/// <summary>
		/// Writes a DefineShape3 with the given fill style bytes and the shape's pen; returns its
		/// character id, or 0 when the shape has no outline.
		/// </summary>
		private int DefineShape(Shape shape, byte[] fill)
		{
			if(shape.Count == 0)
			{
				return 0;
			}
			Pen pen = shape.Pen;
			int penWidth = pen != null ? Math.Max(1, Math.Min(65535, (int)Math.Round(pen.Width * TransformScale() * 20))) : 0;
			Point[][] outlines = new Point[shape.Count][];
			int xMin = int.MaxValue, yMin = int.MaxValue, xMax = int.MinValue, yMax = int.MinValue;
			for(int i = 0; i < shape.Count; i++)
			{
				PointF[] points = (PointF[])shape.GetOutline(i).Clone();
				m_transform.TransformPoints(points);
				outlines[i] = new Point[points.Length];
				for(int j = 0; j < points.Length; j++)
				{
					Point p = new Point((int)Math.Round(points[j].X * 20), (int)Math.Round(points[j].Y * 20));
					outlines[i][j] = p;
					xMin = Math.Min(xMin, p.X);
					xMax = Math.Max(xMax, p.X);
					yMin = Math.Min(yMin, p.Y);
					yMax = Math.Max(yMax, p.Y);
				}
			}

			int id = m_nextId++;
			BeginBytes();
			WriteUInt16(id);
			WriteRect(xMin - penWidth / 2, xMax + penWidth / 2, yMin - penWidth / 2, yMax + penWidth / 2);
			Write(fill != null ? 1 : 0, 8);
			if(fill != null)
			{
				Write(fill);
			}
			Write(pen != null ? 1 : 0, 8);
			if(pen != null)
			{
				WriteUInt16(penWidth);
				WriteRgba(pen.Color);
			}
			int fillBits = fill != null ? 1 : 0;
			int lineBits = pen != null ? 1 : 0;
			Write(fillBits, 4);
			Write(lineBits, 4);
			for(int i = 0; i < outlines.Length; i++)
			{
				Point[] points = outlines[i];
				// The fill lies right of the edges of a clockwise outline (y down), else left.
				long area = 0;
				for(int j = 0; j < points.Length; j++)
				{
					Point next = points[(j + 1) % points.Length];
					area += (long)points[j].X * next.Y - (long)next.X * points[j].Y;
				}
				// Style change: no new styles, line, fill 1, fill 0, move to.
				Write(0, 2);
				Write(i == 0 ? lineBits : 0, 1);
				Write(fillBits, 1);
				Write(fillBits, 1);
				Write(1, 1);
				int moveBits = Math.Max(SignedBits(points[0].X), SignedBits(points[0].Y));
				Write(moveBits, 5);
				Write(points[0].X, moveBits);
				Write(points[0].Y, moveBits);
				Write(area < 0 ? 1 : 0, fillBits);
				Write(area < 0 ? 0 : 1, fillBits);
				if(i == 0)
				{
					Write(1, lineBits);
				}
				for(int j = 1; j < points.Length; j++)
				{
					WriteEdge(points[j - 1], points[j]);
				}
				if(shape.IsClosed(i))
				{
					WriteEdge(points[points.Length - 1], points[0]);
				}
			}
			// End of shape.
			Write(0, 6);
			WriteTag(TAG_DEFINE_SHAPE3, EndBytes());
			return id;
		}

		/// <summary>
		/// A straight edge; deltas above 17 signed bits are split in halves.
		/// </summary>
		private void WriteEdge(Point from, Point to)
		{
			int dx = to.X - from.X;
			int dy = to.Y - from.Y;
			if(dx == 0 && dy == 0)
			{
				return;
			}
			if(Math.Abs(dx) > 65535 || Math.Abs(dy) > 65535)
			{
				Point middle = new Point(from.X + dx / 2, from.Y + dy / 2);
				WriteEdge(from, middle);
				WriteEdge(middle, to);
				return;
			}
			int bits = Math.Max(2, Math.Max(SignedBits(dx), SignedBits(dy)));
			Write(1, 1);
			Write(1, 1);
			Write(bits - 2, 4);
			Write(1, 1);
			Write(dx, bits);
			Write(dy, bits);
		}

		/// <summary>
		/// PlaceObject2 of a character at a depth with the identity matrix; a clip depth above 0
		/// makes it a mask for the depths up to it.
		/// </summary>
		private void Place(int id, int depth, int clipDepth)
		{
			if(id == 0)
			{
				return;
			}
			BeginBytes();
			Write(0, 1);
			Write(clipDepth > 0 ? 1 : 0, 1);
			Write(0, 3);
			Write(1, 1);
			Write(1, 1);
			Write(0, 1);
			WriteUInt16(depth);
			WriteUInt16(id);
			WriteMatrix(new SwfMatrix());
			if(clipDepth > 0)
			{
				WriteUInt16(clipDepth);
			}
			WriteTag(TAG_PLACE_OBJECT2, EndBytes());
		}
	}
}
