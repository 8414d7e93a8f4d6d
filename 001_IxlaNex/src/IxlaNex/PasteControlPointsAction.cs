/*
 * Pastes copied point positions into the active control-point tool's figure and stores the result
 * as a key frame at the selected frame, as one undo step.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AntiGrain;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for PasteControlPointsAction.
	/// </summary>
	public class PasteControlPointsAction
	{
		public static void PasteSelectedControlPoints(IStickman app)
		{
			app.ToolManager.ReleaseAllControlKeys();
			if (app.ToolManager.Tool is ControlPointsTool&&app.CopiedPoints!=null)
			{
				IVariable variable=null;

				ControlPointsTool tool=(ControlPointsTool)app.ToolManager.Tool;
				string path=app.SelectedFigure;
				// The figure's parent-graph matrix, its placement matrix and the control points'
				// own matrix are combined. Inverting the result maps the copied positions back
				// into the figure's point space.
				System.Drawing.Drawing2D.Matrix mm=app.StickmanDocument.ParentGraph.ComputeMatrix(path,app.StickmanDocument,app.SelectedFrame);
				mm.Multiply(tool.Doc.Placement.Matrix);
				mm.Multiply(tool.ControlPoints.ComputeMatrix());
				mm.Invert();
			
				variable=null;				
				PointF[] pts;
				QuarinoDocument doc=tool.Doc;
				UndoSubUndoListAction action=new UndoSubUndoListAction(Language.Stickman.PASTE_POINT_POSITIONS);
				StickmanHelper helper=new StickmanHelper(app,action);
				PointElement[] ctrls=tool.ControlPoints.GetPoints();
				System.Collections.ArrayList previousStates=new System.Collections.ArrayList();
				foreach (PointElement element in ctrls)
				{
					previousStates.Add(element.Copy());
				}
				
				// A single copied point is pasted onto whichever point is selected, whatever its
				// name. It is pasted only when exactly one point is selected.
				if (app.CopiedPoints.Count==1)
				{
					int selected=0;
					string selectedKey=null;

					// check selected
					foreach (PointElement pt in ctrls)
					{
						string key=pt.Name;
						if (pt.PointState==PointElement.POINT_STATE.SELECTED)
						{
							selected++;
							selectedKey=key;
							// Counting stops at two, which is enough to rule out the paste.
							if (selected>1)
							{
								break;
							}
						}
					}

					// paste if one selected
					if (selected==1)
					{
						PointF[] srcPoints=new PointF[]{(PointF)app.CopiedPoints.GetByIndex(0)};
						mm.TransformPoints(pts=srcPoints);

						// This branch casts the variable to PointElement directly and does not
						// check whether the point is locked.
						variable=doc.Calculator.Variable(selectedKey);
						PointElement el=(PointElement)variable;
						el.Pos=pts[0];
					}
				}
				else
				{
					// With several copied points, each is matched to a point by name. Names that
					// are missing or that do not name a PointElement are skipped, and locked
					// points keep their position.
					foreach(System.Collections.DictionaryEntry de in app.CopiedPoints)
					{
						string key=(string)de.Key;
				
						PointF[] srcPoints=new PointF[]{(PointF)de.Value};
						mm.TransformPoints(pts=srcPoints);

						variable=doc.Calculator.Variable(key);
						if (variable!=null&&variable is PointElement)
						{
							PointElement el=(PointElement)variable;

							// check destination point is locked
							if (el.PointState!=PointElement.POINT_STATE.LOCKED)
							{
								el.Pos=pts[0];
							}
						}
					}
				}

				// add key frame
				helper.AddKeyFrame(app.SelectedFrame,new ControlPointStateCollection(tool.ControlPoints),app.SelectedFrameManager);

				// Refresh runs after the key frame is added so the display shows the pasted
				// positions.
				helper.Refresh();
				app.UndoManager.AddUndo(action);
			}
		}
	}
}
