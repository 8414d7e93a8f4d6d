/*
 * Holds a body's position, velocity and spin. MoveInternal adds velocity to position and
 * AngleVelocity to Rotation, MoveExternal applies a push, and RotateExternal adds spin from a
 * contact point, using Settings for Elastic and Radius.
 */
using System;
using System.Collections;
using SvenLib;

namespace PhysicsLib
{
    /// <summary>
    /// A moving thing with position, velocity and rotation.
    /// </summary>
    public class ThingBase : IMoveInternal, IMoveExternal
    {
        public float PosX;
        public float PosY;
        public float VelX;
        public float VelY;
        public float AngleVelocity;
        public float Rotation;
        public float DirX;
        public float DirY;
        public Settings Settings;

        public float DeltaTime = 1;

        public ArrayList Positions = new ArrayList();
        public ArrayList Rotations = new ArrayList();

        public virtual void MoveInternal()
        {
            PosX += VelX;
            PosY += VelY;
            Rotation += AngleVelocity;
        }

        public void RotateExternal(float mass, float atX, float atY)
        {
            float x = atX - PosX;
            float y = atY - PosY;

            float dist = Vecmath.Sqrt(x * x + y * y);
            if (dist == 0)
                return;

            float speed = Vecmath.Sqrt(VelX * VelX + VelY * VelY);
            if (speed == 0)
                return;

            // Cross product of the unit velocity and the unit offset to the contact, per unit of
            // radius. Moving along +x at speed 2, with contact offset (0,1) and radius 1, it gives
            // -1, which adds 1 to AngleVelocity when DeltaTime is 1.
            float cross = VelY / speed * x / dist - VelX / speed * y / dist;
            cross /= Settings.Radius;

            AngleVelocity += -cross * DeltaTime;

            // Caps the spin magnitude at speed / Radius and keeps its sign.
            float maxAngleVelocity = speed / Settings.Radius;
            AngleVelocity = Math.Sign(AngleVelocity) * Math.Min(Math.Abs(AngleVelocity), maxAngleVelocity);
        }

        public virtual void MoveExternal(float dx, float dy, float posDeltaTime)
        {
            float elastic = Settings.Elastic;

            // Position moves by the push scaled by Elastic, and velocity by the unscaled push: a
            // push of (2,0) with both times 1 and Elastic 0.5 adds 1 to PosX and 2 to VelX.
            PosX += dx * posDeltaTime * elastic;
            PosY += dy * posDeltaTime * elastic;

            VelX += dx * posDeltaTime * DeltaTime;
            VelY += dy * posDeltaTime * DeltaTime;
        }
    }
}
