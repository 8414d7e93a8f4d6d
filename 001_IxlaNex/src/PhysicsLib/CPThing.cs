/*
 * Ties a ThingBase body to a PointElement that lives in another coordinate space: Matrix maps the
 * point's position into the body's space, and InvertedMatrix maps the body's position back. Each
 * internal step pulls the body's velocity toward the mapped point, lets ThingBase advance it, and
 * then writes the body's position back into Point.Pos. A point whose PointState is LOCKED takes
 * neither internal steps nor external pushes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
namespace PhysicsLib
{
    public class CPThing : ThingBase
    {
        public PointElement Point;
        public Matrix Matrix;
        public Matrix InvertedMatrix;

        public PointF TransformedPosition
        {
            get
            {
                PointF [] pos = new PointF[] {
                    new PointF ( Point.Pos.X, Point.Pos.Y )
                };
                Matrix.TransformPoints(pos);

                return new PointF(pos[0].X, pos[0].Y);
            }
            set
            {
                PointF [] pos = new PointF[] {
                    value
                };
                // Getting right after setting returns the value only when InvertedMatrix undoes
                // Matrix.
                InvertedMatrix.TransformPoints(pos);

                Point.Pos = pos[0];
            }
        }

        public override void MoveInternal()
        {
            if ( Point.PointState == PointElement.POINT_STATE.LOCKED )
                return;

            UpdatePos ( 0, 0, float.NaN, float.NaN );
        }

        private void UpdatePos ( float dx, float dy, float atX, float atY )
        {
            PointF[] pos = new PointF[] {
                    new PointF ( Point.Pos.X, Point.Pos.Y )
                };
            Matrix.TransformPoints(pos);

            float dx1 = DeltaTime*1; 
            // The pull grows with the gap and with DeltaTime squared: with DeltaTime 1, a mapped
            // point at X 10 and PosX 4 add 6 to VelX.
            VelX += (pos[0].X - PosX )*dx1 * DeltaTime;
            VelY += (pos[0].Y - PosY )*dx1 * DeltaTime;
            
            base.MoveInternal();

            float frction = 1;
            VelX *= frction;
            VelY *= frction;

            base.MoveInternal();

            PointF[] pos2 = new PointF[] {
                    new PointF ( PosX, PosY )
                };

            pos2[0].X = PosX;
            pos2[0].Y = PosY;
            // Maps the moved body position back into the point's space, so Point.Pos follows PosX
            // and PosY.
            InvertedMatrix.TransformPoints(pos2);

            Point.Pos = pos2[0];
        }

        public override void MoveExternal(float dx, float dy, float posDeltaTime)
        {
            if (Point.PointState == PointElement.POINT_STATE.LOCKED)
                return;
            base.MoveExternal(dx, dy, posDeltaTime);
        }
    }
}
