 /*
  * On each internal step, applies one constant push, (cos Angle, sin Angle) × Magnitude with Angle
  * in radians, to every ThingBase in Things through MoveExternal; other entries are skipped. For
  * example, Angle π/2 with Magnitude 2 pushes by about (0, 2).
  */
 using System;

namespace PhysicsLib
{
    public class Gravity : IMoveInternal
    {
        public object[] Things;
        public float Angle;
        public float Magnitude;

        #region IMoveInternal Members

        public void MoveInternal()
        {
            float dx = (float)Math.Cos(Angle) * Magnitude;
            float dy = (float)Math.Sin(Angle) * Magnitude;

            {
                ThingBase t;

                for ( int i = 0; i < Things.Length; i++ )
                {
                    t = Things[i] as ThingBase;

                    if ( t != null )
                        t.MoveExternal(dx, dy, t.DeltaTime);
                }
            }
        }

        #endregion
    }
}
