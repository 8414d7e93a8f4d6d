/*
 * Drives the figure editor through its own event paths on a dedicated STA thread. RunOnForm shows
 * a QuarinoForm and starts a 100 ms timer that cancels modal dialogs and closes other visible
 * forms. It hands the test body a done callback that names the step, pumps messages and repaints
 * the work area. Exceptions from the message loop and from the body are collected with the last
 * step name, and each test asserts that none came. Toolbox items and mouse drags are sent through
 * reflected protected handlers, and handle positions are read back from a screenshot of the render
 * box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
			// Protection(true) must return true before any form is built, or the test stops here.
			Assert.True(DemoProtection.Protection(true));
			List<string> errors = new List<string>();
			// Shared with the handlers below and set by done before it pumps messages. An error
			// thrown while an item is being clicked is therefore tagged "before <item>".
			string step = "";
			Thread thread = new Thread(delegate()
			{
				// Application.ThreadException receives exceptions from event handlers that the
				// message loop would otherwise show in its own error dialog. The handler is
				// removed again at the end so it stops adding to this list.
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { errors.Add(step + ": " + e.Exception); };
				Application.ThreadException += onError;
				QuarinoForm form = new QuarinoForm();
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 100;
				closer.Tick += delegate
				{
					// Copied first because closing a form changes Application.OpenForms while it
					// is being enumerated.
					List<Form> open = new List<Form>();
					foreach (Form f in Application.OpenForms)
						open.Add(f);
					foreach (Form f in open)
					{
						// Skips the editor itself, hidden forms and forms owned by another thread.
						if (f == form || !f.Visible || f.InvokeRequired)
							continue;
						// Setting DialogResult on a modal form ends its ShowDialog with Cancel.
						// Other forms are simply closed.
						if (f.Modal)
							f.DialogResult = DialogResult.Cancel;
						else
							f.Close();
					}
				};
				closer.Start();
				try
				{
					// Show, not ShowDialog, so the body runs directly on this thread. The timer
					// only ticks while done pumps messages or while a dialog's own modal loop
					// runs.
					form.Show();
					body(form, delegate(string name)
					{
						step = name;
						// Queued events are handled first, Refresh then paints synchronously, and
						// the second DoEvents handles whatever the paint queued.
						Application.DoEvents();
						form.RenderBox.Refresh();
						Application.DoEvents();
					});
				}
				catch (Exception e)
				{
					// A failed Assert inside the body lands here too, ending the remaining steps
					// but reported like any other error.
					errors.Add(step + ": " + e);
				}
				closer.Stop();
				form.Dispose();
				Application.ThreadException -= onError;
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// After 120 seconds the test fails even though the editor thread may still be running.
			Assert.True(thread.Join(120000), "the editor did not finish");
			return errors;
		}

		/// <summary>
		/// Shows the toolbox list holding key with the category buttons, then double-clicks key.
		/// </summary>
		private static void DoubleClickToolboxItem(QuarinoForm form, string key)
		{
			// Each category button is clicked in turn, and the ListView it leaves visible is
			// searched for key.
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
					// OnDoubleClick is protected, so it is invoked by reflection to raise
					// DoubleClick as a real double-click would. The item is selected first so the
					// handler finds it.
					typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
					return;
				}
			}
			throw new Exception("no toolbox item " + key);
		}

		/// <summary>
		/// Collects leaf items depth first, recursing into submenus and skipping separators, whose
		/// text is "-".
		/// </summary>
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
				// Nine toolbox items were added, but the draw order is expected to hold seven
				// top-level children.
				Assert.Equal(7, form.QuarinoDocument.DrawOrderManager.GetChildren().Length);

				List<MenuItem> items = new List<MenuItem>();
				AllItems(form.Menu, items);
				// Raising Popup on the parent lets its handlers set Enabled and Visible, as
				// opening the menu would, before the item is checked.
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
			// Filled on the editor thread and asserted only after it has joined.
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

				// A second, unshown form reads the file back. Elements are looked up by the names
				// the document gave them, text1 and textBorder1.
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

		/// <summary>
		/// The middle of the bottom right handle drawn in yellow on the work area as it shows, or
		/// no point when no handle shows.
		/// </summary>
		private static Point LastHandle(Control renderBox)
		{
			List<Point> yellow = new List<Point>();
			Point last = Point.Empty;
			using (Bitmap shot = new Bitmap(renderBox.Width, renderBox.Height))
			{
				renderBox.DrawToBitmap(shot, new Rectangle(0, 0, shot.Width, shot.Height));
				for (int i = 0; i < shot.Width; i++)
					for (int j = 0; j < shot.Height; j++)
					{
						Color c = shot.GetPixel(i, j);
						// A pixel counts as yellow when red and green are above 200 and blue is
						// below 80.
						if (c.R > 200 && c.G > 200 && c.B < 80)
							yellow.Add(new Point(i, j));
					}
			}
			// The pixel with the largest X+Y is the lowest-right one. For (3,4) and (5,1) the sums
			// are 7 and 6, so (3,4) wins.
			foreach (Point p in yellow)
				if (p.X + p.Y > last.X + last.Y)
					last = p;
			// Yellow pixels within 8 px of that one on both axes are averaged to find the handle's
			// centre. For (10,10), (12,10) and (11,12) this gives (11,11). With no yellow at all,
			// (0,0) is returned.
			int count = 0, x = 0, y = 0;
			foreach (Point p in yellow)
				if (Math.Abs(p.X - last.X) < 8 && Math.Abs(p.Y - last.Y) < 8)
				{
					count++;
					x += p.X;
					y += p.Y;
				}
			return count == 0 ? last : new Point((int)Math.Round((double)x / count), (int)Math.Round((double)y / count));
		}

		[Fact]
		public void ACurveCornerIsDraggedWhereItIsDrawnAndUndone()
		{
			Point[] handles = new Point[3];
			List<string> errors = RunOnForm(delegate(QuarinoForm form, Action<string> done)
			{
				DoubleClickToolboxItem(form, "curve");
				done("add curve");
				handles[0] = LastHandle(form.RenderBox);
				// The mouse is pressed on the handle as drawn and dragged 40 right and 25 down.
				BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
				Point p = handles[0];
				// Pressed on the handle, then five moves of (8,5) to reach (40,25), then released
				// there.
				typeof(Control).GetMethod("OnMouseDown", flags).Invoke(form.RenderBox, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
				for (int i = 1; i <= 5; i++)
					typeof(Control).GetMethod("OnMouseMove", flags).Invoke(form.RenderBox, new object[] { new MouseEventArgs(MouseButtons.Left, 0, p.X + 8 * i, p.Y + 5 * i, 0) });
				typeof(Control).GetMethod("OnMouseUp", flags).Invoke(form.RenderBox, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X + 40, p.Y + 25, 0) });
				done("drag");
				handles[1] = LastHandle(form.RenderBox);
				form.undoMenuItem.PerformClick();
				done("undo");
				handles[2] = LastHandle(form.RenderBox);
			});
			Assert.True(errors.Count == 0, string.Join("\n", errors.ToArray()));
			// The one-pixel tolerance allows for rounding of the averaged centre.
			Assert.InRange(handles[1].X - handles[0].X, 39, 41);
			Assert.InRange(handles[1].Y - handles[0].Y, 24, 26);
			Assert.Equal(handles[0], handles[2]);
		}
	}
}
