using System;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// Holds the video export filter and the helper that writes an HTML page embedding an exported
	/// SWF.
	/// </summary>
	public class RenderAction
	{
		#region Video 
		/// <summary>
		/// Save-dialog filter pairs of label and pattern, separated by '|'. The pattern order sets
		/// the filter index.
		/// </summary>
		public const string VIDEO_FILTER="MPEG-4 (*.mp4)|*.mp4|"+
										"Video for Windows (*.avi)|*.avi|"+
										"QuickTime (*.mov)|*.mov|"+
										"MPEG (*.mpeg)|*.mpeg|"+
										"Flash Video (*.flv)|*.flv|"+
										"ASF (*.asf)|*.asf|"+
										"M4V (*.m4v)|*.m4v|"+
										"VOB (*.vob)|*.vob|"+
										"Flash (*.swf)|*.swf";


		#endregion

		#region Flash 
		/// <summary>
		/// Writes a UTF-8 HTML file next to the SWF that references it by file name only, so both
		/// files must stay in the same folder. Returns the path of the HTML file.
		/// </summary>
		private static string GenerateFlashHtml(string file,int width,int height)
		{
			string name=Path.GetFileName(file);
			StreamWriter writer=new StreamWriter(file+".html",false,System.Text.Encoding.UTF8);
			writer.WriteLine("<html><body bgcolor=\"#555555\">");
			writer.WriteLine("<!-- Include the source code below in your page: -->");
			writer.WriteLine("<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\" width=\""+width+"\" height=\""+height+"\">\r\n<param name=\"movie\" value=\""+name+"\" />\r\n<param name=\"quality\" value=\"high\" />\r\n<embed src=\""+name+"\" quality=\"high\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" type=\"application/x-shockwave-flash\" width=\""+width+"\" height=\""+height+"\"></embed>\r\n</object>");
			writer.WriteLine("<!-- End of source code -->");
			writer.WriteLine("<p>To get source code, right-click and choose \"View Source\".</p>");
			writer.WriteLine("</body></html>");
			writer.Close();
			return file+".html";
		}
		#endregion

		#region Render
		/// <summary>
		/// Renders the frames startFrame to endFrame of the form's animation (25 frames a second)
		/// at framesPerSecond into one file: an AVI video, a SWF movie with its HTML page, or
		/// numbered PNG pictures.
		/// output is the file to write, or a folder (none: the personal folder) that gets
		/// "Animation" with the format's extension. Runs on the caller's thread; the form's
		/// progress, preview and buttons are updated on the owner's thread, and clearing
		/// ContinueRender stops after the current frame.
		/// </summary>
		public static void Render(IRenderActionForm form, Form owner, int startFrame, int endFrame, RENDER_TYPE type, int width, int height, int framesPerSecond, string output, string camera)
		{
			Render(form, owner, startFrame, endFrame, type, width, height, framesPerSecond, output, camera, true);
		}

		public static void Render(IRenderActionForm form, Form owner, int startFrame, int endFrame, RENDER_TYPE type, int width, int height, int framesPerSecond, string output, string camera, bool compress)
		{
			string file = OutputFile(type, output);
			Color backColor = Color.White;
			form.ContinueRender = true;
			form.PercentDone = 0;
			OnOwner(owner, new RefreshDelegate(form.ProcessRenderingStarted));

			// The same rounding-up rescale from 25 frames a second as the Flash export.
			int numOfFrames = (int)Math.Ceiling((endFrame - startFrame + 1) * (framesPerSecond / 25f));
			AviFile.AviWriter avi = null;
			FlashLib.Swf swf = null;
			if (type == RENDER_TYPE.AVI)
			{
				avi = new AviFile.AviWriter();
				avi.Open(file, framesPerSecond, compress, owner);
			}
			else if (type == RENDER_TYPE.SWF)
			{
				IRenderFlashKey key = new RenderFlashKey((IStickman)null);
				swf = key.GetSwf(file, startFrame, endFrame, width, height, framesPerSecond, backColor);
			}
			string firstFile = file;
			try
			{
				for (int index = 0; index < numOfFrames && form.ContinueRender; index++)
				{
					float time = startFrame + index * 25f / framesPerSecond;
					Bitmap buffer = new Bitmap(width, height, PixelFormat.Format24bppRgb);
					Bitmap mask = new Bitmap(width, height, PixelFormat.Format24bppRgb);
					RenderAnimationHelper renderer = new RenderAnimationHelper();
					if (form.StickmanDocument != null) renderer.Step1_SetAnimation(form.StickmanDocument);
					else
					{
						form.Clip.CurrentTime = time / 25f;
						renderer.Step1_SetClip(form.Clip);
					}
					renderer.Step2_SetHighQuality(true);
					renderer.Step3_SetResolution(width, height);
					renderer.Step4_SetBitmaps(buffer, mask);
					if (swf != null) renderer.Step4_SetSwf(swf);
					renderer.Step5_SetBackColor(backColor);
					renderer.Step6_RenderAllFigures();
					if (form.StickmanDocument != null) renderer.Step7_SetFrame(time);
					renderer.Step8_SetCameraTransform(form.RenderingCamera(camera, time));
					renderer.Step9_Render();

					if (avi != null) avi.AddFrame(buffer);
					else if (swf != null) swf.ShowFrame();
					else
					{
						string frameFile = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + index.ToString("0000") + ".png");
						if (index == 0) firstFile = frameFile;
						buffer.Save(frameFile, ImageFormat.Png);
					}
					mask.Dispose();
					Bitmap old = form.PreviewBuffer;
					form.PreviewBuffer = buffer;
					if (old != null) old.Dispose();
					form.PercentDone = (index + 1) * 100 / numOfFrames;
					OnOwner(owner, new RefreshDelegate(delegate { form.ProcessLabel.Text = form.PercentDone + " %"; form.PreviewBox.Refresh(); form.ProcessBox.Refresh(); }));
				}
			}
			finally
			{
				if (avi != null) avi.Close();
				if (swf != null) swf.StopGenerate();
			}
			if (swf != null) GenerateFlashHtml(file, width, height);
			form.LastRenderedFile = firstFile;
			form.LastRenderedFormat = type;
			form.LastRenderedResolutionWidth = width;
			form.LastRenderedResolutionHeight = height;
			OnOwner(owner, new RefreshDelegate(form.RefreshOpenButton));
			OnOwner(owner, new RefreshDelegate(form.ProcessRenderingComplete));
		}

		/// <summary>
		/// The file a render writes: output itself, or "Animation" with the format's extension in
		/// the folder output names (none: the personal folder).
		/// </summary>
		private static string OutputFile(RENDER_TYPE type, string output)
		{
			if (output != null && output.Length > 0 && !Directory.Exists(output))
				return output;
			string folder = output != null && output.Length > 0 ? output : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string extension = type == RENDER_TYPE.AVI ? ".avi" : type == RENDER_TYPE.SWF ? ".swf" : ".png";
			return Path.Combine(folder, "Animation" + extension);
		}

		/// <summary>
		/// Runs refresh on the owner's thread when the render runs on another one.
		/// </summary>
		private static void OnOwner(Form owner, RefreshDelegate refresh)
		{
			if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
				owner.Invoke(refresh);
			else
				refresh();
		}
		#endregion

		#region Refresh Delegate
		private delegate void RefreshDelegate();
		#endregion
	}
}
