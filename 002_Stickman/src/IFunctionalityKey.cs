/// <summary>
/// Declares one parameterless Run method that returns no result.
/// </summary>
public interface IFunctionalityKey
{
	void Run();
}
