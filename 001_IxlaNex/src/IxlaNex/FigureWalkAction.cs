/*
 * Shows the walk dialog on copies of the document and the design camera. On OK, it generates the
 * walk into the real document as one undo step, which also refreshes the key frames.
 */
namespace IxlaNex
{
	/// <summary>
	/// Summary description for FigureWalkAction.
	/// </summary>
	public class FigureWalkAction
	{
		public static void Walk(IStickman app)
		{
			// Works only with a selected figure whose document WalkAction accepts as compatible.
			if (app.SelectedFigure!=null&&WalkAction.IsCompatible(app.QuarinoDocument))
			{
				WalkForm form=new WalkForm();
				form.StartFrame=app.SelectedFrame;
				// The dialog gets copies, so anything it does before OK leaves the real document
				// and camera unchanged.
				form.Doc=app.StickmanDocument.Copy();
                if (app.SelectedFigure != null)
                {
                    form.SelectedFigure = app.SelectedFigure;
                }
                else
                {
                    return;
                }
                form.DesignCamera=(MatrixElement)app.DesignCamera.Copy();
				if (form.ShowDialog()==System.Windows.Forms.DialogResult.OK)
				{
					WalkAction action=form.WalkAction;
					app.Cursor=System.Windows.Forms.Cursors.WaitCursor;
					UndoSubUndoListAction undo=action.GenerateWalk(app,app.StickmanDocument);
					undo.AddSubAction(new RefreshKeyframesSubAction(app,true));
					app.Cursor=System.Windows.Forms.Cursors.Default;
					app.UndoManager.AddUndo(undo);
					app.RefreshSelectedFigure();
				}
			}
		}
	}
}
