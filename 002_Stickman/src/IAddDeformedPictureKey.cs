/// <summary>
/// Declares one parameterless AddPicture method that returns nothing.
/// </summary>
public interface IAddDeformedPictureKey
{
	void AddPicture();
}
