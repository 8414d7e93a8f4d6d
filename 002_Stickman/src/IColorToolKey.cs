/// <summary>
/// Declares one method, GetColorTool, which returns an IColorTool.
/// </summary>
public interface IColorToolKey
{
	IColorTool GetColorTool();
}
