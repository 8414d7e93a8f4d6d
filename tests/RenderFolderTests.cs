/*
 * Builds each render dialog around a new document, sets its frame range and output folder
 * directly, and shows it non-modally on the test thread. The test then starts the render and
 * checks the file names written into the given folder. RenderAndClose pumps the dialog's messages
 * itself, because no message loop runs for a form that is only shown.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The easy render dialog and the single frames dialog as the animation editor opens them: their
	/// render writes into the folder the editor hands them, next to the document.
	/// </summary>
	public class RenderFolderTests
	{
		private static string NewFolder()
		{
			// Unique per run, so files from earlier runs cannot satisfy the checks.
			string folder = Path.Combine(Path.GetTempPath(), "RenderFolderTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Clicks start and runs the dialog's message loop until the render, on its own thread, is
		/// done; then closes the dialog.
		/// </summary>
		private static void RenderAndClose(Form form, IRenderActionForm control, Button start)
		{
			// The loop exits once a file is reported and start is enabled again, or at the
			// deadline. A timeout does not fail here; the asserts that follow catch it.
			start.PerformClick();
			DateTime until = DateTime.Now.AddSeconds(60);
			while ((control.LastRenderedFile == null || !start.Enabled) && DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			form.Close();
		}

		[Fact]
		public void TheEasyDialogWritesTheMovieIntoTheFolderItWasGiven()
		{
			Assert.True(DemoProtection.Protection(true));
			string folder = NewFolder();
			StickmanDocument doc = new StickmanDocument();
			doc.AnimationInfo.AnimationType = AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE;
			StickmanRenderInfo info = new StickmanRenderInfo();
			info.FramesPerSecond = 25;

			RenderEasyForm form = new RenderEasyForm();
			form.AnimationInfo = doc.AnimationInfo;
			form.StickmanDocument = doc;
			form.StartFrame = 0;
			form.EndFrame = 4;
			form.StickmanRenderInfo = info;
			form.OutputFolder = folder;
			form.DesignCamera = new MatrixElement();
			form.Show();
			// Found by control name anywhere in the form; indexing [0] throws if no control has
			// that name.
			Stickman.SmallMovieRenderControl control = (Stickman.SmallMovieRenderControl)form.Controls.Find("smallMovieRenderControl1", true)[0];
			RenderAndClose(form, control, control.startButton);

			string file = Path.Combine(folder, "Animation.swf");
			Assert.Equal(file, control.LastRenderedFile);
			Assert.True(new FileInfo(file).Length > 0);
			// An .html page is expected beside the movie, named after it.
			Assert.True(File.Exists(file + ".html"));
		}

		[Fact]
		public void TheSingleFramesDialogWritesThePicturesIntoTheFolderItWasGiven()
		{
			Assert.True(DemoProtection.Protection(true));
			string folder = NewFolder();
			StickmanDocument doc = new StickmanDocument();
			StickmanRenderInfo info = new StickmanRenderInfo();
			info.RenderWidth = 64;
			info.RenderHeight = 48;
			info.FramesPerSecond = 25;

			SingleFramesForm form = new SingleFramesForm();
			form.AnimationInfo = doc.AnimationInfo;
			form.StickmanDocument = doc;
			form.StartFrame = 0;
			// Frames 0 to 1 give two pictures, Animation_0000.png and Animation_0001.png.
			// LastRenderedFile is expected to name the first one, 0000.
			form.EndFrame = 1;
			form.StickmanRenderInfo = info;
			form.OutputFolder = folder;
			form.DesignCamera = new MatrixElement();
			form.Show();
			SingleFramesRenderControl control = (SingleFramesRenderControl)form.Controls.Find("SingleFramesRenderControl", true)[0];
			RenderAndClose(form, control, control.startButton);

			Assert.Equal(Path.Combine(folder, "Animation_0000.png"), control.LastRenderedFile);
			Assert.Equal(2, Directory.GetFiles(folder, "Animation_*.png").Length);
		}
	}
}
