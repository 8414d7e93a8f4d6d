/*
 * Tests of the animation document: values between key frames and after the last one, temporary
 * keys of a figure's matrix, saving and reading a document back, draw order moves into nested
 * containers, undo and redo of keys and camera changes, and figure packages. Most tests start from
 * the two figures TwoFigures builds. The undo tests wrap the document in TestStickman, which holds
 * the document, the undo list, the tool, the frame and the selections, and returns null, zero or
 * false for every screen part. The package test writes a zip into the temp folder and deletes both
 * the zip and the stored package in its finally block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The animation document: key frames, its file, undo and figure packages.
	/// </summary>
	public class AnimationDocumentTests
	{
		// Figure "a" is keyed in place from (0,0) at frame 0 to (100,50) at frame 10; figure "b"
		// has a control point "p" keyed from (0,0) to (10,20) over the same frames.
		private static StickmanDocument TwoFigures(out PointElement point)
		{
			StickmanDocument doc = new StickmanDocument();
			QuarinoDocument a = doc.CreateQuarinoDocument(null);
			QuarinoDocument b = doc.CreateQuarinoDocument(null);
			point = new PointElement(0, 0);
			point.Name = "p";
			// The point joins b's calculator under the name "p", which the control point keys
			// below address; the caller keeps the object so its asserts can read the position
			// those keys give it.
			b.Calculator.AddNew(point);
			AddFigureAction.AddStickman(doc, "a", "", a);
			AddFigureAction.AddStickman(doc, "b", "", b);

			IFrameManager matrix = doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, "a", true);
			MatrixElement moved = new MatrixElement();
			moved.Offset = new PointF(100, 50);
			// Keys at frames 0 and 10 give a straight path, which the tests check halfway at frame
			// 5.
			matrix.UpdateKeyFrame(0, new MatrixElement());
			matrix.UpdateKeyFrame(10, moved);

			IFrameManager points = doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, "b\\Root", true);
			ControlPointStateCollection start = new ControlPointStateCollection();
			start.Add("p", new PointF(0, 0));
			ControlPointStateCollection end = new ControlPointStateCollection();
			end.Add("p", new PointF(10, 20));
			points.UpdateKeyFrame(0, start);
			points.UpdateKeyFrame(10, end);
			return doc;
		}

		[Fact]
		public void FramesBetweenKeysAreInterpolated()
		{
			PointElement point;
			StickmanDocument doc = TwoFigures(out point);

			// Frame 5 is halfway between the keys at 0 and 10: the offset (0,0) to (100,50) gives
			// 50 and 25, and "p" going from (0,0) to (10,20) gives (5,10); the 3 is the number of
			// decimal places compared.
			doc.SetFrame(5);
			Assert.Equal(50, doc.ParentGraph.ComputeMatrix("a", doc, 5).OffsetX, 3);
			Assert.Equal(25, doc.ParentGraph.ComputeMatrix("a", doc, 5).OffsetY, 3);
			Assert.Equal(new PointF(5, 10), point.Pos);

			// After the last key the last value holds, unless the keys loop.
			doc.SetFrame(15);
			Assert.Equal(new PointF(10, 20), point.Pos);
			// With looping on, frame 15 lies 5 frames into a second pass over the 10-frame span,
			// so "p" is back at (5,10).
			doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, "b\\Root", false).LoopKeyFramesForever = true;
			doc.SetFrame(15);
			Assert.Equal(new PointF(5, 10), point.Pos);
		}

		[Fact]
		public void TemporaryKeyHoldsAnEditUntilItIsKeyed()
		{
			PointElement point;
			StickmanDocument doc = TwoFigures(out point);
			MatrixFrameManager matrix = (MatrixFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, "a", true);

			// While the temporary key is open, edits to the element MatrixAt(4) returns show up at
			// once, yet KeyFrames[4] stays null because nothing has been keyed.
			matrix.StartTempKey(4);
			MatrixElement edited = matrix.MatrixAt(4);
			edited.Offset = new PointF(7, 7);
			Assert.Equal(new PointF(7, 7), matrix.MatrixAt(4).Offset);
			Assert.Null(matrix.KeyFrames[4]);

			// Once keyed, the tool's value is the key's own.
			matrix.AddKey(4);
			// This edit comes after AddKey; the assert after EndTempKey shows the key holds the
			// same element, so the later edit is kept.
			edited.Offset = new PointF(8, 8);
			matrix.EndTempKey();
			Assert.Equal(new PointF(8, 8), ((MatrixElement)matrix.KeyFrames[4].Tag).Offset);

			// Ending a temporary key that was never keyed drops the edit.
			matrix.StartTempKey(6);
			// Frame 6 is never keyed, so EndTempKey drops this edit and MatrixAt(6) gives some
			// other offset again.
			matrix.MatrixAt(6).Offset = new PointF(-1, -1);
			matrix.EndTempKey();
			Assert.NotEqual(new PointF(-1, -1), matrix.MatrixAt(6).Offset);
		}

		[Fact]
		public void SavedAnimationOpensEqual()
		{
			PointElement point;
			StickmanDocument doc = TwoFigures(out point);
			doc.AnimationInfo.End = 42;
			doc.ParentGraph.AddConnection("b", "a", null, 3);
			// Draw b first: a moves behind it; from frame 5 on b is drawn over a again.
			doc.DrawOrderGraph.Base.PerformMoveOperation(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, "a", "b"));
			doc.DrawOrderGraph.AddOperation(new DrawOrderGraph.MoveOperation(5, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, "b", "a"));
			CameraFrameManager camera = new CameraFrameManager(720, 576, "cam");
			MatrixElement view = new MatrixElement();
			view.Rotate = 0.5f;
			camera.UpdateKeyFrame(8, view);
			doc.AddFrameManager(camera);

			// The document is read from a copy of the saved bytes, so the opened document can only
			// have what the file carries.
			MemoryStream file = new MemoryStream();
			doc.Save(file);
			StickmanDocument opened = new StickmanDocument();
			opened.Read(new MemoryStream(file.ToArray()), null);

			Assert.Equal(new string[] { "b", "a" }, opened.GetFigures());
			DrawOrderGraph.MoveOperation move = (DrawOrderGraph.MoveOperation)Assert.Single(opened.DrawOrderGraph.MoveOperations);
			Assert.Equal(5, move.Time);
			Assert.Equal("b", move.Item);
			Assert.Equal("a", move.Relation);
			Assert.Equal(42, opened.AnimationInfo.End);
			// The connection added above must come back with a as b's parent at frame 5.
			Assert.Equal("a", opened.ParentGraph.GetActiveConnection("b", 5).Parent);
			Assert.Equal(new string[] { "cam" }, opened.GetCameraes());
			Assert.Equal(0.5f, ((CameraFrameManager)opened.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, "cam", false)).CameraAt(8).Rotate);
			Assert.Equal(50, opened.ParentGraph.ComputeMatrix("a", opened, 5).OffsetX, 3);
			opened.SetFrame(5);
			// The point is looked up by name in the opened figure, because the object held in
			// point belongs to the first document.
			PointElement openedPoint = (PointElement)opened.GetFigure("b").Calculator.Variable("p");
			Assert.Equal(new PointF(5, 10), openedPoint.Pos);

			// A short byte array that is not a saved document makes Read throw IOException.
			Assert.Throws<IOException>(() => new StickmanDocument().Read(new MemoryStream(new byte[] { 3, 65, 66, 67 }), null));
		}

		/// <summary>
		/// Builds a figure item whose children are container items named "figure\\container",
		/// linked through Next and Previous in the order given; the figure item gets the first of
		/// them, or null when no container is given.
		/// </summary>
		private static DrawOrderGraph.DrawItem Figure(string name, params string[] containers)
		{
			DrawOrderGraph.DrawItem first = null, prev = null;
			foreach (string container in containers)
			{
				DrawOrderGraph.DrawItem item = new DrawOrderGraph.DrawItem(name + "\\" + container, null);
				if (prev == null)
					first = item;
				else
				{
					prev.Next = item;
					item.Previous = prev;
				}
				prev = item;
			}
			return new DrawOrderGraph.DrawItem(name, first);
		}

		[Fact]
		public void FigureMovesIntoAContainerOfItsOwnNestedFigure()
		{
			// a lies inside c's container, b inside a's; then a moves into b's second container,
			// so b takes a's place inside c.
			DrawOrderGraph.DrawOrderState state = new DrawOrderGraph.DrawOrderState();
			state.AddDrawItem(Figure("c", "e"));
			state.AddDrawItem(Figure("a", "f"));
			state.AddDrawItem(Figure("b", "g", "h"));
			state.PerformMoveOperation(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, "a", "c\\e"));
			state.PerformMoveOperation(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, "b", "a\\f"));
			state.PerformMoveOperation(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, "a", "b\\h"));

			// After a moves into b's second container, b has taken a's place in c\\e, still has
			// both its containers, holds a in b\\h, and a\\f is empty.
			DrawOrderGraph.DrawItem b = (DrawOrderGraph.DrawItem)state.Items["b"];
			Assert.Same(b, ((DrawOrderGraph.DrawItem)state.Items["c\\e"]).Child);
			Assert.Equal(2, b.GetChildren().Length);
			Assert.Same(state.Items["a"], ((DrawOrderGraph.DrawItem)state.Items["b\\h"]).Child);
			Assert.Null(((DrawOrderGraph.DrawItem)state.Items["a\\f"]).Child);
		}

		[Fact]
		public void AddedKeyIsUndoneAndRedone()
		{
			PointElement point;
			StickmanDocument doc = TwoFigures(out point);
			TestStickman app = new TestStickman(doc);
			IFrameManager matrix = doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, "a", true);
			MatrixElement far = new MatrixElement();
			far.Offset = new PointF(300, 0);

			UndoSubUndoListAction undo = new UndoSubUndoListAction("Add key");
			// The key at frame 120 lies past the animation's end, and adding it moves the end to
			// 120; the undo below puts the end back to 90.
			new StickmanHelper(app, undo).AddKeyFrame(120, far, matrix);
			app.UndoManager.AddUndo(undo);
			Assert.Equal(120, doc.AnimationInfo.End);

			app.UndoManager.Undo();
			Assert.Null(matrix.KeyFrames[120]);
			Assert.Equal(90, doc.AnimationInfo.End);
			// The undone list becomes NextAction, the one Redo will replay.
			Assert.Same(undo, app.UndoManager.NextAction);

			app.UndoManager.Redo();
			Assert.Equal(new PointF(300, 0), ((MatrixElement)matrix.KeyFrames[120].Tag).Offset);
			Assert.Equal(120, doc.AnimationInfo.End);

			// Changing a key that exists is undone to its old value; a new action drops the redo.
			MatrixElement near = new MatrixElement();
			near.Offset = new PointF(1, 1);
			UndoSubUndoListAction change = new UndoSubUndoListAction("Change key");
			// Frame 120 already has a key, so this list records a change; its undo restores the
			// (300,0) offset.
			new StickmanHelper(app, change).AddKeyFrame(120, near, matrix);
			app.UndoManager.AddUndo(change);
			Assert.Equal(new PointF(1, 1), ((MatrixElement)matrix.KeyFrames[120].Tag).Offset);
			app.UndoManager.Undo();
			Assert.Equal(new PointF(300, 0), ((MatrixElement)matrix.KeyFrames[120].Tag).Offset);
			// Adding an action after an undo clears the redo side, so NextAction is null; the next
			// undo undoes "Other" and leaves the first list as LastAction.
			app.UndoManager.AddUndo(new UndoSubUndoListAction("Other"));
			Assert.Null(app.UndoManager.NextAction);
			app.UndoManager.Undo();
			Assert.Same(undo, app.UndoManager.LastAction);
		}

		[Fact]
		public void ACameraChangeIsUndoneAtTheFrameItWasMadeOn()
		{
			StickmanDocument doc = new StickmanDocument();
			CameraFrameManager camera = new CameraFrameManager(720, 576, "cam");
			MatrixElement straight = new MatrixElement();
			camera.UpdateKeyFrame(8, straight);
			doc.AddFrameManager(camera);
			TestStickman app = new TestStickman(doc);
			app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
			app.SelectedCamera = "cam";
			app.SelectedFrame = 8;
			MatrixElement turned = new MatrixElement();
			turned.Rotate = 0.5f;
			// The sub-undo gets the old and the new element while frame 8 is selected.
			ChangeCameraSubUndo change = new ChangeCameraSubUndo(app, straight, turned);
			camera.UpdateKeyFrame(8, turned);

			// Another frame is selected before undo and redo.
			app.SelectedFrame = 20;
			// Undo and redo act on frame 8, where the change was made, not on the selected frame
			// 20, and no key appears at 20.
			change.Undo();
			Assert.Equal(0f, camera.CameraAt(8).Rotate);
			Assert.Null(camera.KeyFrames[20]);
			change.Redo();
			Assert.Equal(0.5f, camera.CameraAt(8).Rotate);
			Assert.Null(camera.KeyFrames[20]);
		}

		[Fact]
		public void AddedPackageIsListedAndItsFiguresRead()
		{
			QuarinoDocument figure = new QuarinoDocument(null, null, null);
			PointElement point = new PointElement(3, 4);
			point.Name = "hand";
			figure.Calculator.AddNew(point);
			MemoryStream figureBytes = new MemoryStream();
			figure.Save(new BinaryWriter(figureBytes));

			// A fresh name keeps this package apart from any other in the temp folder and the
			// package store.
			string name = "p5test" + Guid.NewGuid().ToString("N");
			string file = Path.Combine(Path.GetTempPath(), name + ".stpack");
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
			{
				// The library lists the figure by a backslash path while the zip entry uses
				// slashes; the asserts below read it back by the backslash path.
				byte[] lib = Encoding.UTF8.GetBytes("<Library><Folder value=\"men\"><Quarino value=\"men\\man.quarino\"/></Folder></Library>");
				zip.PutNextEntry(new ZipEntry(PackageReader.LIB_FILE));
				zip.Write(lib, 0, lib.Length);
				zip.PutNextEntry(new ZipEntry("men/man.quarino"));
				zip.Write(figureBytes.ToArray(), 0, (int)figureBytes.Length);
			}
			try
			{
				// The added package is then listed under its name and opened at
				// PackageFileName(name), the file the outer finally deletes.
				PackageManager.AddPackage(file);
				Assert.Contains(name, new PackageManager().GetPackages());

				PackageReader reader = new PackageReader(PackageManager.PackageFileName(name));
				try
				{
					Assert.Contains("men\\man.quarino", reader.LibFile);
					// The zip has no icon entry, so Icon is null.
					Assert.Null(reader.Icon);
					QuarinoDocument read = new QuarinoDocument(null, null, null);
					read.Read(new BinaryReader(new MemoryStream(reader.DocBytes("men\\man.quarino"))));
					Assert.Equal(new PointF(3, 4), ((PointElement)read.Calculator.Variable("hand")).Pos);
					// Asking for a figure the package lacks throws FileNotFoundException.
					Assert.Throws<FileNotFoundException>(() => reader.DocBytes("men\\woman.quarino"));
				}
				finally
				{
					// The reader is closed in its own finally, before the outer one deletes the
					// package file.
					reader.Close();
				}
			}
			finally
			{
				File.Delete(file);
				File.Delete(PackageManager.PackageFileName(name));
			}
		}
	}

	/// <summary>
	/// The editor as the undo steps see it: the document, the undo list, the tool and the frame;
	/// refreshing does nothing and the screens are absent.
	/// </summary>
	internal class TestStickman : IStickman
	{
		/// <summary>
		/// Holds a document for the undo steps; the refresh and selection calls below do nothing.
		/// </summary>
		public TestStickman(StickmanDocument doc) { StickmanDocument = doc; }
		public StickmanDocument StickmanDocument { get; set; }
		public UndoHandling.UndoManager UndoManager { get; } = new UndoHandling.UndoManager();
		public STICKMAN_TOOL_TYPE ToolType { get; set; }
		public int SelectedFrame { get; set; }
		public string SelectedFigure { get; set; }
		public string SelectedSound { get; set; }
		public string SelectedCamera { get; set; }
		public string Filename { get; set; }
		public string LastAddLocalDirectory { get; set; }
		public System.Collections.SortedList CopiedPoints { get; set; }
		public System.Drawing.Drawing2D.Matrix CopiedMatrix { get; set; }
		public System.Windows.Forms.Cursor Cursor { get; set; }
		/// <summary>
		/// Looks the figure up anew from SelectedFigure on each read.
		/// </summary>
		public QuarinoDocument QuarinoDocument { get { return StickmanDocument.GetFigure(SelectedFigure); } }
		public System.Windows.Forms.Control RenderBox { get { return null; } }
		public StickmanRenderInfo StickmanInfo { get { return null; } }
		public int PreviewStart { get { return 0; } }
		public int PreviewLength { get { return 0; } }
		public IFrameManager SelectedFrameManager { get { return null; } }
		public string SelectedPath { get { return null; } }
		public bool DrawEffects { get { return false; } }
		public StickmanToolbar StickmanToolbar { get { return null; } }
		public FiguresListControl FiguresListControl { get { return null; } }
		public string SelectedPackage { get { return null; } }
		public bool UseOnlineLibrary { get { return false; } }
		public TimeSlider TimeSlider { get { return null; } }
		public string SelectedControlPointPath { get { return null; } }
		public string SelectedSwitchPath { get { return null; } }
		public FrameControl FrameControl { get { return null; } }
		public ToolManager ToolManager { get { return null; } }
		public ToolModeToolbar ToolModeToolbar { get { return null; } }
		public MatrixElement DesignCamera { get { return null; } }
		/// <summary>
		/// Both give an identity matrix, so no scale or camera changes what the steps compute.
		/// </summary>
		public System.Drawing.Drawing2D.Matrix ComputeGraphicsScaleTransform() { return new System.Drawing.Drawing2D.Matrix(); }
		public System.Drawing.Drawing2D.Matrix CurrentCamera(float time) { return new System.Drawing.Drawing2D.Matrix(); }
		public void SetSelectedPackage(string package) { }
		public void SelectFrame(bool frameControl) { }
		public void RefreshGraphics() { }
		public void RefreshSelectedTool() { }
		public void RefreshTitle() { }
		public void RefreshFigures() { }
		public void RefreshToolbar() { }
		public void RefreshAnimationInfo() { }
		public void RefreshSelectedKeyFrames() { }
		public void RefreshSelectedKeyFramesFast() { }
		public void RefreshCameraControl() { }
		public void RefreshDrawOperation() { }
		public void RefreshParentControl() { }
		public void RefreshSelectedFrame() { }
		public void RefreshSelectedFigure() { }
		public void RefreshSounds() { }
		public void RefreshDrawOrder() { }
		public void RefreshKeyFrameEnable() { }
		public void UpdateKeyFrame() { }
	}
}
