/*
 * GetSwf returns a Swf for a frame range, size, frame rate and background color; the other methods
 * stage a render, and BeginFrame yields an IGraphics.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using IxlaNex;
using FlashLib;

public interface IRenderFlashKey
{
	Swf GetSwf(string file, int startFrame, int endFrame, int width, int height, int framesPerSecond, Color backColor);
		
	void StartRender(string file, int startFrame, int endFrame, RectangleF renderRect, StickmanRenderInfo stickmanInfo, Color backColor);
	
	IGraphics BeginFrame();
	
	void EndFrame();
	
	void EndRender();
}
