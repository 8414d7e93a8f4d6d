using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageLib;
using SvenLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The vector maths the tools, elements and renderers measure with, on small known cases.</summary>
	public class GeometryTests
	{
		private const float EPS = 1e-4f;

		[Fact]
		public void RotateHelperMeasuresTheTurnAroundTheCentreAcrossTheWrap()
		{
			RotateHelper helper = new RotateHelper();
			helper.Step1_SetMouseDown(new PointF(20, 10), new PointF(10, 10));
			// A quarter turn, (1,0) to (0,1) around the centre.
			Assert.Equal(Math.PI / 2, helper.Step2_MoveTo(new PointF(10, 20)), 4);
			helper.Step1_SetMouseDown(new PointF(0, 10.1f), new PointF(10, 10));
			// Crossing the left axis is a small step, not nearly a full turn.
			Assert.Equal(0.02, helper.Step2_MoveTo(new PointF(0, 9.9f)), 3);
		}

		[Fact]
		public void CleaningAShapeDropsAStraightPointButKeepsTheCornerAfterIt()
		{
			PointCollection shape = new PointCollection(new PointF[] { new PointF(0, 0), new PointF(5, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 10) });
			CleanShapeHelper.Clean(shape, 1f, 0.1f);
			// (5,0) lies on the edge and goes; the corner (10,0) after it stays.
			Assert.Equal(new PointF[] { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 10) }, shape.GetPoints());
		}

		[Fact]
		public void ACollisionCanvasWithoutTilesHasNoNearestPixel()
		{
			CollideInfinityCanvas canvas = new CollideInfinityCanvas();
			canvas.SizeOfTile = 16;
			PointF nearest = canvas.GetNearestPixel(5, 5, 10);
			Assert.True(float.IsNaN(nearest.X) && float.IsNaN(nearest.Y));
		}

		[Fact]
		public void DistanceIsMeasuredToTheSegmentNotTheLine()
		{
			PointF a = new PointF(0, 0), b = new PointF(10, 0);
			Assert.Equal(3f, Vecmath.Distance(new PointF(5, 3), a, b), 4);
			// Beyond an end the end point itself is nearest: (13,4) to (10,0).
			Assert.Equal(5f, Vecmath.Distance(new PointF(13, 4), a, b), 4);
			Assert.Equal(5f, Vecmath.Distance(new PointF(3, 4), a, a), 4);
			Assert.Equal(5f, Vecmath.Length(Vecmath.Subtract(new PointF(4, 6), new PointF(1, 2))), 4);
		}

		[Fact]
		public void AnglesComeFromAtan2AndDifferencesWrapIntoAHalfTurn()
		{
			Assert.Equal(Math.PI / 2, Vecmath.Angle(new PointF(0, 5)), 4);
			Assert.Equal(Math.PI / 4, Vecmath.Angle(1, 1), 4);
			Assert.Equal(6 - 2 * Math.PI, Vecmath.AngleBetween(3f, -3f), 4);
			Assert.Equal(Math.PI / 2, Vecmath.AngleBetween(new PointF(0, 1), new PointF(1, 0)), 4);
			Assert.Equal(Math.PI, Math.Abs(Vecmath.AngleBetween(new PointF(-1, 0), new PointF(1, 0))), 4);
			PointF n = Vecmath.Normal(new PointF(3, 0));
			Assert.True(Math.Abs(n.X) < EPS && Math.Abs(n.Y - 1) < EPS);
		}

		[Fact]
		public void PointInPolygonUsesEvenOddOnConcaveOutlines()
		{
			// A U open at the top: the notch between the arms is outside.
			PointF[] u = { new PointF(0, 0), new PointF(3, 0), new PointF(3, 10), new PointF(7, 10), new PointF(7, 0), new PointF(10, 0), new PointF(10, 12), new PointF(0, 12) };
			Assert.True(Vecmath.IsInside(new PointF(1, 5), u));
			Assert.False(Vecmath.IsInside(new PointF(5, 5), u));
			Assert.True(Vecmath.IsInside(new PointF(5, 11), u));
			Assert.False(Vecmath.IsInside(new PointF(-1, 5), u));
			Assert.Equal(120f - 40f, Vecmath.Areal(u), 3);
			Array.Reverse(u);
			Assert.Equal(80f, Vecmath.Areal(u), 3);
		}

		[Fact]
		public void IsInsideTakesTheChosenSideOfTheWalkAndKeepsOffTheWall()
		{
			// Anticlockwise on screen (Y down), so the square lies on the left of the walk.
			PointF[] square = { new PointF(0, 0), new PointF(0, 10), new PointF(10, 10), new PointF(10, 0) };
			Assert.True(Vecmath.IsInside(new PointF(5, 5), square, true, 0));
			Assert.False(Vecmath.IsInside(new PointF(5, 5), square, false, 0));
			Assert.True(Vecmath.IsInside(new PointF(15, 5), square, false, 0));
			Assert.False(Vecmath.IsInside(new PointF(5, 0.5f), square, true, 1));
			// Walking right then down on screen turns right: the left side is the large one.
			Assert.True(Vecmath.IsLeftLargeSide(new PointF(0, 0), new PointF(10, 0), new PointF(10, 10)));
			Assert.False(Vecmath.IsLeftLargeSide(new PointF(0, 0), new PointF(10, 0), new PointF(10, -10)));
		}

		[Fact]
		public void CurvesRunThroughTheirKeysAndStayStraightOnEvenlySpacedLines()
		{
			PointF p0 = new PointF(0, 0), p1 = new PointF(1, 2), p2 = new PointF(4, 3), p3 = new PointF(5, 0);
			Assert.Equal(p1, Vecmath.Catmull(p0, p1, p2, p3, 0));
			PointF end = Vecmath.Catmull(p0, p1, p2, p3, 1);
			Assert.True(Math.Abs(end.X - 4) < EPS && Math.Abs(end.Y - 3) < EPS);
			Assert.Equal(1.25f, Vecmath.LazyCatmull(0, 1, 2, 3, 0.25f, 0, 1, 2, 3), 4);
			// The key frame blend of the interpolators ends on the next key.
			Assert.Equal(7f, Vecmath.LazyCatmull(1, 5, 7, 2, 1, 0, 10, 30, 35), 4);
			Assert.Equal(0f, Vecmath.Gauss(0.5f), 3);
			Assert.Equal(1f, Vecmath.Gauss(0.8413f), 2);
		}

		[Fact]
		public void ViewportMatricesApplyTheFirstThenTheSecond()
		{
			Matrix scale = new Matrix();
			scale.Scale(2, 2);
			Matrix move = new Matrix();
			move.Translate(10, 0);
			PointF[] p = { new PointF(1, 1) };
			Vecmath.Multiply(scale, move).TransformPoints(p);
			Assert.Equal(new PointF(12, 2), p[0]);
			Vecmath.Invert(move).TransformPoints(p);
			Assert.Equal(new PointF(2, 2), p[0]);
			// The arguments are left as they were.
			Assert.Equal(10f, move.OffsetX);
			Assert.Equal(2f, Vecmath.Length(new PointF(1, 0), scale), 4);
		}

		[Fact]
		public void AHitTestTurnsByTheAngleInDegrees()
		{
			// Turned a quarter, the square right of the origin lies under the point below it.
			TestHitGraphics g = new TestHitGraphics(new PointF(0, 10), null);
			g.RotateTransform(null, 90);
			EmptyDrawOperation square = new EmptyDrawOperation();
			g.FillRectangle(square, null, 5, -5, 10, 10);
			Assert.Same(square, g.Current);
		}

		[Fact]
		public void TimeSliderInvertsOnlyThePartOfTheAreaOnThePicture()
		{
			Bitmap bmp = new Bitmap(4, 2, PixelFormat.Format32bppArgb);
			for (int x = 0; x < 4; x++)
				for (int y = 0; y < 2; y++)
					bmp.SetPixel(x, y, Color.FromArgb(200, 10, 20, 30));
			ImageProcessing.Invert(new RectangleF(-5, 0, 7, 1), bmp);
			Assert.Equal(Color.FromArgb(200, 245, 235, 225), bmp.GetPixel(1, 0));
			Assert.Equal(Color.FromArgb(200, 10, 20, 30), bmp.GetPixel(2, 0));
			Assert.Equal(Color.FromArgb(200, 10, 20, 30), bmp.GetPixel(0, 1));
			// A negative width, frames before the start off the picture, changes nothing.
			ImageProcessing.Invert(new RectangleF(3, 0, -2, 2), bmp);
			Assert.Equal(Color.FromArgb(200, 10, 20, 30), bmp.GetPixel(2, 1));
		}

		[Fact]
		public void ImagesAreDrawnThroughTheTransformAndLaidOverByAlpha()
		{
			Bitmap buffer = new Bitmap(4, 4, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(buffer))
				g.Clear(Color.White);
			Bitmap image = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
			image.SetPixel(0, 0, Color.FromArgb(128, 255, 0, 0));
			Matrix m = new Matrix();
			m.Translate(2, 1);
			ImageDrawing.DrawImageFast(image, buffer, m);
			Color c = buffer.GetPixel(2, 1);
			Assert.Equal(255, c.A);
			Assert.Equal(255, c.R);
			Assert.InRange(c.G, 125, 129);
			Assert.Equal(Color.White.ToArgb(), buffer.GetPixel(1, 1).ToArgb());
			ImageDrawing.DrawImageFastOverwrite(image, buffer, m);
			Assert.Equal(128, buffer.GetPixel(2, 1).A);
		}

		[Fact]
		public void RasterizerTransformsTheQueuedRectangleCorners()
		{
			RenderLib.Program prog = new RenderLib.Program();
			Matrix m = new Matrix();
			m.Translate(10, 20);
			RenderLib.Rasterizer.TransformRectangle(prog, m, 1, 2, 3, 4);
			RenderLib.Rasterizer.Execute(prog);
			PointF[] corners = (PointF[])prog.Variables.Pop();
			Assert.Equal(new PointF[] { new PointF(11, 22), new PointF(14, 22), new PointF(11, 26), new PointF(14, 26) }, corners);
		}
	}
}
