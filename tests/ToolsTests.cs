/*
 * Each test builds its own minimal TestApp and ToolManager, then drives a tool directly through
 * MouseDown, MouseMove, MouseUp and KeyDown with document coordinates, with no form or message
 * loop. The effects are checked on the elements themselves and through the UndoActionEventArgs
 * that the tool or the manager raises on Changed; undo is tried by calling that event's
 * UndoAction. The tests that depend on the mapping first set the manager's Matrix, and sometimes
 * WorkArea and WorkAreaSize, so the expected numbers can be traced by hand. Nothing is shared
 * between tests.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The tools' rules on a small figure: the tool manager's mapping from the control to the
	/// document, moving, locking and selecting control points, changing a switch and moving the
	/// camera, each with its undo step.
	/// </summary>
	public class ToolsTests
	{
		/// <summary>The least app a tool manager needs: a figure document and no views.</summary>
		private class TestApp : IBaseApp
		{
			/// <summary>
			/// The document is built with null for all three arguments; the tests only use its
			/// Calculator.
			/// </summary>
			private QuarinoDocument m_doc = new QuarinoDocument(null, null, null);

			public QuarinoDocument QuarinoDocument
			{
				get { return m_doc; }
			}

			public void RefreshGraphics()
			{
			}

			public Control RenderBox
			{
				get { return null; }
			}

			public void RefreshSelectedTool()
			{
			}
		}

		/// <summary>
		/// The point is registered with the document's calculator under its name and also added to
		/// the collection that a ControlPointsTool works on.
		/// </summary>
		private static PointElement AddPoint(TestApp app, ControlPointCollection coll, string name, float x, float y)
		{
			PointElement point = new PointElement(x, y);
			point.Name = name;
			app.QuarinoDocument.Calculator.AddNew(point);
			coll.AddPoint(point, false);
			return point;
		}

		[Fact]
		public void ToolManagerMapsTheControlIntoTheDocumentAndBack()
		{
			ToolManager manager = new ToolManager(new TestApp(), false);
			// The standard 720 x 576 area shown at half size, 100 and 50 pixels into the control.
			manager.WorkArea = new RectangleF(100, 50, 360, 288);
			manager.WorkAreaSize = new SizeF(720, 576);
			// GDI+ prepends by default, so the scale acts before the translation: document (10, 0)
			// becomes (20, 0) and then (380, 288) in work-area units.
			Matrix matrix = new Matrix();
			matrix.Translate(360, 288);
			matrix.Scale(2, 2);
			manager.Matrix = matrix;

			// Traced back from the control: (290 - 100, 194 - 50) is (190, 144), doubled for the
			// half-size area to (380, 288), then the inverse matrix gives (10, 0).
			PointF doc = manager.PointToDrawingFromControl(new PointF(290, 194));
			Assert.Equal(10f, doc.X, 3);
			Assert.Equal(0f, doc.Y, 3);
			// This call stops before the inverse matrix, so it gives the work-area point (380,
			// 288).
			Assert.Equal(new PointF(380, 288), manager.PointToStandardCenterFromControl(new PointF(290, 194)));
			PointF control = manager.PointToControl(new PointF(10, 0));
			Assert.Equal(290f, control.X, 3);
			Assert.Equal(194f, control.Y, 3);
		}

		[Fact]
		public void ControlPointsToolDragsAPointAsOneUndoStep()
		{
			TestApp app = new TestApp();
			ToolManager manager = new ToolManager(app, false);
			ControlPointCollection coll = new ControlPointCollection();
			PointElement point = AddPoint(app, coll, "hand", 10, 10);
			ControlPointsTool tool = new ControlPointsTool(app.QuarinoDocument);
			tool.ControlPoints = coll;
			UndoActionEventArgs changed = null;
			manager.StartTool(tool);
			manager.Changed += delegate (object sender, UndoActionEventArgs e) { changed = e; };

			// The press lands one unit from the point at 10,10 and picks it up. The move to 31,14
			// shifts it by (20, 5), which puts it at (30, 15).
			tool.MouseDown(manager, 11, 9, MouseButtons.Left);
			tool.MouseMove(manager, 31, 14);
			tool.MouseUp(manager, MouseButtons.Left);

			Assert.Equal(new PointF(30, 15), point.Pos);
			Assert.NotNull(changed);
			// The undo action raised through the manager's Changed event puts the point back where
			// the drag started.
			changed.UndoAction.Undo();
			Assert.Equal(new PointF(10, 10), point.Pos);
		}

		[Fact]
		public void ControlPointsToolKeepsLockedPointsAndSelectsByRectangle()
		{
			TestApp app = new TestApp();
			ToolManager manager = new ToolManager(app, false);
			ControlPointCollection coll = new ControlPointCollection();
			PointElement a = AddPoint(app, coll, "a", 10, 10);
			PointElement b = AddPoint(app, coll, "b", 50, 50);
			PointElement c = AddPoint(app, coll, "c", 200, 200);
			ControlPointsTool tool = new ControlPointsTool(app.QuarinoDocument);
			tool.ControlPoints = coll;

			// Ctrl and a click locks a point; a locked point does not move.
			manager.InputHelper.KeyDown(Keys.ControlKey);
			tool.MouseDown(manager, 10, 10, MouseButtons.Left);
			manager.InputHelper.KeyUp(Keys.ControlKey);
			Assert.Equal(PointElement.POINT_STATE.LOCKED, a.PointState);
			// A plain press and drag on the locked point leaves it where it is.
			tool.MouseDown(manager, 10, 10, MouseButtons.Left);
			tool.MouseMove(manager, 20, 20);
			tool.MouseUp(manager, MouseButtons.Left);
			Assert.Equal(new PointF(10, 10), a.Pos);

			// A drag over an empty spot selects the unlocked points inside.
			tool.MouseDown(manager, 0, 0, MouseButtons.Left);
			tool.MouseMove(manager, 100, 100);
			tool.MouseUp(manager, MouseButtons.Left);
			// The dragged rectangle from 0,0 to 100,100 holds a and b but not c. a stays locked
			// while b becomes selected.
			Assert.Equal(PointElement.POINT_STATE.LOCKED, a.PointState);
			Assert.Equal(PointElement.POINT_STATE.SELECTED, b.PointState);
			Assert.Equal(PointElement.POINT_STATE.NONE, c.PointState);

			// Unlocking sets the locked point back to NONE, not to SELECTED.
			tool.UnlockPoints();
			Assert.Equal(PointElement.POINT_STATE.NONE, a.PointState);
		}

		[Fact]
		public void SwitchToolStepsAndSetsTheShownIndex()
		{
			TestApp app = new TestApp();
			ToolManager manager = new ToolManager(app, false);
			SwitchElement element = new SwitchElement();
			element.Name = "mouth";
			app.QuarinoDocument.Calculator.AddNew(element);
			SwitchTool tool = new SwitchTool(app.QuarinoDocument);
			tool.Switch = element;
			int changes = 0;
			tool.Changed += delegate (object sender, UndoActionEventArgs e) { changes++; };

			// Two left clicks step the index from 0 to 2, a right click steps back to 1, and the
			// D4 key sets 4. With Shift held, a left click gives 0.
			tool.MouseDown(manager, 0, 0, MouseButtons.Left);
			tool.MouseDown(manager, 0, 0, MouseButtons.Left);
			Assert.Equal(2, element.ShowIndex);
			tool.MouseDown(manager, 0, 0, MouseButtons.Right);
			Assert.Equal(1, element.ShowIndex);
			tool.KeyDown(manager, Keys.D4);
			Assert.Equal(4, element.ShowIndex);
			// Shift stays down from here to the end of the test.
			manager.InputHelper.KeyDown(Keys.ShiftKey);
			tool.MouseDown(manager, 0, 0, MouseButtons.Left);
			Assert.Equal(0, element.ShowIndex);
			// Each of the five steps above changed the index, so each raised one Changed event.
			Assert.Equal(5, changes);
			// Setting the index it already has is no change.
			tool.KeyDown(manager, Keys.D0);
			Assert.Equal(5, changes);
		}

		[Fact]
		public void CameraToolMovesTheCameraInWorkAreaUnits()
		{
			ToolManager manager = new ToolManager(new TestApp(), false);
			// This matrix has no translation, so only the factor of 2 applies to moves.
			Matrix matrix = new Matrix();
			matrix.Scale(2, 2);
			manager.Matrix = matrix;
			MatrixElement camera = new MatrixElement();
			camera.Offset = new PointF(360, 288);
			CameraTool tool = new CameraTool(camera);
			int changes = 0;
			tool.Changed += delegate (object sender, UndoActionEventArgs e) { changes++; };

			// A click without a move changes nothing and records nothing.
			tool.MouseDown(manager, 5, 5, MouseButtons.Left);
			tool.MouseUp(manager, MouseButtons.Left);
			Assert.Equal(0, changes);

			// Document units are doubled by the manager's matrix: 10 across is 20 in the work area.
			tool.MouseDown(manager, 5, 5, MouseButtons.Left);
			tool.MouseMove(manager, 15, 10);
			tool.MouseUp(manager, MouseButtons.Left);
			// The move from (5, 5) to (15, 10) is (10, 5) in document units. Doubled, that is (20,
			// 10), which is added to (360, 288).
			Assert.Equal(new PointF(380, 298), camera.Offset);
			Assert.Equal(1, changes);
		}

		[Fact]
		public void RenamingAVariableRewritesOnlyItsOwnNameInFormulas()
		{
			ExpressionLib.Calculator calc = new TestApp().QuarinoDocument.Calculator;
			PointElement arm = new PointElement(1, 2);
			arm.Name = "arm";
			PointElement armX = new PointElement(3, 4);
			armX.Name = "armX";
			PointElement leg = new PointElement();
			leg.Name = "leg";
			PointElement foot = new PointElement();
			foot.Name = "foot";
			calc.AddNew(arm);
			calc.AddNew(armX);
			calc.AddNew(leg);
			calc.AddNew(foot);
			// Expressions are keyed by the target they set; the second argument is the formula
			// text.
			calc.AddExpression("leg.Pos", "arm.Pos");
			calc.AddExpression("foot.Pos", "armX.Pos");

			// The callers rename the variable first, then its readers.
			calc.RemoveChild(arm);
			arm.Name = "hand";
			calc.AddNew(arm);
			// Every expression is passed to the rename, so both formulas are rewritten or left
			// alone by the same rule.
			foreach (ExpressionLib.Expression expression in calc.GetExpressions())
				VariableSetControl.RenameExpression(calc, expression, "arm", "hand");

			Assert.Equal("hand.Pos", calc.GetExpression("leg.Pos"));
			// armX starts with arm, yet it is left unchanged: only the whole name arm is replaced.
			Assert.Equal("armX.Pos", calc.GetExpression("foot.Pos"));
		}

		[Fact]
		public void HelpIconWithCombinedButtonsDrawsTheFirstButtonsBitmap()
		{
			// Only the first bitmap is red and the other two are blank, so a red pixel can only
			// come from the first one.
			Bitmap left = new Bitmap(32, 32);
			using (Graphics graphics = Graphics.FromImage(left))
				graphics.Clear(Color.Red);
			HelpLib.HelpIconManager.SetIcons(left, new Bitmap(32, 32), new Bitmap(32, 32));
			ToolManager manager = new ToolManager(new TestApp(), false);
			manager.Control = new Control();
			// The cursor maps far off the icons, so they are drawn in full.
			Matrix matrix = new Matrix();
			matrix.Translate(100000, 100000);
			manager.Matrix = matrix;
			HelpLib.HelpIcon[] icons = { new HelpLib.HelpIcon(HelpLib.HelpIcon.HELP_ICON.LEFT_DOWN | HelpLib.HelpIcon.HELP_ICON.RIGHT_DOWN, "Drag") };

			// The icons are drawn onto this 200 x 150 bitmap through a GDIGraphics wrapper.
			Bitmap bitmap = new Bitmap(200, 150);
			using (Graphics graphics = Graphics.FromImage(bitmap))
				HelpLib.HelpIconManager.DrawIcons(new GDIGraphics(graphics, bitmap, null, 1f, null, false, 0, false, new Matrix()), icons, manager);

			// The first slot's bitmap covers 34 to 66 across and 75 to 107 down.
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 90).ToArgb());
		}

		[Fact]
		public void EndingAToolFinishesItsDrag()
		{
			TestApp app = new TestApp();
			ToolManager manager = new ToolManager(app, false);
			MatrixElement camera = new MatrixElement();
			CameraTool tool = new CameraTool(camera);
			UndoActionEventArgs changed = null;
			manager.Changed += delegate (object sender, UndoActionEventArgs e) { changed = e; };
			manager.StartTool(tool);
			// The press and move leave a drag open without any MouseUp.
			tool.MouseDown(manager, 0, 0, MouseButtons.Left);
			tool.MouseMove(manager, 10, 0);
			Assert.True(manager.IsDoingSomething);

			// Ending the tool closes the open drag: its undo step reaches the manager's Changed
			// event, the manager no longer holds the tool, and the tool is no longer busy.
			manager.EndTool();
			Assert.Null(manager.Tool);
			Assert.NotNull(changed);
			Assert.False(tool.IsDoingSomething);
		}
	}
}
