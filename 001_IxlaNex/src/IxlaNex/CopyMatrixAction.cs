/*
 * Only when the matrix tool is active, stores a clone of the selected figure's parent-graph matrix
 * at the selected frame in CopiedMatrix, then sets the tool type to matrix.
 */
namespace IxlaNex
{
  public class CopyMatrixAction
  {
    public static void CopySelectedMatrix(IStickman app)
    {
      app.ToolManager.ReleaseAllControlKeys();
      
      if(!(app.ToolManager.Tool is MatrixDrawingTool))
        return;

      string path = app.SelectedFigure;
      
      app.CopiedMatrix = app.StickmanDocument.ParentGraph.ComputeMatrix(path, app.StickmanDocument, app.SelectedFrame).Clone();
                  
      
      app.ToolType = STICKMAN_TOOL_TYPE.MATRIX;
    }
    
  }
}
