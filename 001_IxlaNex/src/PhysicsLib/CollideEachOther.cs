/*
 * Resolves overlaps between pairs of round bodies and then exchanges spin between them.
 * MoveInternal checks each pair of ThingBase entries in Things once and pushes overlapping ones
 * apart along the line between their centres, moving each in inverse proportion to its mass. It
 * also collects a spin correction per body in ra, with a count in raCount. A second pass sets each
 * touched body's AngleVelocity to the average of its corrections. It then pushes the body along
 * its velocity by the change in AngleVelocity times its radius.
 */
using SvenLib;

namespace PhysicsLib
{
    /// <summary>
    /// This mover causes two things to collide elastically with each other 
    /// and rotates them based on their collision.
    /// </summary>
    public class CollideEachOther : IMoveInternal
    {
        public object [] Things;

        #region IMoveInternal Members

        public void MoveInternal()
        {
            ThingBase thing1, thing2;

            int n = Things.Length;

            float [] ra = new float[n];
            int [] raCount = new int[n];

            for ( int i = 0; i < n; i++ )
            {
                thing1 = Things[i] as ThingBase;

                if ( thing1 != null )
                {
                    // collision
                    for ( int j = i+1; j < n; j++ )
                    {
                        if ( i != j )
                        {
                            thing2 = Things[j] as ThingBase;

                            // Bodies that share one Settings object (a reference comparison) are
                            // never pushed against each other.
                            if ( thing2 != null && thing1.Settings != thing2.Settings )
                            {
                                float dx = thing1.PosX - thing2.PosX;
                                float dy = thing1.PosY - thing2.PosY;

                                float dist = Vecmath.Sqrt(dx*dx+dy*dy);

                                // Two things at the same position give dist 0 and have no
                                // direction to be pushed along, so they are skipped.
                                if ( dist > 0 && dist < thing1.Settings.Radius + thing2.Settings.Radius )
                                {
                                    // Scales the unit direction from thing2 to thing1 by the
                                    // overlap. For example, centres (0,0) and (3,4) with radii 3
                                    // and 4 give dist 5, overlap 2 and a push of (-1.2,-1.6) for
                                    // thing1.
                                    dx = dx / dist * ( thing1.Settings.Radius + thing2.Settings.Radius - dist );
                                    dy = dy / dist * ( thing1.Settings.Radius + thing2.Settings.Radius - dist );
                                    
                                    float mass = thing1.Settings.Mass + thing2.Settings.Mass;

                                    // Each body moves by the other's share of the total mass, so
                                    // the heavier one moves less: masses 1 and 3 give thing1 0.75
                                    // and thing2 0.25 of the push.
                                    float m1 = thing2.Settings.Mass / mass;
                                    float m2 = thing1.Settings.Mass / mass;

                                    // Difference of the surface speeds (angle velocity times
                                    // radius); each side turns it back into an angle velocity
                                    // using its own radius.
                                    float diff = thing1.AngleVelocity * thing1.Settings.Radius - thing2.AngleVelocity * thing2.Settings.Radius;

                                    ra[i] += m1 * ( diff ) / thing1.Settings.Radius;
                                    ra[j] += -m2 * ( diff ) / thing2.Settings.Radius;
                                    raCount[i]++;
                                    raCount[j]++;

                                    thing1.MoveExternal( dx * m1, dy * m1, thing1.DeltaTime );
                                    thing2.MoveExternal( -dx * m2, -dy * m2, thing2.DeltaTime );
                                }
                            }
                        }
                    }
                }
            }

            for ( int i = 0; i < n; i++ )
            {
                if ( raCount[i] > 0 )
                {
                    thing1 = Things[i] as ThingBase;

                    if ( thing1 != null )
                    {
                        float val = thing1.AngleVelocity - ( ra[i] / raCount[i] );
                        thing1.AngleVelocity = (ra[i] / raCount[i]);

                        float div = Vecmath.Sqrt(thing1.VelX * thing1.VelX +
                            thing1.VelY * thing1.VelY );
                        if (div > 0)
                            thing1.MoveExternal(thing1.VelX / div *  val * thing1.Settings.Radius,
                                thing1.VelY / div * val * thing1.Settings.Radius, thing1.DeltaTime);
                    }
                }
            }
        }

        #endregion
    }
}
