namespace PhysicsLib
{
	/// <summary>
	/// Something that can be pushed by (dx, dy) from outside, scaled by the given time step.
	/// </summary>
	public interface IMoveExternal
	{
		void MoveExternal(float dx, float dy, float posDeltaTime);
	}
}
