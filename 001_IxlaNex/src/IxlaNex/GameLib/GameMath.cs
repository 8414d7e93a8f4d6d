/*
 * Static geometry helpers for figures in the game view. They convert rectangles, points and
 * vectors between a figure's local space and its parent space through System.Drawing matrices, in
 * both directions. They also compare rectangles against bounds and push a figure out of colliding
 * rectangles. Figure-to-document and figure-to-screen matrices are built from a GameState's
 * document offset and parent graph, optionally preceded by a camera matrix. The bounding-rect
 * helpers feed these matrices to ToParentRect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex.GameLib
{
    public class GameMath
    {
        public static PointF[] RectToPolygon(RectangleF rect)
        {
            // The corners go top-left, top-right, bottom-right, bottom-left, which is the order
            // PolygonToRect and the transform helpers receive.
            return new PointF[] { 
                new PointF(rect.X, rect.Y), 
                new PointF(rect.X + rect.Width, rect.Y),
                new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                new PointF(rect.X, rect.Y + rect.Height)
            };
        }

        public static RectangleF PolygonToRect(PointF[] ps)
        {
            // Starting from the extreme float values lets the first point set all four bounds. The
            // callers here always pass the four corners from RectToPolygon.
            float minX = Single.MaxValue;
            float minY = Single.MaxValue;
            float maxX = Single.MinValue;
            float maxY = Single.MinValue;
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].X < minX)
                {
                    minX = ps[i].X;
                }
                if (ps[i].Y < minY)
                {
                    minY = ps[i].Y;
                }
                if (ps[i].X > maxX)
                {
                    maxX = ps[i].X;
                }

                if (ps[i].Y > maxY)
                {
                    maxY = ps[i].Y;
                }
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        public static RectangleF ToParentRect(RectangleF rect, Matrix mat)
        {
            // The result is the axis-aligned box around the transformed corners. For example, a
            // 10x10 square rotated 45 degrees comes back about 14.14 wide, so under rotation the
            // box is larger than the shape.
            PointF[] ps = RectToPolygon(rect);
            mat.TransformPoints(ps);
            RectangleF output = PolygonToRect(ps);
            return output;
        }

        public static PointF ToParentPoint(PointF pos, Matrix mat)
        {
            PointF[] ps = new PointF[] { pos };       
            mat.TransformPoints(ps);
            return ps[0];
        }

        public static PointF VecToParentPoint(PointF pos, Matrix mat)
        {
            PointF[] ps = new PointF[] { pos };       
            // TransformVectors ignores the translation part, so this maps directions and
            // distances, not positions.
            mat.TransformVectors(ps);
            return ps[0];
        }

        public static RectangleF ToClientRect(RectangleF rect, Matrix mat)
        {
            PointF[] ps = RectToPolygon(rect);
            // Matrix.Invert changes the matrix in place. The clone keeps the caller's matrix from
            // being inverted as a side effect.
            mat = mat.Clone();
            mat.Invert();
            mat.TransformPoints(ps);
            RectangleF output = PolygonToRect(ps);
            return output;
        }

        public static PointF ToClientPoint(PointF pos, Matrix mat)
        {
            PointF[] ps = new PointF[] { pos };  
            mat = mat.Clone();
            mat.Invert();
            mat.TransformPoints(ps);
            return ps[0];
        }

        public static PointF VecToClientPoint(PointF pos, Matrix mat)
        {
            PointF[] ps = new PointF[] { pos };  
            mat = mat.Clone();
            mat.Invert();
            mat.TransformVectors(ps);
            return ps[0];
        }

        public static RectangleF ExpandRect(RectangleF rect, float offset)
        {
            // The rect grows by offset on every side. For example, (10,10,20,20) with offset 5
            // becomes (5,5,30,30), and a negative offset shrinks it.
            return new RectangleF(
                rect.X - offset,
                rect.Y - offset,
                rect.Width + 2 * offset,
                rect.Height + 2 * offset
                );
        }

        public static RectangleF GameView()
        {
            // The fixed game viewport, 480 by 320 with its origin at zero.
            return new RectangleF(0, 0, 480, 320);
        }

        public static RectangleF BottomSplit(RectangleF rect, float percentY)
        {
            // percentY is an absolute y coordinate, not a fraction. For rect (0,0,480,320) and
            // percentY 200, BottomSplit gives y 200 and height 120, and TopSplit gives y 0 and
            // height 200.
            return new RectangleF(rect.X, percentY, rect.Width, rect.Y + rect.Height - percentY);
        }

        public static RectangleF TopSplit(RectangleF rect, float percentY)
        {
            return new RectangleF(rect.X, rect.Y, rect.Width, percentY - rect.Y);
        }

        public static Matrix MatrixFigureToScreen(GameState state, Matrix cam)
        {
            // Multiply uses the default prepend order. A point therefore goes through the
            // parent-graph matrix first, then the document offset, then the camera.
            Matrix mat = cam.Clone();
            mat.Multiply(state.QuarinoDocument.Offset);
            Matrix temp2 = state.StickmanDocument.ParentGraph.ComputeMatrix(
                state.Name, 
                state.StickmanDocument,
                0);
            mat.Multiply(temp2);
            return mat;
        }

        public static Matrix MatrixFigureToStickmanDocument(GameState state)
        {
            // The same chain without a camera. The offset is cloned so that Multiply does not
            // change the state's own Offset.
            Matrix mat = state.QuarinoDocument.Offset.Clone();
            Matrix temp2 = state.StickmanDocument.ParentGraph.ComputeMatrix(
                state.Name,
                state.StickmanDocument,
                0);
            mat.Multiply(temp2);
            return mat;
        }

        public static RectangleF FigureRectByControlPointsToStickmanDocument(GameState state)
        {
            RectangleF rect = state.ControlPointsBounds();
            Matrix mat = MatrixFigureToStickmanDocument(state);
            return ToParentRect(rect, mat);
        }

        public static RectangleF FigureRectByControlPointsToScreen(GameState state, Matrix cam)
        {
            RectangleF rect = state.ControlPointsBounds();
            Matrix mat = MatrixFigureToScreen(state, cam);
            return ToParentRect(rect, mat);
        }

        public static bool IsInside(RectangleF rect, RectangleF bounds)
        {
            // The comparisons are strict, so a rect that touches or shares an edge with bounds
            // counts as not inside.
            if (rect.X > bounds.X &&
                rect.Y > bounds.Y &&
                rect.X + rect.Width < bounds.X + bounds.Width &&
                rect.Y + rect.Height < bounds.Y + bounds.Height)
            {
                return true;
            }
            return false;
        }

        // Negative means that it's outside bounds:
        public static RectangleF DistanceToInside(RectangleF target, RectangleF rect)
        {
            // The result's fields are gaps, not a rectangle: X is the left gap, Y the top gap,
            // Width the right gap and Height the bottom gap, each measured from rect to target.
            return new RectangleF(
                rect.X - target.X,
                rect.Y - target.Y,
                (target.X + target.Width) - (rect.X + rect.Width),
                (target.Y + target.Height) - (rect.Y + rect.Height)
            );
        }

        public static float InsideDx(RectangleF diff)
        {
            // Turns negative gaps into the shift that brings rect back inside. For target 0..480
            // and rect x -10 width 50, the left gap is -10 and the right gap is 440, so dx is +10.
            return ((diff.X < 0) ? -diff.X : 0) + ((diff.Width < 0) ? diff.Width : 0);
        }

        public static float InsideDy(RectangleF diff)
        {
            return ((diff.Y < 0) ? -diff.Y : 0) + ((diff.Height < 0) ? diff.Height : 0);
        }

        public static void DrawRectangle(Graphics g, Pen pen, RectangleF rect)
        {
            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        // Instead of looping, try directly compute the vector from figure to
        // outside wall.  Let us find the point to point distance.  Positive is outside.
        public static void CollideRectOutsideOnScreenX(GameState state, Matrix cam, RectangleF figureRectOnScreen, params RectangleF[] collideRectsOnScreen)
        {
            PointF distTot = new PointF(0, 0);
            foreach (RectangleF rect in collideRectsOnScreen)
            {
                // For each rect, the figure is pushed back out of whichever side it crossed, as
                // long as it has not passed the rect's centre. For rect x 100 width 40 and figure
                // x 90 width 20, the right edge is at 110 and the centre at 120, so dist1X is -10
                // and dist2X is 10, and the figure moves 10 left.
                float dist1X = rect.X - (figureRectOnScreen.X + figureRectOnScreen.Width);
                float dist2X = rect.X + rect.Width / 2 - (figureRectOnScreen.X + figureRectOnScreen.Width);
                if (dist1X < 0 && dist2X > 0)
                {
                    distTot.X += dist1X;
                }

                dist1X = (rect.X + rect.Width) - figureRectOnScreen.X;
                dist2X = rect.X + rect.Width/2 - figureRectOnScreen.X;
                if (dist1X > 0 && dist2X < 0)
                {
                    distTot.X += dist1X;
                }
            }

            // The summed screen shift is turned into a direction through the inverse camera matrix
            // before it moves the document offset. Only X is ever non-zero before this conversion.
            distTot = VecToClientPoint(distTot, cam);
            state.QuarinoDocument.Offset.Translate(distTot.X, distTot.Y);
        }
    }
}
