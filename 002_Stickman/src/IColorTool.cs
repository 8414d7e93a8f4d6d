/*
 * Extends ITool with CopyFrom, which takes another IColorTool as its source.
 */
using System.Drawing.Drawing2D;

using IxlaNex;

public interface IColorTool : ITool
{
	void CopyFrom(IColorTool oldTool);
}
