using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The figure editor and the render dialog as the program runs them: a figure edited through
	/// QuarinoForm is saved and opened again, and the render dialog's start button writes a video.
	/// </summary>
	public class EditorsTests
	{
		private static string TempPath(string name)
		{
			string folder = Path.Combine(Path.GetTempPath(), "EditorsTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, name);
		}

		[Fact]
		public void AFigureEditedInTheFigureEditorSavesAndOpensBack()
		{
			string file = TempPath("figure.quarino");
			QuarinoForm form = new QuarinoForm();
			RectangleElement rectangle = new RectangleElement();
			rectangle.Width = 30;
			rectangle.Height = 40;
			// What the toolbar's new element handler does: name it, add it and draw it.
			form.NewElement(rectangle, "Rectangle");
			Assert.True(form.SaveDocument(file));

			QuarinoForm opened = new QuarinoForm();
			opened.Open(file);
			RectangleElement read = (RectangleElement)opened.QuarinoDocument.Calculator[rectangle.Name];
			Assert.Equal(40f, read.Height);
			Assert.Single(opened.QuarinoDocument.DrawOrderManager.GetChildren());
		}

		[Fact]
		public void TheRenderDialogWritesTheFramesToAVideoInItsFolder()
		{
			string folder = Path.GetDirectoryName(TempPath("unused"));
			StickmanRenderInfo info = new StickmanRenderInfo();
			info.RenderWidth = 64;
			info.RenderHeight = 48;
			RenderForm form = new RenderForm();
			form.StickmanDocument = new StickmanDocument();
			form.StickmanRenderInfo = info;
			form.DesignCamera = new MatrixElement();
			form.StartFrame = 0;
			form.EndFrame = 9;
			form.OutputFolder = folder;
			form.Show();
			form.startButton.PerformClick();
			// The render runs on its own thread and updates the dialog through its message loop.
			DateTime until = DateTime.Now.AddSeconds(60);
			while ((form.LastRenderedFile == null || !form.startButton.Enabled) && DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			form.Close();

			string file = Path.Combine(folder, "Animation.avi");
			Assert.Equal(file, form.LastRenderedFile);
			byte[] bytes = File.ReadAllBytes(file);
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
			Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(bytes, 8, 4));
			// Ten frames of 64 x 48 pixels, three bytes each.
			Assert.True(bytes.Length > 10 * 64 * 48 * 3);
		}
	}
}
