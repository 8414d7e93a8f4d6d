namespace PhysicsLib
{
	/// <summary>
	/// Something that advances itself by one physics step: a thing, or a rule such as gravity or
	/// collision that moves the things it holds.
	/// </summary>
	public interface IMoveInternal
	{
		void MoveInternal();
	}
}
