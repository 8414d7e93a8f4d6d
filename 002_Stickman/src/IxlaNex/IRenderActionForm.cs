/*
 * Contract between a rendering host and the rendering code. Read-only members supply the frame
 * range, render settings, output folder, document and camera. Settable members receive progress,
 * the preview image and details of the last output.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace IxlaNex {
	public interface IRenderActionForm {
		int StartFrame {get;}
		int EndFrame {get;}
		StickmanRenderInfo	StickmanRenderInfo {get;}
		string				OutputFolder {get;}
		int					RenderBoxWidth {get;set;}
		int					RenderBoxHeight {get;set;}
		int					LastRenderedResolutionWidth {get;set;}
		int					LastRenderedResolutionHeight {get;set;}
		RENDER_TYPE			LastRenderedFormat {get;set;}
		string				LastRenderedFile {get;set;}
		System.Windows.Forms.Control		ProcessBox {get;}
		System.Windows.Forms.Label			ProcessLabel {get;}
		int					PercentDone {get;set;}
		/// <summary>
		/// The shown implementation sets this to false only from its cancel button.
		/// </summary>
		bool				ContinueRender {get;set;}
		StickmanDocument	StickmanDocument {get;}
		string				SelectedCamera {get; set;}
		MatrixElement				DesignCamera {get;}
		Bitmap				PreviewBuffer {set;}
		System.Windows.Forms.Control		PreviewBox {get;}
		void			ProcessRenderingStarted();
		void			ProcessRenderingComplete();
		/// <summary>
		/// A null camera returns the design camera's matrix in the shown implementation.
		/// </summary>
		Matrix			RenderingCamera(string camera, float time);
		bool			UseAntigrain {get; set; }
		
		IClip			Clip {set;}
	}
}
