/*
 * Copies the selected control points of the current tool, with each point's position mapped by the
 * selected figure's parent matrix at the selected frame, the document placement and the
 * control-point matrix. The positions are stored by point name in app.CopiedPoints, and the tool
 * type is then set to control points.
 */
using System.Drawing;
using System.Collections;

namespace IxlaNex
{
  public class CopyControlPointsAction
  {
    public static void CopySelectedControlPoints(IStickman app)
    {
      app.ToolManager.ReleaseAllControlKeys();
      
      if(!(app.ToolManager.Tool is ControlPointsTool))
        return;
        
      ControlPointsTool tool = (ControlPointsTool)app.ToolManager.Tool;
      
      PointElement[] points = tool.ControlPoints.GetPoints();
                  
      app.CopiedPoints = new SortedList();
      
      string path = app.SelectedFigure;
      
      // The multiplications below append the placement and control-point matrices to the
      // parent-graph matrix. Each selected point is transformed through the combined result.
      System.Drawing.Drawing2D.Matrix org = app.StickmanDocument.ParentGraph.ComputeMatrix(path, app.StickmanDocument, app.SelectedFrame);
      
      // Add the doc matrix and the control point matrix
      org.Multiply(tool.Doc.Placement.Matrix);
      org.Multiply(tool.ControlPoints.ComputeMatrix());
      
      foreach(PointElement point in points)
      {
        if(point.PointState == PointElement.POINT_STATE.SELECTED)
        {
            string name = point.Name;
            PointF[] pos = new PointF[]{point.Pos};
            org.TransformPoints(pos);
          // SortedList.Add throws if two selected points share a name.
          app.CopiedPoints.Add(name, pos[0]);
        }
      }     
      app.ToolType = STICKMAN_TOOL_TYPE.CONTROL_POINTS;
    }
    
  }
}
