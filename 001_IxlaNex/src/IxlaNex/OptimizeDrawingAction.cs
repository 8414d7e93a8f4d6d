/*
 * Tidies a document's draw-order tree by removing redundant draw operations and replacing clip
 * groups with their contents. Both public entry points walk the tree from DrawOrderManager through
 * SubOptimizeDrawing. The IQuarino version records each removal and insertion in one undo entry,
 * then refreshes the draw-order view and the selected tool and adds matching refresh sub-actions
 * to that entry. The document-only version passes null and records nothing.
 */
using System.Drawing;
using ExpressionLib;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for OptimizeDrawingAction.
	/// </summary>
	public class OptimizeDrawingAction
	{
		public static void OptimizeDrawing(QuarinoDocument doc) 
		{
			SubOptimizeDrawing(doc.DrawOrderManager, doc, null, null, false);
		}

		public static void OptimizeDrawing(IQuarino app) 
		{
			QuarinoDocument doc = app.QuarinoDocument;
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.OPTIMIZE_DRAWING);
			SubOptimizeDrawing(doc.DrawOrderManager, doc, undoAction, app, false);
			app.DrawOrderControl.RefreshData();
			undoAction.AddSubAction(new RefreshDrawOrderSubAction(app));
			app.RefreshSelectedTool();
			undoAction.AddSubAction(new RefreshToolSubAction(app));
			app.AddUndo(undoAction);
		}

		/// <summary>
		/// Visits children from last to first over a snapshot array, so removing or inserting at
		/// index i never shifts the entries still to be visited. containers is passed down to
		/// nested collections, but it is forced to false below a MatrixDrawOperation.
		/// </summary>
		private static void SubOptimizeDrawing(DrawOperationCollection coll, QuarinoDocument doc, UndoSubUndoListAction undoAction, IQuarino app, bool containers) 
		{
			IDrawOperation[] drawOperations = coll.GetChildren();
			IDrawOperation currentDrawOperation = null;
			int count = drawOperations.Length;
			for (int i = count - 1; i >=0; i--) {
				// first step: remove double entries of icons
				if (drawOperations[i] is DrawOperationCollection) {
					// if drawOperation is a MatrixDrawOperation there shouldn't be a subsubcollection, so we call it with the containers parameter set to false
					// if the tag is null anyway the effect is the same
					if (drawOperations[i] is MatrixDrawOperation) {
						// An empty matrix is dropped unless containers is set or the parent is an
						// ISubDrawOperationDepending; otherwise the matrix is searched
						// recursively.
						if ((!containers) && (((DrawOperationCollection)drawOperations[i]).Count == 0) && (!(coll is ISubDrawOperationDepending))) 
						{
							coll.RemoveChild(drawOperations[i]);
							if (undoAction != null) {
								undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(app, doc, coll, i, drawOperations[i], false));
							}
						} 
						else 
						{
							SubOptimizeDrawing((DrawOperationCollection)drawOperations[i], doc, undoAction, app, false);
						}
					} else 
					{
						SubOptimizeDrawing((DrawOperationCollection)drawOperations[i], doc, undoAction, app, containers);
					}
				} else if ((currentDrawOperation != null) && 
					(drawOperations[i].Tag == currentDrawOperation.Tag))
				{
					// A leaf whose Tag equals the Tag of the entry just after it is removed, so in
					// a run of same-tag leaves only the last one survives; for tags a, a, a at
					// indices 2 to 4, indices 3 and 2 are removed.
					coll.RemoveChild(drawOperations[i]);
					if (undoAction != null) {
						undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(app, doc, coll, i, drawOperations[i], false));
					}
				}
				// This is set even when the entry was just removed, so a longer run keeps
				// collapsing.
				currentDrawOperation = drawOperations[i];
				// second: remove clipping instead use regions
				if ((drawOperations[i].Tag is ClipElement) && !(coll is ISubDrawOperationDepending)) {
					string clipName = drawOperations[i].Tag.Name;
					string clipRegionName = clipName + ".Region";
					// A clip group is flattened only when the calculator has no '<clip
					// name>.Region' expression.
					if (doc.Calculator.GetExpression(clipRegionName) == null) 
					{
						// The copy is taken before the removal. Its children are inserted at i
						// from last to first, which keeps them in their original order where the
						// clip group stood.
						DrawOperationCollection copiedClipCollection = (DrawOperationCollection)drawOperations[i].Copy(doc.Calculator);
						coll.RemoveChild(drawOperations[i]);
						if (undoAction != null) {
							undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(app, doc, coll, i, drawOperations[i], false));
						}
						IDrawOperation[] clipOperations = copiedClipCollection.GetChildren();

						for (int j = clipOperations.Length - 1; j >= 0; j--) {
							coll.Insert(i, clipOperations[j]);
							if (undoAction != null) {
								undoAction.AddSubUndo(new AddDrawOperationSubUndo(app, doc, clipOperations[j], false));
							}
						}
					}
				}
			}
		}
	}
}
