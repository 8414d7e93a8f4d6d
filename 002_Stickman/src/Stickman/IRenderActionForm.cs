/*
 * Declares what a render form exposes to rendering code: the document and key manager, a preview
 * control with its bitmap buffer, a ContinueRender flag, a camera matrix by name and time,
 * progress display, and the last render's file, format and resolution.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxlaNex;

namespace Stickman
{
	public interface IRenderActionForm
	{
		StickmanDocument StickmanDocument { get; }
		KeyManager KeyManager { get; }

		Control PreviewBox { get; }
		Bitmap PreviewBuffer { get; set; }

		bool ContinueRender { get; set; }
		Matrix RenderingCamera(string camera, float time);

		int PercentDone {get; set;}
		Label ProcessLabel {get;}
		Control ProcessBox {get;}

		string LastRenderedFile { get; set; }
		RENDER_TYPE LastRenderedFormat { get; set; }
		int LastRenderedResolutionWidth { get; set; }
		int LastRenderedResolutionHeight { get; set; }
		
		void RefreshOpenButton();
	}
}
