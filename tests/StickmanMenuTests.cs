using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxlaNex.Win32;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The animation editor's menus on a small animation: one figure, a red rectangle at 0,0 of
	/// 200 x 200. Each test runs on its own STA thread behind the trial check, as the program does.
	/// </summary>
	public class StickmanMenuTests
	{
		private static void RunInForm(Action<StickmanForm, List<string>> test)
		{
			Assert.True(DemoProtection.Protection(true));
			List<string> errors = new List<string>();
			Thread thread = new Thread(delegate()
			{
				StickmanForm form = new StickmanForm();
				ThreadExceptionEventHandler onError = delegate(object s, ThreadExceptionEventArgs e) { errors.Add(e.Exception.ToString()); };
				Application.ThreadException += onError;
				// Dialogs opened by a handler are answered Cancel; they run their own message loop,
				// in which this timer ticks.
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 100;
				closer.Tick += delegate { CloseOtherForms(form); };
				closer.Start();
				try
				{
					form.Show();
					test(form, errors);
				}
				catch (Exception e)
				{
					errors.Add(e.ToString());
				}
				closer.Stop();
				Application.ThreadException -= onError;
				form.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(300000), "the editor did not finish");
			Assert.Empty(errors);
		}

		private static void CloseOtherForms(Form main)
		{
			List<Form> forms = new List<Form>();
			foreach (Form form in Application.OpenForms)
				forms.Add(form);
			foreach (Form form in forms)
			{
				if (form != main && !form.IsDisposed && !form.InvokeRequired)
				{
					form.DialogResult = DialogResult.Cancel;
					form.Close();
				}
			}
		}

		private static RectangleElement AddFigure(StickmanForm form)
		{
			QuarinoDocument figure = form.StickmanDocument.CreateQuarinoDocument(null);
			RectangleElement rectangle = new RectangleElement();
			rectangle.Name = "r";
			rectangle.Rectangle = new RectangleF(0, 0, 200, 200);
			rectangle.Brush = new QuarinoSolidBrush(Color.Red);
			figure.Calculator.AddNew(rectangle);
			figure.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(rectangle));
			AddFigureAction.AddStickman(form, "man", "", figure);
			return rectangle;
		}

		private static void AddItems(Menu.MenuItemCollection items, List<MenuItem> all)
		{
			foreach (MenuItem item in items)
			{
				if (item.MenuItems.Count > 0)
					AddItems(item.MenuItems, all);
				// The hidden shortcut items wait for a choice in a popup of the Edit items tested
				// here, and New Figure starts a second program.
				else if (item.Text != "-" && item.Visible && item.Text != "New Figure...")
					all.Add(item);
			}
		}

		[Fact]
		public void EachMenuItemOfTheEditorRunsOnASmallAnimation()
		{
			RunInForm(delegate(StickmanForm form, List<string> errors)
			{
				AddFigure(form);
				List<MenuItem> items = new List<MenuItem>();
				AddItems(form.Menu.MenuItems, items);
				Assert.True(items.Count > 80);
				// Exit closes the form unless the animation is unsaved: it goes last.
				MenuItem exit = items.Find(delegate(MenuItem item) { return item.Text == "E&xit"; });
				items.Remove(exit);
				items.Add(exit);
				foreach (MenuItem item in items)
				{
					// Items that delete the figure or the camera, or start a new animation, leave
					// none: the next item finds them again.
					if (form.StickmanDocument.GetFigures().Length == 0)
						AddFigure(form);
					if (form.StickmanDocument.GetCameraes().Length == 0)
					{
						form.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, "cam", true);
						form.RefreshCameraControl();
						form.StickmanToolbar.CameraControl.SelectedCamera = "cam";
					}
					try
					{
						item.PerformClick();
						Application.DoEvents();
					}
					catch (Exception e)
					{
						errors.Add(item.Text + ": " + e);
					}
					CloseOtherForms(form);
				}
			});
		}

		[Fact]
		public void TheColorToolPaintsTheClickedElementWithTheShadeChosenOnItsWheel()
		{
			RunInForm(delegate(StickmanForm form, List<string> errors)
			{
				RectangleElement rectangle = AddFigure(form);
				ColorTool tool = new ColorTool((IStickman)form);
				ToolManager manager = form.ToolManager;
				manager.StartTool(tool);
				int changes = 0;
				tool.Changed += delegate { changes++; };
				Application.DoEvents();
				RectangleF area = manager.WorkArea;

				// The wheel is drawn around 50 above the bottom left corner; its first sector, to
				// the right of the middle, holds the reds.
				tool.Draw(manager);
				PointF wheel = Unproject(manager, new PointF(area.X + 50 + 30, area.Y + area.Height - 50 + 5));
				tool.MouseDown(manager, wheel.X, wheel.Y, MouseButtons.Left);
				PointF inside = new PointF(100, 100);
				tool.MouseDown(manager, inside.X, inside.Y, MouseButtons.Left);

				Assert.Equal(new Pencils().RedColors[0], ((QuarinoSolidBrush)rectangle.Brush).Color);
				Assert.Equal(1, changes);
			});
		}

		/// <summary>
		/// Drags with the left button on the editor's work area from the tool's origin by dx.
		/// </summary>
		private static void Drag(StickmanForm form, float dx)
		{
			PointF from = form.ToolManager.PointToControl(new PointF(0, 0));
			PointF to = form.ToolManager.PointToControl(new PointF(dx, 0));
			foreach (string name in new string[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
			{
				PointF at = name == "OnMouseDown" ? from : to;
				typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.RenderBox,
					new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0) });
			}
		}

		/// <summary>
		/// The first drag keys frame 0; the second moves that key, and Undo puts it back at the
		/// first drag's place.
		/// </summary>
		[Fact]
		public void AMatrixDragOnAKeyFrameIsOneUndoStepThatUndoAndRedoRestore()
		{
			RunInForm(delegate(StickmanForm form, List<string> errors)
			{
				AddFigure(form);
				form.SelectedFigure = "man";
				form.ToolType = STICKMAN_TOOL_TYPE.MATRIX;
				MatrixFrameManager matrix = (MatrixFrameManager)form.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, "man", true);
				int before = form.UndoManager.TotalActions;
				Drag(form, 10);
				Assert.Equal(before + 1, form.UndoManager.TotalActions);
				float first = matrix.MatrixAt(0).Offset.X;
				Drag(form, 10);
				Assert.Equal(before + 2, form.UndoManager.TotalActions);
				float second = matrix.MatrixAt(0).Offset.X;
				Assert.NotEqual(first, second);

				form.UndoManager.Undo();
				Assert.Equal(first, matrix.MatrixAt(0).Offset.X);
				form.UndoManager.Redo();
				Assert.Equal(second, matrix.MatrixAt(0).Offset.X);
			});
		}

		[Fact]
		public void AResetOfTheDesignCameraIsOneUndoStepThatUndoAndRedoRestore()
		{
			RunInForm(delegate(StickmanForm form, List<string> errors)
			{
				form.DesignCamera.Offset = new PointF(10, 20);
				int before = form.UndoManager.TotalActions;
				ResetCameraAction.ResetSelectedCamera(form);
				Assert.Equal(new PointF(360, 288), form.DesignCamera.Offset);
				Assert.Equal(before + 1, form.UndoManager.TotalActions);

				form.UndoManager.Undo();
				Assert.Equal(new PointF(10, 20), form.DesignCamera.Offset);
				form.UndoManager.Redo();
				Assert.Equal(new PointF(360, 288), form.DesignCamera.Offset);
			});
		}

		/// <summary>
		/// The document point that the tool manager shows at control point p.
		/// </summary>
		private static PointF Unproject(ToolManager manager, PointF p)
		{
			PointF origin = manager.PointToControl(new PointF(0, 0));
			PointF unit = manager.PointToControl(new PointF(1, 1));
			return new PointF((p.X - origin.X) / (unit.X - origin.X), (p.Y - origin.Y) / (unit.Y - origin.Y));
		}
	}
}
