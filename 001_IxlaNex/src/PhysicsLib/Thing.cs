/*
 * A Thing whose CollisionType is CONTROL_POINTS ignores pushes, and on each internal step it
 * recomputes its Doc instead of moving by velocity. Any other type behaves as ThingBase.
 */
namespace PhysicsLib
{
    public class Thing : ThingBase, IMoveInternal
    {
        #region IMoveInternal Members

        public override void MoveInternal()
        {
            if (Settings.CollisionType == Settings.CONTROL_POINTS)
            {
                Settings.Doc.Compute();
            }
            else
            {
                base.MoveInternal();
            }
        }

        public override void MoveExternal(float dx, float dy, float posDeltaTime)
        {
            if (Settings.CollisionType == Settings.CONTROL_POINTS)
                return;
            base.MoveExternal(dx, dy, posDeltaTime);
        }

        #endregion

        public float ScaleX;
        public float ScaleY;
    }
}
