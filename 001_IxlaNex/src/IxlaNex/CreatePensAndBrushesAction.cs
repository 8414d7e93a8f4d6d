/*
 * Links shapes to shared pen and brush variables. Each solid-brush fill is matched by color, and
 * each border pen by width and color, to an existing or newly made element, and the shape is then
 * referenced to it. A first pass indexes the elements that already exist; a second pass creates
 * any missing ones and adds the references. All of it is one undo step.
 */
using System;
using System.Collections;
using System.Drawing;

namespace IxlaNex {
	public class CreatePensAndBrushesAction {
		public CreatePensAndBrushesAction() {
		}
		public static void CreatePensAndBrushes(IQuarino app){
			QuarinoDocument doc=app.QuarinoDocument;
			
			UndoSubUndoListAction undoList=new UndoSubUndoListAction("Create Pens And Brushes");
			QuarinoHelper helper=new QuarinoHelper(app,undoList);
			
			IVariable [] vars=doc.Calculator.GetVariables();
			Hashtable penHash=new Hashtable();
			Hashtable brushHash=new Hashtable();
			foreach(IVariable variable in vars){
				if (variable is PenElement){
					PenElement penElement=(PenElement) variable;
					// Pens are keyed by width and ARGB, so width 2 in opaque red gives "2 -65536".
					// A later element with the same key overwrites an earlier one.
					penHash[penElement.Width+" "+penElement.Color.ToArgb()]=penElement;
				}
				if (variable is BrushElement){
					BrushElement brushElement=(BrushElement) variable;
					brushHash[brushElement.Color.ToArgb()]=brushElement;
				}
			}
			foreach(IVariable variable in vars){
				if (variable is IFillShape){
					IFillShape fillShape=(IFillShape) variable;
					// Only solid brushes are matched; other brush types leave the shape unchanged.
					if (fillShape.Brush is QuarinoSolidBrush){
						// or else we have created it
						QuarinoSolidBrush brush=(QuarinoSolidBrush) fillShape.Brush;
						int brushArgb=brush.Color.ToArgb();
						BrushElement element=null;
						// A newly made brush is added to the table, so later shapes of the same
						// color share it.
						if (!brushHash.Contains(brushArgb)){
							element=new BrushElement();
							string name=Utils.GetBaseName(variable.Name);
							element.Name=doc.Calculator.GenerateNewName(name+"Brush");
							element.Color=Color.FromArgb(brushArgb);
							// add it to the helper
							helper.AddVariable(element);

							// add to hash
							brushHash[brushArgb]=element;
						}else{
							element=(BrushElement) brushHash[brushArgb];
						}

						// A shape that already has a Brush reference keeps that reference.
						if (doc.ReferenceManager.GetReference(variable,"Brush") == null){
							Reference r=new Reference(variable,"Brush",element,"Brush");
							helper.AddReference(r);
						}
					}
				}
				if (variable is IBorder){
					IBorder fillShape=(IBorder) variable;
					string penArgb=fillShape.Pen.Width+" "+fillShape.Pen.Color.ToArgb();
					PenElement element=null;
					if (!penHash.Contains(penArgb)){
						element=new PenElement();
						// Pens are named from "pen", while brushes take the shape's base name.
						element.Name=doc.Calculator.GenerateNewName("pen");
						element.Color=fillShape.Pen.Color;
						element.Width=fillShape.Pen.Width;
						// add it to the helper
						helper.AddVariable(element);
						
						// add to hash
						penHash[penArgb]=element;
					}else{
						element=(PenElement) penHash[penArgb];
					}
					
					if (doc.ReferenceManager.GetReference(variable,"Pen") == null){
						Reference r=new Reference(variable,"Pen",element,"Pen");
						helper.AddReference(r);
					}
				}
			}
			helper.Refresh();
			app.AddUndo(undoList);
		}
	}
}
