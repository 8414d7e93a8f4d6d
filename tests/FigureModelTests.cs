/*
 * Checks the figure document model. Elements are named and registered in the document's
 * Calculator, and draw operations made by DrawOrderManager.GetStandardDrawOperation are nested
 * under group operations in the document's draw order. Drawing goes through a GDIGraphics wrapper
 * onto a white 100 by 100 bitmap, and pixels are compared with a tolerance. Other tests drive
 * single elements directly: bones, deform, matrix decomposition, key frame blending, rigid groups,
 * clipping and canvas copies.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The figure model: elements in a draw order, drawn, saved and read back, and the bone and deform rules.</summary>
	public class FigureModelTests
	{
		/// <summary>
		/// Sets the name before AddNew so the calculator registers the element under it; later
		/// lookups such as Calculator["rect"] depend on this.
		/// </summary>
		private static T Add<T>(QuarinoDocument doc, string name, T element) where T : IVariable
		{
			element.Name = name;
			doc.Calculator.AddNew(element);
			return element;
		}

		/// <summary>
		/// Draws at scale 1 with an identity matrix, so element coordinates map straight to pixels.
		/// </summary>
		private static Bitmap Draw(QuarinoDocument doc)
		{
			Bitmap bitmap = new Bitmap(100, 100);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				doc.Draw(new GDIGraphics(graphics, bitmap, null, 1f, null, false, 0, false, new Matrix()), true);
			}
			return bitmap;
		}

		private static bool Near(Color c, Color expected)
		{
			// A pixel matches when each of R, G and B lies within 29 of the expected value; alpha
			// is not compared.
			return Math.Abs(c.R - expected.R) < 30 && Math.Abs(c.G - expected.G) < 30 && Math.Abs(c.B - expected.B) < 30;
		}

		[Fact]
		public void FigureWithSeveralElementKindsDrawsAndLoadsBackAsSaved()
		{
			QuarinoDocument doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			MatrixElement matrix = Add(doc, "matrix", new MatrixElement());
			matrix.Offset = new PointF(50, 50);
			RectangleElement rect = Add(doc, "rect", new RectangleElement());
			rect.Rectangle = new RectangleF(-40, -40, 30, 30);
			rect.Brush = new QuarinoSolidBrush(Color.Red);
			EllipseBorderElement ring = Add(doc, "ring", new EllipseBorderElement());
			ring.Rectangle = new RectangleF(10, 10, 30, 30);
			ring.Pen = new Pen(Color.Blue, 4);
			PolygonElement triangle = Add(doc, "triangle", new PolygonElement());
			triangle.Points = new PointCollection(new PointF[] { new PointF(-40, 10), new PointF(-10, 10), new PointF(-25, 40) });
			triangle.Brush = new QuarinoSolidBrush(Color.Lime);
			// The matrix's standard operation is a group: shapes added as its children are drawn
			// through its transform.
			MatrixDrawOperation group = (MatrixDrawOperation)DrawOrderManager.GetStandardDrawOperation(matrix);
			foreach (IVariable shape in new IVariable[] { rect, ring, triangle })
				group.AddChild(DrawOrderManager.GetStandardDrawOperation(shape));
			doc.DrawOrderManager.AddChild(group);

			// With the offset of 50, the rectangle spans 10 to 40, so (25,25) is red. The triangle
			// becomes (10,60), (40,60), (25,90) and contains (25,70). The ring is a circle of
			// radius 15 around (75,75) drawn with a pen 4 wide, so its top edge at (75,60) is blue
			// and its center stays white.
			Bitmap before = Draw(doc);
			// Each shape lands where the matrix moves it: 50 to the right and down.
			Assert.True(Near(before.GetPixel(25, 25), Color.Red));
			Assert.True(Near(before.GetPixel(25, 70), Color.Lime));
			Assert.True(Near(before.GetPixel(75, 60), Color.Blue));
			Assert.True(Near(before.GetPixel(75, 75), Color.White));

			// Save writes both elements and draw order to the stream; the stream is rewound before
			// a second, empty document reads it.
			MemoryStream stream = new MemoryStream();
			doc.Save(new BinaryWriter(stream));
			stream.Position = 0;
			QuarinoDocument loaded = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			loaded.Read(new BinaryReader(stream));

			Assert.Equal(new PointF(50, 50), ((MatrixElement)loaded.Calculator["matrix"]).Offset);
			Assert.Equal(rect.Rectangle, ((RectangleElement)loaded.Calculator["rect"]).Rectangle);
			Assert.Equal(3, ((PolygonElement)loaded.Calculator["triangle"]).Points.Count);
			// The loaded draw order still holds one group with all three shapes, and redrawing it
			// gives exactly the same pixels.
			IDrawOperation[] ops = loaded.DrawOrderManager.GetChildren();
			Assert.Single(ops);
			Assert.Equal(3, ((MatrixDrawOperation)ops[0]).Count);
			Bitmap after = Draw(loaded);
			foreach (Point p in new Point[] { new Point(25, 25), new Point(25, 70), new Point(75, 60), new Point(75, 75) })
				Assert.Equal(before.GetPixel(p.X, p.Y), after.GetPixel(p.X, p.Y));
		}

		[Fact]
		public void BoneHoldsItsPointsAtItsLengthAndDraggingGivesItANewOne()
		{
			QuarinoDocument doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			PointElement p1 = Add(doc, "p1", new PointElement(0, 0));
			PointElement p2 = Add(doc, "p2", new PointElement(30, 0));
			BoneElement bone = Add(doc, "bone", new BoneElement());
			bone.Distance = 50;
			// Binds the bone's end points to p1 and p2 by expression; RunExpressions is switched
			// on before Compute runs them.
			doc.Calculator.AddExpression("bone.P1", "p1");
			doc.Calculator.AddExpression("bone.P2", "p2");
			doc.RunExpressions = true;
			doc.Compute();
			// The bone pulls the points from 30 apart to its length of 50 along their line, so Y
			// stays 0.
			Assert.Equal(50f, p2.Pos.X - p1.Pos.X, 2);
			Assert.Equal(0f, p2.Pos.Y, 3);

			// A locked point stays; the other takes the whole move.
			p1.PointState = PointElement.POINT_STATE.LOCKED;
			PointF locked = p1.Pos;
			// With p1 locked, shortening the bone to 20 moves only p2, which ends 20 from p1.
			bone.Distance = 20;
			bone.Compute();
			Assert.Equal(locked, p1.Pos);
			Assert.Equal(20f, p2.Pos.X - p1.Pos.X, 3);

			// Analysing from p2 finds the single bone it controls.
			BonePattern[] patterns = BonePattern.AnalyzeByControlPoint(p2, doc);
			Assert.Single(patterns);
			p2.Pos = new PointF(p1.Pos.X, p1.Pos.Y + 80);
			// After p2 is dragged 80 below p1, Update sets the bone's Distance to the new 80,
			// while the pattern's own Distance keeps the 20 it had when analysed.
			patterns[0].Update(doc);
			Assert.Equal(80f, bone.Distance, 3);
			Assert.Equal(20f, patterns[0].Distance, 3);
		}

		[Fact]
		public void DeformMovesBasePointsOntoControlPointsAndBlendsBetween()
		{
			DeformElement deform = new DeformElement();
			deform.BasePoints = new PointCollection(new PointF[] { new PointF(0, 0), new PointF(100, 0) });
			deform.ControlPoints = new PointCollection(new PointF[] { new PointF(0, 10), new PointF(100, 30) });
			PointF[] points = { new PointF(0, 0), new PointF(50, 0), new PointF(100, 0) };
			// Each base point maps onto its control point, moving by 10 at x=0 and by 30 at x=100;
			// the point at x=50, halfway between, gets the blended 20.
			deform.TransformPoints(points);
			Assert.Equal(new PointF(0, 10), points[0]);
			Assert.Equal(20f, points[1].Y, 3);
			Assert.Equal(new PointF(100, 30), points[2]);
			// Lists of different length leave the points alone.
			deform.ControlPoints = new PointCollection(new PointF[] { new PointF(5, 5) });
			PointF[] kept = { new PointF(1, 2) };
			deform.TransformPoints(kept);
			Assert.Equal(new PointF(1, 2), kept[0]);
		}

		[Fact]
		public void EmitterDrawsItsChildrenAtEachParticle()
		{
			QuarinoDocument doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			EmitterElement emitter = Add(doc, "emitter", new EmitterElement());
			emitter.Position = new PointF(50, 50);
			RectangleElement rect = Add(doc, "rect", new RectangleElement());
			rect.Rectangle = new RectangleF(-10, -10, 20, 20);
			rect.Brush = new QuarinoSolidBrush(Color.Red);
			EmitterDrawOperation op = (EmitterDrawOperation)DrawOrderManager.GetStandardDrawOperation(emitter);
			op.AddChild(DrawOrderManager.GetStandardDrawOperation(rect));
			doc.DrawOrderManager.AddChild(op);
			// The child rectangle, -10 to 10 about the origin, is drawn at the particle; the red
			// center pixel shows the particle sits at the emitter position (50,50).
			emitter.CreateParticle();

			Assert.True(Near(Draw(doc).GetPixel(50, 50), Color.Red));
		}

		[Fact]
		public void DrawOrderFindsOperationsByPathParentAndTag()
		{
			DrawOrderManager root = new DrawOrderManager();
			RectangleElement first = new RectangleElement();
			EllipseElement inner = new EllipseElement();
			MatrixDrawOperation group = (MatrixDrawOperation)DrawOrderManager.GetStandardDrawOperation(new MatrixElement());
			IDrawOperation innerOp = DrawOrderManager.GetStandardDrawOperation(inner);
			root.AddChild(DrawOrderManager.GetStandardDrawOperation(first));
			root.AddChild(group);
			group.AddChild(innerOp);
			// A path lists child indices from the root, joined by a backslash: the group is child
			// 1 of the root, and innerOp is child 0 of the group.
			Assert.Equal("1\\0", root.PathOf(innerOp));
			Assert.Same(innerOp, root.FindByPath("1\\0"));
			Assert.Same(group, root.GetParent(innerOp));
			Assert.Same(innerOp, root.FindDrawOperations(inner)[0]);
			// Paths are found by operation identity: a second operation for the same element is
			// not in the tree and has no path, whereas FindDrawOperations locates operations by
			// element.
			Assert.Null(root.PathOf(DrawOrderManager.GetStandardDrawOperation(inner)));
			IDrawOperation after = DrawOrderManager.GetStandardDrawOperation(new LineElement());
			// The new operation goes into the anchor's own parent, directly after it, so it lands
			// at index 1 inside the group rather than at the root.
			root.AddChildAfterOperation(innerOp, after);
			Assert.Equal(1, group.IndexOf(after));
		}

		[Fact]
		public void MatrixSplitsIntoItsPartsAndMapsPointsBothWays()
		{
			MatrixElement m = new MatrixElement();
			m.Offset = new PointF(10, 20);
			m.Rotate = 0.7f;
			m.Scale = new PointF(2, -3);
			m.Shear = new PointF(0.5f, 0);
			// GetMatrixInfo splits the combined matrix back into rotation, scale and shear; the
			// negative Y scale comes back as -3 rather than being folded into the rotation.
			MatrixElement parts = MatrixElement.GetMatrixInfo(m.Matrix);
			Assert.Equal(0.7f, parts.Rotate, 4);
			Assert.Equal(-3f, parts.Scale.Y, 4);
			Assert.Equal(0.5f, parts.Shear.X, 4);
			// PointToChild undoes PointToParent, so the round trip returns (3,4) to three decimal
			// places.
			PointF p = m.PointToParent(new PointF(3, 4));
			PointF back = m.PointToChild(p);
			Assert.Equal(3f, back.X, 3);
			Assert.Equal(4f, back.Y, 3);
		}

		[Fact]
		public void KeyFramesOfShapesBlendAndOtherKindsSnap()
		{
			RectangleElement a = new RectangleElement();
			a.Rectangle = new RectangleF(0, 0, 10, 10);
			RectangleElement b = new RectangleElement();
			b.Rectangle = new RectangleF(10, 0, 30, 10);
			// Rectangles blend each field at the fraction: at 0.5, x from 0 to 10 gives 5, and
			// width from 10 to 30 gives 20.
			RectangleElement half = (RectangleElement)Interpolator.Between(a, b, 0.5f, null, "r", null);
			Assert.Equal(new RectangleF(5, 0, 20, 10), half.Rectangle);
			NumberElement n1 = new NumberElement();
			NumberElement n2 = new NumberElement();
			n2.Value = 8;
			// Numbers do not blend: at 0.9 the first key's 0 remains, and only at 1 does the value
			// become 8.
			Assert.Equal(0f, ((NumberElement)Interpolator.Between(n1, n2, 0.9f, null, "n", null)).Value);
			Assert.Equal(8f, ((NumberElement)Interpolator.Between(n1, n2, 1f, null, "n", null)).Value);
		}
		[Fact]
		public void RigidGroupReturnsToItsRestShapeAroundALockedPoint()
		{
			PointElement a = new PointElement(0, 0);
			PointElement b = new PointElement(20, 0);
			PointElement c = new PointElement(0, 10);
			RigidElement rigid = new RigidElement();
			rigid.ControlPoints = new PointElement[] { a, b, c };
			// In the rest shape b lies 10 from a, but b starts at 20, so the group is out of
			// shape.
			rigid.StartPositions = new PointCollection(new PointF[] { new PointF(0, 0), new PointF(10, 0), new PointF(0, 10) });
			a.PointState = PointElement.POINT_STATE.LOCKED;
			// Compute returns a positive amount while it moves points; locked a stays put, and b
			// and c are brought back to 10 from it.
			Assert.True(rigid.Compute() > 0);
			Assert.Equal(new PointF(0, 0), a.Pos);
			Assert.Equal(10f, (float)Math.Sqrt(b.Pos.X * b.Pos.X + b.Pos.Y * b.Pos.Y), 1);
			Assert.Equal(10f, (float)Math.Sqrt(c.Pos.X * c.Pos.X + c.Pos.Y * c.Pos.Y), 1);
			// Once in shape nothing moves.
			rigid.Compute();
			// After two passes the shape is restored, and Compute returns 0.
			Assert.Equal(0f, rigid.Compute());
		}

		[Fact]
		public void SecondClippedImageInOneRegionStaysInsideTheClip()
		{
			Bitmap back = new Bitmap(100, 100);
			Bitmap image = new Bitmap(40, 40);
			using (Graphics imageGraphics = Graphics.FromImage(image))
				imageGraphics.Clear(Color.Red);
			using (Graphics graphics = Graphics.FromImage(back))
			{
				graphics.Clear(Color.White);
				GDIGraphics gdi = new GDIGraphics(graphics, back, null, 1f, null, false, 0, false, new Matrix());
				// Only x from 0 to 50 lies inside the region. The second image spans x 30 to 70
				// and y 50 to 90, so (40,70), inside the clip, is red, and (60,70), outside it,
				// stays white.
				gdi.BeginRegion(this, new Region(new RectangleF(0, 0, 50, 100)));
				gdi.DrawImage(this, image, 0, 0);
				gdi.DrawImage(this, image, 30, 50);
				gdi.EndRegion(this);
			}
			Assert.True(Near(back.GetPixel(40, 70), Color.Red));
			// Without a mask buffer the second draw is clipped like the first.
			Assert.True(Near(back.GetPixel(60, 70), Color.White));
		}

		[Fact]
		public void CopiedCanvasKeepsItsPictureWhenTheOriginalIsPaintedOver()
		{
			Bitmap red = new Bitmap(8, 8);
			Bitmap blue = new Bitmap(8, 8);
			using (Graphics g = Graphics.FromImage(red))
				g.Clear(Color.Red);
			using (Graphics g = Graphics.FromImage(blue))
				g.Clear(Color.Blue);
			InfinityCanvas canvas = new InfinityCanvas();
			canvas.ProjectBitmap(red, new Matrix());
			// The copy holds its own pixels: painting blue onto the original afterwards leaves the
			// copy red.
			InfinityCanvas copy = (InfinityCanvas)canvas.Copy();
			canvas.ProjectBitmap(blue, new Matrix());
			Assert.True(Near(canvas.GetPixel(2, 2), Color.Blue));
			Assert.True(Near(copy.GetPixel(2, 2), Color.Red));
		}
	}
}
