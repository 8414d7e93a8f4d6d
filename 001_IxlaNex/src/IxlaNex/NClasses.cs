/*
 * RENDER_TYPE numbers the output formats from 1. IRenderActionForm exposes what a render reads and
 * updates: document, clip, camera matrix per time, progress, preview and the last render's
 * settings.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace IxlaNex
{
	public enum RENDER_TYPE 
	{
		/// <summary>
		/// Numbering starts at 1, so a zero-valued RENDER_TYPE matches no member.
		/// </summary>
		AVI=1,
		SWF=2,
		SINGLE_FRAMES =3
	}

	public interface IRenderActionForm
	{
		StickmanDocument StickmanDocument {get;}
		IClip Clip {get;}
		bool UseAntigrain {get;}
		Control PreviewBox {get;}
		System.Drawing.Bitmap PreviewBuffer {get; set;}
		bool ContinueRender {get; set;}
		System.Drawing.Drawing2D.Matrix RenderingCamera(string camera, float time);
		int PercentDone {get; set;}
		Label ProcessLabel {get;}
		Control ProcessBox {get;}
		string LastRenderedFile {get; set;}
		RENDER_TYPE LastRenderedFormat {get; set;}
		int LastRenderedResolutionWidth {get; set;}
		int LastRenderedResolutionHeight {get; set;}
		void RefreshOpenButton();
		void ProcessRenderingStarted();
		void ProcessRenderingComplete();
	}
}
