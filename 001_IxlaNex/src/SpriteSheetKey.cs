/*
 * Opens the sprite sheet dialog modally. It fills the dialog from the stickman form with a copy of
 * the document, the render info, a frame range, the cameras and a default output folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IxlaNex;

public class SpriteSheetKey : IFunctionalityKey, ISpriteSheetKey
{
	private IStickman m_form;

	public SpriteSheetKey(IStickman form)
	{
		m_form = form;
	}

	public void Run()
	{
	}

	public void OpenForm()
	{
		SpriteSheetForm form = new SpriteSheetForm();
		form.Doc = m_form.StickmanDocument.Copy();
		AnimationInfo animInfo = m_form.StickmanDocument.AnimationInfo;
		form.StickmanRenderInfo = m_form.StickmanInfo;
		form.StartFrame = animInfo.Start;
		if (animInfo.HasEnding)
		{
			form.EndFrame = animInfo.End;
		}
		else
		{
			// Without an animation ending, the range falls back to the preview, so start 10 and
			// length 20 give end frame 29.
			form.EndFrame = m_form.PreviewStart + m_form.PreviewLength - 1;
		}
		if (m_form.ToolType == STICKMAN_TOOL_TYPE.CAMERA)
		{
			form.SelectedCamera = m_form.SelectedCamera;
		}
		form.DesignCamera = m_form.DesignCamera;
		// An unsaved document has no file name, so output defaults to My Documents.
		if (m_form.Filename == null)
		{
			form.OutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		}
		else
		{
			form.OutputFolder = Path.GetDirectoryName(m_form.Filename);
		}
		form.DesignCamera = m_form.DesignCamera;
		form.ShowDialog();
	}
}
