/*
 * Exercises the help browser with two sets of browser data, the Add Figure dialog when a listed
 * figure's file has vanished, and two animation editor commands that open a dialog. The dialog
 * tests run on their own STA thread while a WinForms timer, ticking every 100 ms, acts on the
 * forms that open: RunWithAnswer fills in and accepts the one dialog of the expected type and
 * cancels any other, and the Add Figure test closes every form but its own. Errors are gathered on
 * the thread and asserted only after Join, so failures are reported on the test's own thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using HelpLib;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The help browser: the topics the editors' reference and how-tos list, nested as their data
	/// asks, and the search that picks a topic by its title before its text.
	/// </summary>
	public class DialogsTests
	{
		/// <summary>
		/// First TreeView among the form's direct controls, or null; nested controls are not
		/// searched.
		/// </summary>
		private static TreeView Tree(ObjectBrowserForm form)
		{
			foreach (Control control in form.Controls)
				if (control is TreeView)
					return (TreeView)control;
			return null;
		}

		/// <summary>
		/// One level only, exact text match; callers chain it to walk down a path.
		/// </summary>
		private static TreeNode Child(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
				if (node.Text == text)
					return node;
			return null;
		}

		[Fact]
		public void QuarinoReferenceNestsEachNodesActionsUnderIt()
		{
			Assert.True(global::DemoProtection.Protection(true));
			ObjectBrowserForm form = new ObjectBrowserForm();
			form.ObjectBrowserData = new QuarinoObjectBrowserData();
			TreeView tree = Tree(form);

			// The three categories in order, and no fourth.
			Assert.Equal(new[] { "Elements", "Layers", "Misc" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text });
			Assert.Equal(3, tree.Nodes.Count);
			// curve sits under Elements and clip under Layers; the same action title appears under
			// each with a different body.
			TreeNode curve = Child(tree.Nodes[0].Nodes, "curve");
			TreeNode clip = Child(tree.Nodes[1].Nodes, "clip");
			Assert.NotNull(Child(clip.Nodes, "Insert in Draw Order Action"));
			// An element's transparency is its colour's; a layer's covers what it draws.
			Assert.Contains("curve color", ((HelpTopic)Child(curve.Nodes, "Set Transparency Action").Tag).Body);
			Assert.Contains("everything drawn inside the clip", ((HelpTopic)Child(clip.Nodes, "Set Transparency Action").Tag).Body);
			// The elements after curve are its siblings, not its children.
			Assert.Null(Child(curve.Nodes, "ellipse"));
			Assert.NotNull(Child(tree.Nodes[0].Nodes, "ellipse"));
		}

		[Fact]
		public void SearchPicksATopicByTitleBeforeText()
		{
			Assert.True(global::DemoProtection.Protection(true));
			ObjectBrowserForm form = new ObjectBrowserForm();
			form.ObjectBrowserData = new StickmanBrowserData();
			form.Show();
			TreeView tree = Tree(form);
			Assert.Equal(new[] { "Tools", "Animation Guidelines" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });

			// The search runs as the text changes: the selection is read right after each
			// assignment.
			form.searchTextBox.Text = "Expand Line";
			Assert.Equal("Expand Line", tree.SelectedNode.Text);
			Assert.Equal("Line Tool", tree.SelectedNode.Parent.Text);

			// No title holds it, the story's text does.
			form.searchTextBox.Text = "storyboard";
			Assert.Equal("Story", tree.SelectedNode.Text);

			// A search that finds nothing leaves the previous selection in place.
			form.searchTextBox.Text = "no such words here";
			Assert.Equal("Story", tree.SelectedNode.Text);
			form.Close();
		}

		/// <summary>
		/// Runs test on an STA thread with a shown animation editor holding one figure, a red
		/// rectangle of 200 x 200; a timer answers each dialog of type T with answer and OK, and
		/// any other dialog with Cancel.
		/// </summary>
		private static void RunWithAnswer<T>(Action<T> answer, Action<StickmanForm, RectangleElement> test) where T : Form
		{
			Assert.True(global::DemoProtection.Protection(true));
			List<string> errors = new List<string>();
			// Counts dialogs of type T answered; the final assertion wants exactly one, so a
			// command that opens no dialog, or opens it twice, fails the test.
			int answered = 0;
			Thread thread = new Thread(delegate()
			{
				StickmanForm form = new StickmanForm();
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { errors.Add(e.Exception.ToString()); };
				Application.ThreadException += onError;
				// A WinForms timer on the editor's own thread, so its ticks are handled by any
				// message loop the thread runs, including one a dialog runs before the call that
				// opened it returns.
				System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer();
				answerer.Interval = 100;
				answerer.Tick += delegate
				{
					// A copy is walked because closing a form removes it from OpenForms.
					List<Form> open = new List<Form>();
					foreach (Form f in Application.OpenForms)
						open.Add(f);
					foreach (Form f in open)
					{
						// Skips the editor, hidden forms and forms owned by another thread.
						if (f == form || !f.Visible || f.InvokeRequired)
							continue;
						if (f is T)
						{
							// The cast assumes each dialog of type T has a Button as its
							// AcceptButton.
							answer((T)f);
							answered++;
							((Button)f.AcceptButton).PerformClick();
						}
						else
						{
							f.DialogResult = DialogResult.Cancel;
							f.Close();
						}
					}
				};
				answerer.Start();
				try
				{
					form.Show();
					// One 200 x 200 red rectangle, added both to the figure's calculator and to
					// its draw order, then added to the animation as "man", the name the tests
					// look up.
					QuarinoDocument figure = form.StickmanDocument.CreateQuarinoDocument(null);
					RectangleElement rectangle = new RectangleElement();
					rectangle.Name = "r";
					rectangle.Rectangle = new RectangleF(0, 0, 200, 200);
					rectangle.Brush = new QuarinoSolidBrush(Color.Red);
					figure.Calculator.AddNew(rectangle);
					figure.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(rectangle));
					AddFigureAction.AddStickman(form, "man", "", figure);
					Application.DoEvents();
					test(form, rectangle);
				}
				catch (Exception e)
				{
					// Caught here rather than left to end the thread; asserted after Join.
					errors.Add(e.ToString());
				}
				answerer.Stop();
				Application.ThreadException -= onError;
				form.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// A hung dialog fails the test after two minutes instead of blocking the run.
			Assert.True(thread.Join(120000), "the editor did not finish");
			Assert.Empty(errors);
			Assert.Equal(1, answered);
		}

		[Fact]
		public void AFigureThatFailsToOpenLeavesNoFigureChosenInTheAddFigureDialog()
		{
			// A folder with a GUID name under the package directory; Package gets its name in
			// square brackets.
			string folder = Path.Combine(PackageManager.PackageDirectory(), "t" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// An empty figure saved and copied gives two figures, a and b, to list.
			new QuarinoDocument(null, null, null).SaveToFile(Path.Combine(folder, "a.quarino"));
			File.Copy(Path.Combine(folder, "a.quarino"), Path.Combine(folder, "b.quarino"));
			List<string> errors = new List<string>();
			// after starts as "" and okEnabled as true, so their assertions pass only if the
			// dialog changed them.
			string before = null, after = "";
			bool okEnabled = true;
			Thread thread = new Thread(delegate()
			{
				AddStickmanForm form = new AddStickmanForm();
				form.Package = "[" + Path.GetFileName(folder) + "]";
				// The error message runs its own message loop, in which this timer closes it.
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 100;
				closer.Tick += delegate
				{
					List<Form> open = new List<Form>();
					foreach (Form f in Application.OpenForms)
						open.Add(f);
					foreach (Form f in open)
						if (f != form && !f.InvokeRequired)
							f.Close();
				};
				closer.Start();
				try
				{
					form.Show();
					form.stickmansTree.SelectedNode = Child(form.stickmansTree.Nodes, "a");
					before = form.SelectedFilename;
					// b is listed, then its file goes away.
					File.Delete(Path.Combine(folder, "b.quarino"));
					// b is still listed but its file is gone; the error this raises is closed by
					// the timer, then the selection and the OK button are read.
					form.stickmansTree.SelectedNode = Child(form.stickmansTree.Nodes, "b");
					after = form.SelectedFilename;
					okEnabled = form.okButton.Enabled;
				}
				catch (Exception e)
				{
					errors.Add(e.ToString());
				}
				closer.Stop();
				form.Close();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "the dialog did not finish");
			// Deleted before the other assertions, so the folder goes even when one of them fails.
			Directory.Delete(folder, true);
			Assert.Empty(errors);
			Assert.EndsWith("a.quarino", before);
			Assert.Null(after);
			Assert.False(okEnabled);
		}

		/// <summary>
		/// Depth first through every submenu, exact text; the first match or null.
		/// </summary>
		private static MenuItem FindItem(Menu.MenuItemCollection items, string text)
		{
			foreach (MenuItem item in items)
			{
				if (item.Text == text)
					return item;
				MenuItem found = FindItem(item.MenuItems, text);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void InsertKeySpaceMovesTheKeyFramesFromTheSelectedFrameByTheQuantityAsked()
		{
			RunWithAnswer<InsertKeySpaceForm>(delegate(InsertKeySpaceForm dialog)
			{
				dialog.Quantity = 7;
				dialog.KeyFramesType = InsertKeySpaceForm.KEY_FRAMES_TYPE.ALL_FIGURES;
			}, delegate(StickmanForm form, RectangleElement rectangle)
			{
				// Keys at 0, 10 and 20 with frame 10 selected and 7 asked: keys from frame 10 on
				// move by 7, so 0 stays and 10 and 20 become 17 and 27.
				IFrameManager matrix = form.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, "man", true);
				matrix.AddKey(0);
				matrix.AddKey(10);
				matrix.AddKey(20);
				form.SelectedFrame = 10;

				FindItem(form.Menu.MenuItems, Language.Stickman.INSERT_KEY_SPACE).PerformClick();

				List<int> times = new List<int>();
				foreach (KeyFrame key in matrix.KeyFrames)
					times.Add(key.Time);
				Assert.Equal(new[] { 0, 17, 27 }, times.ToArray());
			});
		}

		[Fact]
		public void TheColorChosenInTheColorToolsEditorIsPaintedOnTheClickedElement()
		{
			// Half transparent, so the comparison also checks the alpha.
			Color chosen = Color.FromArgb(128, 10, 200, 30);
			RunWithAnswer<ColorEditorForm>(delegate(ColorEditorForm dialog)
			{
				dialog.SelectedColor = chosen;
			}, delegate(StickmanForm form, RectangleElement rectangle)
			{
				ColorTool tool = new ColorTool((IStickman)form);
				ToolManager manager = form.ToolManager;
				manager.StartTool(tool);
				Application.DoEvents();
				tool.Draw(manager);
				RectangleF area = manager.WorkArea;

				// The preview circle, 50 wide, stands 25 from the left and 150 above the bottom
				// of the work area; a click on it opens the colour editor.
				PointF preview = Unproject(manager, new PointF(area.X + 50, area.Y + area.Height - 125));
				// The preview circle's centre: 25 + 50 / 2 = 50 from the left and 150 - 50 / 2 =
				// 125 above the bottom, turned into document coordinates.
				tool.MouseDown(manager, preview.X, preview.Y, MouseButtons.Left);
				// Document point (100,100) lies inside the 200 x 200 rectangle; the first click's
				// dialog has been answered by then.
				tool.MouseDown(manager, 100, 100, MouseButtons.Left);

				Assert.Equal(chosen, ((QuarinoSolidBrush)rectangle.Brush).Color);
			});
		}

		/// <summary>
		/// The document point that the tool manager shows at control point p.
		/// </summary>
		private static PointF Unproject(ToolManager manager, PointF p)
		{
			// Assumes a scale and an offset per axis: if (0,0) shows at (10,20) and (1,1) at
			// (12,24), control point (16,28) gives ((16 - 10) / 2, (28 - 20) / 4) = (3,2).
			PointF origin = manager.PointToControl(new PointF(0, 0));
			PointF unit = manager.PointToControl(new PointF(1, 1));
			return new PointF((p.X - origin.X) / (unit.X - origin.X), (p.Y - origin.Y) / (unit.Y - origin.Y));
		}
	}
}
