/*
 * Writes a stickman animation to a SWF file. StartRender opens the Swf; then each frame calls
 * BeginFrame, draws through the returned graphics, and calls EndFrame; EndRender finally stops
 * generation. StartRender must come first because BeginFrame reads the fields it sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

public class RenderFlashKey : IFunctionalityKey, IRenderFlashKey
{
	private FlashLib.Swf m_swf;

	private RectangleF m_renderRect;

	private StickmanRenderInfo m_stickmanInfo;

	public RenderFlashKey(IStickman form)
	{
	}

	public void Run()
	{
	}

	public void EndRender()
	{
		if (m_swf != null)
		{
			m_swf.StopGenerate();
		}
	}

	public void StartRender(string file, int startFrame, int endFrame, RectangleF renderRect, StickmanRenderInfo stickmanInfo, Color backColor)
	{
		m_stickmanInfo = stickmanInfo;
		m_swf = new FlashLib.Swf();
		// The inclusive frame range is scaled by FramesPerSecond/25 and rounded up, so frames 0 to
		// 49 at 30 fps give 50 × 1.2 = 60.
		int numOfFrames = (int)Math.Ceiling((double)((endFrame - startFrame + 1) * ((float)stickmanInfo.FramesPerSecond / 25f)));
		m_swf.StartGenerate(file, new Size(stickmanInfo.RenderWidth, stickmanInfo.RenderHeight), stickmanInfo.FramesPerSecond, numOfFrames);
		m_swf.SetBackground(backColor);
		m_renderRect = renderRect;
	}

	public IGraphics BeginFrame()
	{
		// The render rectangle is scaled to the output width, so 640 / 320 gives 2, and its corner
		// is shifted to the origin.
		float density = (float)m_stickmanInfo.RenderWidth / m_renderRect.Width;
		m_swf.Transform.Scale(density, density);
		m_swf.Transform.Translate(0f - m_renderRect.X, 0f - m_renderRect.Y);
		return new SwfGraphics(m_swf, null, density, 0f, m_swf.Transform.Clone());
	}

	public void EndFrame()
	{
		// Pending window messages are handled before each frame is written.
		Application.DoEvents();
		m_swf.ShowFrame();
	}

	public FlashLib.Swf GetSwf(string file, int startFrame, int endFrame, int width, int height, int framesPerSecond, Color backColor)
	{
		// The setup matches StartRender, but this Swf is not stored, so EndRender will not stop
		// it.
		FlashLib.Swf swf = new FlashLib.Swf();
		int numOfFrames = (int)Math.Ceiling((double)((endFrame - startFrame + 1) * ((float)framesPerSecond / 25f)));
		swf.StartGenerate(file, new Size(width, height), framesPerSecond, numOfFrames);
		swf.SetBackground(backColor);
		return swf;
	}
}
