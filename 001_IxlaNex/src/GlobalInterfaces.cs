/*
 * Contracts declared in the global namespace and shared across the program. They cover key objects
 * that add pictures, run a feature, render Flash output frame by frame or open a sprite sheet
 * form. They also cover objects with a settable rectangle, elements that compute a float, binary
 * save and read against a stream, a read-only time source, and named variables that copy
 * themselves or copy from another variable.
 */
using System.Drawing;
using System.IO;

public interface IAddDeformedPictureKey
{
	void AddPicture();
}

public interface IFunctionalityKey
{
	void Run();
}

public interface IRectangle
{
	RectangleF Rectangle
	{
		get;
		set;
	}
}

public interface IRenderFlashKey
{
	FlashLib.Swf GetSwf(string file, int startFrame, int endFrame, int width, int height, int framesPerSecond, Color backColor);
	void StartRender(string file, int startFrame, int endFrame, RectangleF renderRect, IxlaNex.StickmanRenderInfo stickmanInfo, Color backColor);
	IxlaNex.IGraphics BeginFrame();
	void EndFrame();
	void EndRender();
}

public interface ISimulateElement
{
	float Compute();
}

public interface ISpriteSheetKey
{
	void OpenForm();
}

public interface IStreamSave
{
	void Save(object sender, BinaryWriter w);
	void Read(object sender, BinaryReader r);
}

public interface ITimeServer
{
	double Time
	{
		get;
	}
}

public interface IVariable
{
	string Name
	{
		get;
		set;
	}
	IVariable Copy();
	void CopyFrom(IVariable variable);
}

public interface IVariableReferencePropertyUsage
{
	string[] GetDependices(System.Type type);
}
