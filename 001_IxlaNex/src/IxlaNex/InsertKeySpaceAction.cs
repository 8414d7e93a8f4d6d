/*
 * Inserts empty frames at the selected frame in one of three scopes chosen in a dialog: the
 * selected track, all tracks of the selected figure, or every track in the document. All the
 * changes go into one undo step, which is added only on OK.
 */
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for InsertKeySpaceAction.
	/// </summary>
	public class InsertKeySpaceAction
	{
		public static void InsertKeySpace(IStickman app)
		{
			UndoSubUndoListAction undo=new UndoSubUndoListAction("Insert Key Space");
			StickmanHelper helper=new StickmanHelper(app,undo);
			// The form is told the tool type and whether the slider has no key-frame track.
			InsertKeySpaceForm form=new InsertKeySpaceForm(app.ToolType,app.TimeSlider.KeyFrames==null);
			if (form.ShowDialog()==DialogResult.OK)
			{
				if (form.KeyFramesType==InsertKeySpaceForm.KEY_FRAMES_TYPE.SELECTED)
				{
					IFrameManager ctrlManager=app.SelectedFrameManager;

					helper.AddKeySpaces(app.SelectedFrame,form.Quantity,ctrlManager);

				}
				else if (form.KeyFramesType==InsertKeySpaceForm.KEY_FRAMES_TYPE.SELECTED_FIGURE)
				{
					IFrameManager[] managers=GetSelectedFigureFrameManagers(app);
					foreach (IFrameManager ctrlManager in managers)
					{
						helper.AddKeySpaces(app.SelectedFrame,form.Quantity,ctrlManager);
					}
				}
				else if (form.KeyFramesType==InsertKeySpaceForm.KEY_FRAMES_TYPE.ALL_FIGURES)
				{
					IFrameManager[] ctrlManagers=app.StickmanDocument.GetFrameManagers();
					foreach (IFrameManager ctrlManager in ctrlManagers)
					{
						helper.AddKeySpaces(app.SelectedFrame,form.Quantity,ctrlManager);
					}

					// add keyframes to graph
					int frame=app.SelectedFrame;
					int quantity=form.Quantity;
					foreach (System.Collections.DictionaryEntry de in app.StickmanDocument.ParentGraph.Nodes)
					{
						string path=(string)de.Key;
						helper.AddKeySpaces(frame,quantity,path);
					}

					helper.AddKeySpacesToDrawOperations(frame,quantity);

					// end point ?
					if (app.StickmanDocument.AnimationInfo.HasEnding&&app.StickmanDocument.AnimationInfo.End>=frame)
					{
						helper.MoveAnimationEnd(app.StickmanDocument.AnimationInfo.End+quantity);
					}
				}

				// refresh graphics
				helper.Refresh();
				app.UndoManager.AddUndo(undo);
			}
		}

		/// <summary>
		/// Collects the selected figure's managers in this order: its control-point managers, then
		/// its matrix manager, then its switch managers.
		/// </summary>
		private static IFrameManager[] GetSelectedFigureFrameManagers(IStickman app)
		{
			string path=app.SelectedFigure;

			string[] ctrlPaths=app.StickmanDocument.GetFrameManagers(STICKMAN_TOOL_TYPE.CONTROL_POINTS,path);
			string[] switchPaths=app.StickmanDocument.GetFrameManagers(STICKMAN_TOOL_TYPE.SWITCH,path);

			// The +1 makes room for the matrix manager. Example: with 2 control paths and 3 switch
			// paths, total is 6, the matrix manager sits at index 2 and the switch managers at 3
			// to 5.
			int total=ctrlPaths.Length+1+switchPaths.Length;
			int switchIndex=ctrlPaths.Length;

			IFrameManager[] managers=new IFrameManager[total];
			for (int i=0;i<ctrlPaths.Length;i++)
			{
				managers[i]=app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS,ctrlPaths[i],true);
			}
			managers[switchIndex]=app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX,path,true);
			int offset=switchIndex+1;
			for (int i=0;i<switchPaths.Length;i++)
			{
				managers[i+offset]=app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.SWITCH,switchPaths[i],true);
			}

			return managers;
		}
	}
}
