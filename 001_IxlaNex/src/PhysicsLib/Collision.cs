/*
 * Computes a redirected momentum from p and P as cos·share + sin·p, where share = (P - p)/(n - 1)
 * and cos and sin belong to the angle between p and share. With n 1 it returns p; with a zero
 * share it returns p; with a zero p it returns the share.
 */
using System.Drawing;
using SvenLib;

namespace PhysicsLib
{
    public class Collision
    {
        /// <summary>
        /// Computes the new momentum for collision
        /// </summary>
        /// <param name="p">The vector we intend to throw</param>
        /// <param name="P">Where we hit</param>
        /// <param name="n">Number of others</param>
        /// <returns>The momentum that hits us back</returns>
        public static PointF CollisionMomentum(PointF p, PointF P, int n)
        {
            if (n-1 == 0)
            {
                return p;
            }
            float x2 = P.X-p.X;
            float y2 = P.Y-p.Y;
            x2 /= (n-1);
            y2 /= (n-1);

            float div2 = ( float ) Vecmath.Sqrt ( p.X * p.X + p.Y * p.Y );
            float newDiv2  = ( float ) Vecmath.Sqrt ( x2 * x2 + y2 * y2 );

            if (newDiv2 == 0)
            {
                return p;
            }
            if (div2 == 0)
            {
                return new PointF(x2, y2);
            }

            float u0 = p.X / div2;
            float u1 = p.Y / div2;

            float v0 = x2 / newDiv2;
            float v1 = y2 / newDiv2;

            float radcos = u0 * v0 + u1 * v1;
            float controlCoef = 1;

            radcos = radcos*controlCoef;

            float sin = 1 - radcos * radcos;
            // Float rounding can push cos slightly above 1, which makes 1 - cos² slightly
            // negative; taking the absolute value keeps the square root real.
            sin = sin<0?-sin:sin;
            sin = (float)Vecmath.Sqrt(sin);
            float controlCoef1 = 1;

            sin = sin*controlCoef1;

            // For p (1,0), P (1,2) and n 2, the share is (0,2), cos is 0 and sin is 1, giving
            // (1,0). With P (3,0) instead, the share is (2,0), cos is 1 and sin is 0, giving
            // (2,0).
            float newX = radcos*x2 + sin * p.X;
            float newY = radcos*y2 + sin * p.Y;



            return new PointF(newX, newY);
        }
    }
}
