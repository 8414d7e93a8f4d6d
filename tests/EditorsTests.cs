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
	/// QuarinoForm is saved and opened again, and the render dialog's start button writes a figure's
	/// frames to a video.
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
		public void AnSvgRectangleWithoutFillImportsOnlyItsBorder()
		{
			string file = TempPath("shape.svg");
			File.WriteAllText(file, "<svg><rect x=\"1\" y=\"2\" width=\"30\" height=\"40\" style=\"fill:none;stroke:rgb(0,0,255)\"/></svg>");
			QuarinoForm form = new QuarinoForm();
			SvgLib.SvgReader.Read(file, form);
			Assert.Single(form.QuarinoDocument.DrawOrderManager.GetChildren());
			Assert.IsType<RectangleBorderElement>(form.QuarinoDocument.Calculator["rectBorder1"]);
		}

		/// <summary>
		/// Picks the property in the variable panel's Edit Expression menu, as its list's context
		/// menu shows it, types code into the code window that opens and presses OK; returns the
		/// window's message when OK leaves it open, which is then cancelled.
		/// </summary>
		private static string EnterExpression(VariableSetControl panel, string property, string code)
		{
			string message = null;
			System.Windows.Forms.Timer typist = new System.Windows.Forms.Timer();
			typist.Interval = 100;
			typist.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					ExpressionCodeForm window = f as ExpressionCodeForm;
					if (window == null || !window.Visible)
						continue;
					typist.Stop();
					window.Code = code;
					foreach (Control c in window.Controls)
						if (c is Button && c.Text == "OK")
							((Button)c).PerformClick();
					if (window.Visible)
					{
						message = window.docLabel.Text;
						window.DialogResult = DialogResult.Cancel;
					}
					return;
				}
			};
			ListView list = null;
			foreach (Control c in panel.Controls)
				if (c is ListView)
					list = (ListView)c;
			foreach (MenuItem menu in list.ContextMenu.MenuItems)
			{
				if (menu.Text != "Edit Expression")
					continue;
				typeof(MenuItem).GetMethod("OnPopup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(menu, new object[] { EventArgs.Empty });
				foreach (MenuItem item in menu.MenuItems)
				{
					if (item.Text != property)
						continue;
					typist.Start();
					item.PerformClick();
					typist.Stop();
					return message;
				}
			}
			throw new Exception("no menu item for " + property);
		}

		[Fact]
		public void AnExpressionTypedForAVariablesPropertyIsKeptOnlyWhenValid()
		{
			Assert.True(DemoProtection.Protection(true));
			QuarinoForm form = new QuarinoForm();
			form.Show();
			form.NewElement(new RectangleElement(), "rect");
			VariableSetControl panel = form.m_variableSetControl;
			panel.SelectVariable("rect1", true);

			Assert.Null(EnterExpression(panel, "X", "rect1.Width / 4"));
			Assert.Equal("rect1.Width / 4", form.QuarinoDocument.Calculator.GetExpression("rect1.X"));

			Assert.Equal("A value is missing", EnterExpression(panel, "X", "1 +"));
			Assert.Equal("rect1.Width / 4", form.QuarinoDocument.Calculator.GetExpression("rect1.X"));
			form.Dispose();
		}

		/// <summary>
		/// Renders frames 0 to 9 of a figure, a sky blue rectangle larger than the whole picture,
		/// at 64 x 48 into folder with the render dialog's start button, in the format at the given
		/// index of its list.
		/// </summary>
		private static RenderForm Render(string folder, int format, int framesPerSecond)
		{
			StickmanRenderInfo info = new StickmanRenderInfo();
			info.RenderWidth = 64;
			info.RenderHeight = 48;
			info.FramesPerSecond = framesPerSecond;
			StickmanDocument doc = new StickmanDocument();
			QuarinoDocument figure = doc.CreateQuarinoDocument(null);
			RectangleElement rectangle = new RectangleElement();
			rectangle.Name = "r";
			rectangle.X = -2000;
			rectangle.Y = -2000;
			rectangle.Width = 4000;
			rectangle.Height = 4000;
			figure.Calculator.AddNew(rectangle);
			figure.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(rectangle));
			AddFigureAction.AddStickman(doc, "man", "", figure);
			RenderForm form = new RenderForm();
			form.StickmanDocument = doc;
			form.StickmanRenderInfo = info;
			form.DesignCamera = new MatrixElement();
			form.StartFrame = 0;
			form.EndFrame = 9;
			form.OutputFolder = folder;
			form.Show();
			form.formatComboBox.SelectedIndex = format;
			form.startButton.PerformClick();
			// The render runs on its own thread and updates the dialog through its message loop.
			DateTime until = DateTime.Now.AddSeconds(60);
			while ((form.LastRenderedFile == null || !form.startButton.Enabled) && DateTime.Now < until)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			form.Close();
			return form;
		}

		[Fact]
		public void TheRenderDialogWritesTheFramesToAVideoInItsFolder()
		{
			string folder = Path.GetDirectoryName(TempPath("unused"));
			RenderForm form = Render(folder, 0, 25);

			string file = Path.Combine(folder, "Animation.avi");
			Assert.Equal(file, form.LastRenderedFile);
			Assert.Equal("100 %", form.ProcessLabel.Text);
			byte[] bytes = File.ReadAllBytes(file);
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
			Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(bytes, 8, 4));
			// Ten frames of 64 x 48 pixels, three bytes each; the middle of the first is the figure's.
			Assert.True(bytes.Length > 10 * 64 * 48 * 3);
			int pixel = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("00db") + 8 + (24 * 64 + 32) * 3;
			Assert.Equal(new byte[] { 235, 206, 135 }, new byte[] { bytes[pixel], bytes[pixel + 1], bytes[pixel + 2] });
		}

		[Fact]
		public void SingleFramesAreNumberedPicturesAtTheChosenRate()
		{
			string folder = Path.GetDirectoryName(TempPath("unused"));
			// Ten frames of the 25 a second timeline at 50 a second give twenty pictures.
			RenderForm form = Render(folder, 2, 50);

			Assert.Equal(Path.Combine(folder, "Animation_0000.png"), form.LastRenderedFile);
			Assert.Equal(20, Directory.GetFiles(folder, "Animation_*.png").Length);
			using (System.Drawing.Bitmap last = new System.Drawing.Bitmap(Path.Combine(folder, "Animation_0019.png")))
			{
				Assert.Equal(64, last.Width);
				Assert.Equal(System.Drawing.Color.FromArgb(135, 206, 235).ToArgb(), last.GetPixel(32, 24).ToArgb());
			}
		}
	}
}
