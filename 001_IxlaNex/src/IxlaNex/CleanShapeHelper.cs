using System;
using System.Drawing;
using SvenLib;

namespace IxlaNex {
    /// <summary>
    /// Densifies freehand strokes and removes redundant points from shapes.
    /// </summary>
    public class CleanShapeHelper {
        private static float m_insertDrawLength = 25f;      // in original coordinates. We might convert that
        private const float DRAW_INTERVAL_LENGTH = 25f;     // in original coordinates. We might convert that

        /// <summary>
        /// Resamples the drawn path so that output points are spaced by about half of
        /// m_insertDrawLength (12.5 units). The path must contain at least one point. The result
        /// replaces the curve's points.
        /// </summary>
        public static void AddPointsFromDrawPath(PointCollection m_drawPoints, ICurve m_curve) {
            float length = 0f;
            PointF previousPoint = m_drawPoints[0];
            PointCollection points = new PointCollection();
            PointF lastPoint = m_drawPoints[m_drawPoints.Count - 1];
            int drawPointsCount = m_drawPoints.Count;

            points.AddPoint(previousPoint);
            float minLength = m_insertDrawLength / 2f;
            float endFactor = 1f;
            for (int i = 0; i < drawPointsCount; i++) {     // insert new points depending on the draw speed
                PointF pt = m_drawPoints[i];
                length += (float)Vecmath.Length(Vecmath.Subtract(pt, previousPoint));

                if (i == drawPointsCount - 1) {       // last point => make the calculated length bigger, 
                    // At the last point the length counts double, so a short tail still gets a
                    // closing point.
                    endFactor = 2f;                  // that the shape looks smooth at the end point
                }
                if (length * endFactor > minLength) {
                    // For example, an accumulated length of 30 with a minimum of 12.5 inserts 2
                    // evenly spaced points, at 1/2 and 1 of the segment.
                    int insertNumber = Math.Max(1, (int)(length / minLength));
                    float factor = 0f;
                    for (int k = 1; k <= insertNumber; k++) {
                        factor = (float)k / (float)insertNumber;
                        points.AddPoint(Vecmath.Add(previousPoint, Vecmath.Multiply(Vecmath.Subtract(pt, previousPoint), factor)));
                    }
                    length = 0;
                }
                previousPoint = pt;
            }

            m_curve.Points = points;
        }

        /// <summary>
        /// Removes points in place from a shape treated as closed: first near-duplicates, then
        /// points lying almost on a straight line or doubling back.
        /// </summary>
        public static void Clean(PointCollection shape, float margin, float angleMargin) {
            int pointsCount = shape.Count;

            for (int i = 0; i < pointsCount; i++) { // first delete points which are too close to each other
                PointF point1 = shape[i];
                // The modulo wraps the last point onto the first, which makes the shape closed.
                PointF point2 = shape[(i + 1) % pointsCount];
                // Only removes a point when both X and Y differ by more than zero and less than
                // margin; exact duplicates and pairs differing on one axis only are kept.
                if (Math.Abs(point1.X - point2.X) < margin && Math.Abs(point1.X - point2.X) > 0 &&
                    Math.Abs(point1.Y - point2.Y) < margin && Math.Abs(point1.Y - point2.Y) > 0) {
                    shape.RemovePointAt(i);
                    // Stepping back rechecks the same index against its new neighbour after the
                    // removal.
                    i--;
                    pointsCount = shape.Count;
                }
            }

            if (pointsCount > 2) {
                for (int i = 0; i < pointsCount; i++) { // delete points, where the angle is smaller than margin
                    PointF p1 = shape[(i - 1 + pointsCount) % pointsCount];
                    PointF p2 = shape[i];
                    PointF p3 = shape[(i + 1) % pointsCount];

                    float angle = Vecmath.AngleBetween(new PointF(p2.X - p1.X, p2.Y - p1.Y), new PointF(p3.X - p2.X, p3.Y - p2.Y));

                    // Angle near 0 means straight continuation and angle near PI means a reversal;
                    // both remove the middle point here.
                    if (Math.Abs(angle) > ((float)Math.PI - angleMargin) || Math.Abs(angle) < angleMargin) {
                        shape.RemovePointAt(i);
                        i--;
                        pointsCount = shape.Count;
                    }

                }
            }
        }
    } // class CleanShapeHelper
} // namespace IxlaNex
