/*
 * Asks for a canvas name, suggesting a generated one, and adds an empty figure document under that
 * name. A cancelled or blank input does nothing, and a taken name shows a message. No undo step is
 * recorded.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace IxlaNex
{
	
	public class CreateCanvasAction
  {
  	  public static void CreateCanvas(IStickman app)
      {  
        StickmanDocument stickmanDocument = app.StickmanDocument;
				
				string suggest = stickmanDocument.GenerateStickmanName("canvas");
				
				// INPUT BOX
				string newName = Interaction.InputBox("Canvas Name:", "Create Canvas", suggest, -1, -1);
				
				if(newName == null || newName.Trim() == "")
				{
					return;
				}
				
				if(stickmanDocument.GetFigure(newName) == null)
				{
					QuarinoDocument doc = stickmanDocument.CreateQuarinoDocument(app.RenderBox);
					AddFigureAction.AddStickman(app, newName, "", doc);
				}
				else
				{
					MessageBox.Show((Form)app, "That name is already taken");
				}
      }
  }
}
