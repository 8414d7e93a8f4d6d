using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The figure editor's menus and toolbox as a user reaches them: a small figure is built by
	/// double-clicking toolbox items, then every menu item runs on it, each dialog it opens being
	/// answered Cancel, and the work area is painted after each.
	/// </summary>
	public class QuarinoMenuTests
	{
		/// <summary>
		/// Runs body on an STA thread with a shown QuarinoForm and a timer that cancels every
		/// dialog; returns every exception thrown, with the step it came from.
		/// </summary>
		private static List<string> RunOnForm(Action<QuarinoForm, Action<string>> body)
		{
			Assert.True(DemoProtection.Protection(true));
			List<string> errors = new List<string>();
			string step = "";
			Thread thread = new Thread(delegate()
			{
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { errors.Add(step + ": " + e.Exception); };
				Application.ThreadException += onError;
				QuarinoForm form = new QuarinoForm();
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 100;
				closer.Tick += delegate
				{
					List<Form> open = new List<Form>();
					foreach (Form f in Application.OpenForms)
						open.Add(f);
					foreach (Form f in open)
					{
						if (f == form || !f.Visible || f.InvokeRequired)
							continue;
						if (f.Modal)
							f.DialogResult = DialogResult.Cancel;
						else
							f.Close();
					}
				};
				closer.Start();
				try
				{
					form.Show();
					body(form, delegate(string name)
					{
						step = name;
						Application.DoEvents();
						form.RenderBox.Refresh();
						Application.DoEvents();
					});
				}
				catch (Exception e)
				{
					errors.Add(step + ": " + e);
				}
				closer.Stop();
				form.Dispose();
				Application.ThreadException -= onError;
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(120000), "the editor did not finish");
			return errors;
		}

		/// <summary>
		/// Shows the toolbox list holding key with the category buttons, then double-clicks key.
		/// </summary>
		private static void DoubleClickToolboxItem(QuarinoForm form, string key)
		{
			foreach (Control b in form.toolBar.Controls)
			{
				if (!(b is Button))
					continue;
				((Button)b).PerformClick();
				ListView list = null;
				foreach (Control c in form.toolBar.Controls)
					if (c is ListView && c.Visible)
						list = (ListView)c;
				foreach (ListViewItem item in list.Items)
				{
					if (item.Text != key)
						continue;
					item.Selected = true;
					typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
					return;
				}
			}
			throw new Exception("no toolbox item " + key);
		}

		private static void AllItems(Menu menu, List<MenuItem> items)
		{
			foreach (MenuItem item in menu.MenuItems)
			{
				if (item.MenuItems.Count > 0)
					AllItems(item, items);
				else if (item.Text != "-")
					items.Add(item);
			}
		}

		[Fact]
		public void EveryMenuItemRunsOnAFigureBuiltFromTheToolbox()
		{
			List<string> errors = RunOnForm(delegate(QuarinoForm form, Action<string> done)
			{
				foreach (string key in new string[] { "rect", "ellipse", "curve", "point", "matrix", "text", "switch", "bone", "number" })
				{
					DoubleClickToolboxItem(form, key);
					done("add " + key);
				}
				Assert.Equal(7, form.QuarinoDocument.DrawOrderManager.GetChildren().Length);

				List<MenuItem> items = new List<MenuItem>();
				AllItems(form.Menu, items);
				MethodInfo popup = typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic);
				foreach (MenuItem item in items)
				{
					// Exit closes the editor, New Scene starts the program again, and Help and the
					// website open a browser.
					if (item == form.exitMenuItem || item == form.newSceneMenuItem || item == form.helpHelpMenuItem || item == form.websiteMenuItem)
						continue;
					done("before " + item.Text);
					popup.Invoke(item.Parent, new object[] { EventArgs.Empty });
					if (item.Enabled && item.Visible)
						item.PerformClick();
					done(item.Text);
				}
			});
			Assert.True(errors.Count == 0, string.Join("\n", errors.ToArray()));
		}

		[Fact]
		public void TheFirstElementAddedIsUndoneAndRedone()
		{
			int[] counts = new int[3];
			List<string> errors = RunOnForm(delegate(QuarinoForm form, Action<string> done)
			{
				// Nothing was selected before it, so its undo step selects no operation.
				DoubleClickToolboxItem(form, "rect");
				counts[0] = form.QuarinoDocument.DrawOrderManager.GetChildren().Length;
				form.undoMenuItem.PerformClick();
				done("undo");
				counts[1] = form.QuarinoDocument.DrawOrderManager.GetChildren().Length;
				form.redoMenuItem.PerformClick();
				done("redo");
				counts[2] = form.QuarinoDocument.DrawOrderManager.GetChildren().Length;
			});
			Assert.True(errors.Count == 0, string.Join("\n", errors.ToArray()));
			Assert.Equal(new int[] { 1, 0, 1 }, counts);
		}

		[Fact]
		public void ATextFromTheToolboxIsDrawnSavedAndOpenedBack()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".quarino");
			string text = null;
			List<string> errors = RunOnForm(delegate(QuarinoForm form, Action<string> done)
			{
				DoubleClickToolboxItem(form, "text");
				DoubleClickToolboxItem(form, "textBorder");
				foreach (IVariable v in form.QuarinoDocument.Calculator.GetVariables())
				{
					if (v is TextElement)
						((TextElement)v).Text = "Hello";
					if (v is TextBorderElement)
						((TextBorderElement)v).Text = "Hello";
				}
				done("draw");
				Assert.True(form.SaveDocument(file));

				QuarinoForm opened = new QuarinoForm();
				opened.Open(file);
				TextElement read = (TextElement)opened.QuarinoDocument.Calculator["text1"];
				text = read.Text + " " + read.Font.Size + " " + ((TextBorderElement)opened.QuarinoDocument.Calculator["textBorder1"]).Text;
				opened.Dispose();
			});
			Assert.True(errors.Count == 0, string.Join("\n", errors.ToArray()));
			Assert.Equal("Hello 14 Hello", text);
			File.Delete(file);
		}
	}
}
