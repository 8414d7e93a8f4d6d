/*
 * Builds scaling matrices between a fixed 720 by 576 reference frame and the rectangle that
 * Utils.ComputeRenderRect returns for the render box or the back buffer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
    public class Computation
	{
        /// <summary>
        /// Scales reference coordinates to that rectangle's size; for example, a 360 by 288
        /// rectangle gives 0.5 on both axes.
        /// </summary>
        public static Matrix ComputeToolStartMatrix(IStickman app)
        {
            Control renderBox = app.RenderBox;

            RectangleF rect = Utils.ComputeRenderRect(720, 576, renderBox.Width, renderBox.Height);

            Matrix mat = new Matrix();
            mat.Scale(rect.Width / 720, rect.Height / 576);
            return mat;
        }

        /// <summary>
        /// Inverse of ComputeToolStartMatrix: the same 360 by 288 rectangle gives 2 on both axes.
        /// </summary>
        public static Matrix ComputeToolBaseMatrix(IStickman app)
        {
            Control renderBox = app.RenderBox;

            RectangleF rect = Utils.ComputeRenderRect(720, 576, renderBox.Width, renderBox.Height);

            Matrix mat = new Matrix();
            mat.Scale(720 / rect.Width, 576 / rect.Height);
            return mat;
        }

        /// <summary>
        /// Here the back buffer size and the 720 by 576 frame swap roles in the call, and only the
        /// horizontal ratio is computed, then applied to both axes.
        /// </summary>
        public static Matrix ComputeGraphicsScaleTransform(IStickman app)
        {
            int bufferWidth = app.BackBuffer.Width;
            int bufferHeight = app.BackBuffer.Height;
            RectangleF r = Utils.ComputeRenderRect(bufferWidth, bufferHeight, 720, 576);

            float hScale = bufferWidth / r.Width;

            Matrix matrix = new Matrix();
            matrix.Scale(hScale, hScale);
            return matrix;
        }

        /// <summary>
        /// Same computation for an IQuarino host.
        /// </summary>
        public static Matrix ComputeGraphicsScaleTransform(IQuarino app)
        {
            int bufferWidth = app.BackBuffer.Width;
            int bufferHeight = app.BackBuffer.Height;
            RectangleF r = Utils.ComputeRenderRect(bufferWidth, bufferHeight, 720, 576);

            float hScale = bufferWidth / r.Width;

            Matrix matrix = new Matrix();
            matrix.Scale(hScale, hScale);
            return matrix;
        }
	}
}
