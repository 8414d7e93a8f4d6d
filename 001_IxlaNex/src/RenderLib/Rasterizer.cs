/*
 * Records and runs rasterization steps, using a Program as a stack machine. TransformRectangle
 * pushes a rectangle, then a matrix, then the opcode. Execute pops one opcode; for
 * OP_TRANSFORM_RECTANGLE it pops the matrix and the rectangle and pushes the four transformed
 * corners onto Variables.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace RenderLib
{
    /// <summary>
    /// A set of rasterization functions
    /// </summary>
    public unsafe class Rasterizer
    {
        public const int OP_TRANSFORM_RECTANGLE = 0;

        public static void Execute(Program prog)
        {
            // Pop on an empty Instructions stack throws InvalidOperationException; an unknown
            // opcode is consumed and does nothing else.
            int curInstr = prog.Instructions.Pop();

            if (curInstr == OP_TRANSFORM_RECTANGLE)
            {
                // Pops the matrix first because TransformRectangle pushed it last, after the
                // rectangle.
                Matrix matrix = ( Matrix ) prog.Variables.Pop();
                RectangleF r = ( RectangleF )prog.Variables.Pop();

                // Corners are stored as a PointF[] in top-left, top-right, bottom-left,
                // bottom-right order.
                PointF [] arr = new PointF[] { new PointF(r.X, r.Y), new PointF(r.X+r.Width, r.Y), new PointF(r.X, r.Y+r.Height), new PointF(r.X+r.Width, r.Y+r.Height)};
                matrix.TransformPoints(arr);

                prog.Variables.Push(arr);
            }
        }

        public static void TransformRectangle(Program prog, Matrix matrix, float x, float y, float w, float h)
        {
            prog.Variables.Push(new RectangleF (x, y, w, h));
            prog.Variables.Push(matrix);
            prog.Instructions.Push(OP_TRANSFORM_RECTANGLE);
        }

        public static void FillEllipse(Matrix matrix, Bitmap dest, QuarinoSolidBrush brush, float x, float y, float w, float h)
        {
            Program p = new Program();

            TransformRectangle(p, matrix, x, y, w, h);
        }
    }
}
