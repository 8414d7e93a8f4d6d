 /*
  * Carries the per-body parameters read by ThingBase and the movers: CollisionType, the Elastic
  * factor that scales position pushes, Mass and Radius.
  */
 using System;
using IxlaNex;

namespace PhysicsLib
{
    public class Settings
    {
        public const int SPHERE = 0;
        public const int CONTROL_POINTS = 1;

        public String Figure;
        public QuarinoDocument Doc;

        public Settings()
        {
        }
        
        public int CollisionType;
        public float Elastic = 0.5f;
        public float Mass;
        public float Radius;
    }
}
