/*
 * Divides a radius by Vecmath.Length of the unit x vector under the viewport's standard matrix
 * multiplied with the manager's matrix.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SvenLib;

namespace IxlaNex {
    public class ScaleCircleRadiusInToolHelper {

        public static float NewRadius(ToolManager manager, float radius) {
            Matrix matrix = (Matrix)manager.Viewport.ConnectToStandardMatrix.Clone();
            matrix.Multiply(manager.Matrix);
            return radius /= Vecmath.Length(new PointF(1, 0), matrix);
        }
    }
}
