/*
 * Exposes a polygon hit test to the expression calculator: Run unpacks a point and a point
 * collection and returns the result of Vecmath.IsInside as a boxed bool.
 */
using System.Drawing;
using IxlaNex;
using ExpressionLib;
using SvenLib;

namespace Game.Functions
{
    public class IsInsidePolygon: IFunction
    {
        #region IFunction Members

        public string Name
        {
            get { return "IsInsidePolygon"; }
        }

        public string Documentation
        {
            get { return "IsInsidePolygon(point;points) - Returns 1 if point is inside the polygon, else 0."; }
        }

        public object Run(object[] parameters)
        {
            // Arguments are cast directly, so a missing or wrongly typed parameter throws rather
            // than yielding false.
            PointF point = (PointF)parameters[0];
            PointCollection points = (PointCollection)parameters[1];
            if (Vecmath.IsInside(point, points.GetPoints()))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
