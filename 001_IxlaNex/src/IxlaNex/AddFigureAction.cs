/*
 * Adds figures to the stickman document from three sources: a figure picked from a package, a
 * local figure file, or a picture built into a small rigged figure. The interactive paths all end
 * in AddStickman. It enables expressions on the figure and adds it to the figure list, the
 * draw-order graph and the parent graph; the IStickman overload also refreshes the views and
 * selects the figure. Each interactive path takes a SelectedFigureView before and after that call
 * and pushes an UndoAddStickman holding both views, the name, the file name and the figure
 * document. Cancelling a dialog leaves the document unchanged.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PsdLib;
using ExpressionLib;
using PivotLib;
using UndoHandling;
using SvenLib;
using static IxlaNex.Language;

namespace IxlaNex
{
		
	public class AddFigureAction
	{
		/// <summary>
		/// Does the same registration as the IStickman overload, but does no view refresh and no
		/// selection change.
		/// </summary>
		public static void AddStickman(StickmanDocument stickmanDocument, string name, string fileName, QuarinoDocument doc)
		{
			// Utils are added and RunExpressions is set before the figure enters any graph, so its
			// expressions are live once it is part of the document.
			Utils.AddUtilsToFigure(doc);
			doc.RunExpressions = true;

			StickmanListItem item = new StickmanListItem(name, doc, fileName);
			stickmanDocument.AddStickmanListItem(item);
			
			stickmanDocument.DrawOrderGraph.AddStickman(name, doc);
			
			stickmanDocument.ParentGraph.AddStickman(name, doc);
		}
		
		public static void AddStickman(IStickman app, string name, string fileName, QuarinoDocument doc)
		{
			StickmanDocument stickmanDocument = app.StickmanDocument;
			
			Utils.AddUtilsToFigure(doc);
			doc.RunExpressions = true;
			
			StickmanListItem item = new StickmanListItem(name, doc, fileName);
			stickmanDocument.AddStickmanListItem(item);
			
			stickmanDocument.DrawOrderGraph.AddStickman(name, doc);
			
			stickmanDocument.ParentGraph.AddStickman(name, doc);
			
			app.RefreshFigures();
			app.RefreshDrawOrder();
			
			// Selects by item.Name, the name the list item holds, rather than the name argument.
			app.SelectedFigure = item.Name;
		}
		
		public static void AddPackageFigure(IStickman app)
		{
			AddStickmanForm form = new AddStickmanForm();
			form.Package = app.SelectedPackage;
			if(form.ShowDialog() == DialogResult.OK)
			{
				// The package chosen in the dialog is remembered even if the figure is rejected
				// below.
				app.SetSelectedPackage(form.Package);
			
				string name = app.StickmanDocument.GenerateStickmanName(Path.GetFileNameWithoutExtension(form.SelectedFilename));
				// An empty generated name, or a name already held by a figure, blocks the add.
				// Only the non-empty case shows an error, so an empty name fails silently.
				if(name != "" && app.StickmanDocument.GetFigure(name) == null)
				{
					QuarinoDocument figureDoc = form.SelectedStickman;
					// The new figure shares the document's time server, so it runs on the same
					// timeline as the rest of the document.
					figureDoc.TimeServer = app.StickmanDocument.TimeServer;
					
					string selectedFilename = form.SelectedFilename;

					// Captured before AddStickman changes the selection, so undo can return to it.
					SelectedFigureView prevSelectedFigureView = new SelectedFigureView(app);
					
					AddFigureAction.AddStickman(app, name, selectedFilename, 
									             form.SelectedStickman);
					
					SelectedFigureView selectedFigureView = new SelectedFigureView(app);
					
					IUndoAction action = new UndoAddStickman(app, name, selectedFilename, 
									                  figureDoc, prevSelectedFigureView, 
									                  selectedFigureView);
					
					app.UndoManager.AddUndo(action);
				}
				else
				{
					if(name != "")
					{
						MessageBox.Show(Language.Stickman.INVALID_NAME, Language.Common.ERROR, 
						                MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}
		
		public static void AddPicture(IStickman app)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = FileFilter.IMAGE_FILTER;
			
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
				Bitmap bitmap = null;
				// PSD files are read through PsdLib, and their merged global image is used; any
				// other extension goes to the Bitmap constructor. The test runs on the lowercased
				// name, so "PSD" also matches.
				if(dlg.FileName.ToLower().EndsWith("psd"))
				{
					PsdLib.Document psdDoc = new PsdLib.Document(dlg.FileName);
					bitmap = psdDoc.GlobalImage.Bitmap;
				}
				else
				{
					bitmap = new Bitmap(dlg.FileName);
				}
				// IMPORTANT: Otherwise there is a bug when the picture needs Clone see ImageElement ==> THE LINE BELOW
				bitmap.SetResolution(96, 96);
				// CLONE
				Bitmap bitmap2 = new Bitmap(bitmap);
				bitmap = null;
				
				//Start Add Picture Form				
				AddPictureForm apf = new AddPictureForm();
				apf.Picture = bitmap2;
				bitmap2 = null;
				// Cancelling the picture form returns before any figure document is built. On OK,
				// the form's Result replaces the loaded picture.
				if(apf.ShowDialog() == DialogResult.OK)
				{
					//If success we get the finished bitmap here
					bitmap2 = apf.Result;
				}
				else { return; }
				
									
				//Quarino Document
				QuarinoDocument doc = app.StickmanDocument.CreateQuarinoDocument(app.RenderBox);
				
				//Create image element
				ImageElement imageElem = new ImageElement();
				imageElem.Image = bitmap2;				
				imageElem.X = 0;
				imageElem.Y = 0;
				
				// Half the bitmap size. For example, a 640x480 image gives an offset of (-320,
				// -240), which puts the figure's origin at the image centre.
				float pX = (float)((float)bitmap2.Width/2.0);
				float pY = (float)((float)bitmap2.Height/2.0);
				
				doc.Placement.Offset = new PointF(-pX, -pY);

				//Name it
				imageElem.Name = "image1";
				
				//Add it as variabl
				IVariable image = imageElem;
				// Each element is registered in the Calculator under its Name. The expression
				// strings below, such as "p1.Pos" and "bone.P1", refer to elements by these names.
				doc.Calculator.AddNew(image);

				//Matrix
				MatrixElement back = new MatrixElement();
				back.Name = "back";
						// The back matrix operation is added to the draw order before the picture
						// operation.
						doc.Calculator.AddNew(back);
				
				//Matrix draw operation
				MatrixDrawOperation backDraw = new MatrixDrawOperation();
				backDraw.Matrix = back;
				
				// ADD MATRIX DRAW OPERATION
						doc.DrawOrderManager.AddChild(backDraw); 

				//Create draw operation
				ShapeDrawOperation imageOp = new ShapeDrawOperation();
				// imageOp is not added to the draw order directly. It is nested under
				// pictureMatrixOp, which is in turn nested under pictureOp, so the image is drawn
				// through the bone matrix and then the picture matrix.
				imageOp.Shape = imageElem;
				
				
				//Now we need another matrix element to place the image. The first one is used to calculate the correct roation later on
				MatrixElement pictureMatrix = new MatrixElement();
				pictureMatrix.Name = "picture";
						doc.Calculator.AddNew(pictureMatrix);

				//Matrix draw operation
				MatrixDrawOperation pictureMatrixOp = new MatrixDrawOperation();
				pictureMatrixOp.Matrix = pictureMatrix;
				
				//Place image in pic matrix draw op
				pictureMatrixOp.AddChild(imageOp);
				
						
						//Points
						PointElement p1 = new PointElement();
						// Both control points start where the user placed them in the picture
						// form. Each point also gets an EmptyDrawOperation tagged with it in the
						// draw order.
						p1.Pos = apf.ControlPoint1;
						p1.Name = "p1";
						doc.Calculator.AddNew(p1);
						
						//Empty operations for the points
						EmptyDrawOperation eop1 = new EmptyDrawOperation();
						eop1.Tag = p1;
						doc.DrawOrderManager.AddChild(eop1);
						
						PointElement p2 = new PointElement();
						p2.Pos = apf.ControlPoint2;
						p2.Name = "p2";
						doc.Calculator.AddNew(p2);
						
						//Empty operations for the points
						EmptyDrawOperation eop2 = new EmptyDrawOperation();
						eop2.Tag = p2;
						doc.DrawOrderManager.AddChild(eop2);
						
						BoneElement bone = new BoneElement();
						//Set bone startlength in advance
						
						
						float boneLength = Vecmath.Length(Vecmath.Subtract(p2.Pos, p1.Pos));
						
						// The bone's distance is set to the current gap between the points. For
						// example, p1 at (0,0) and p2 at (30,40) gives 50.
						bone.Distance = boneLength;
						
						bone.Name = "bone";
						// Once registered, the bone's two ends are bound by expressions to p1 and
						// p2.
						doc.Calculator.AddNew(bone);

						//Point A to Bone P1
						doc.Calculator.AddExpression("bone.P1", "p1");
						
						//Point B to Bone P2
						doc.Calculator.AddExpression("bone.P2", "p2");
			
			//Create a matrix for the pic to fit points
			MatrixElement pictureBoneMatrix = new MatrixElement();
			pictureBoneMatrix.Name = "pictureMatrix";
						// The expressions added below make this matrix follow p1's position and
						// the rotation from p1 towards p2.
						doc.Calculator.AddNew(pictureBoneMatrix);
			
			//As well as placement
						doc.Calculator.AddExpression("pictureMatrix.Offset", "p1.Pos");

						//Rotate it to the relative rotation of the bone
						doc.Calculator.AddExpression("pictureMatrix.Rotate",
						                        "Rotate(p2.Pos;p1.Pos;.Rotate)");
						
						
			/////////             START MANUAL //////////////
			
			pictureBoneMatrix.Offset = p1.Pos;

            //Rotation
            var rotation = ExpressionLib.RotateFunction.Rotate(p2.Pos, p1.Pos, pictureBoneMatrix.Rotate);
            // The expressions above are only registered. This section sets the same offset and
            // rotation on pictureBoneMatrix directly, so the matrices hold the values right away.
            pictureBoneMatrix.Rotate = rotation;

            // Move the picture in the opposite direction of the bone
                        Matrix inv = pictureBoneMatrix.Matrix.Clone();
                        // The inverse of the bone matrix is split into offset, rotation, scale and
                        // shear and given to the inner picture matrix. Nested under the bone
                        // matrix, the two cancel out at creation, so the image keeps its original
                        // place until the points move.
                        inv.Invert();
            MatrixElement matrixInfo = MatrixElement.GetMatrixInfo(inv);
            pictureMatrix.Offset = matrixInfo.Offset;
						pictureMatrix.Rotate = matrixInfo.Rotate;
						pictureMatrix.Scale = matrixInfo.Scale;
            pictureMatrix.Shear = matrixInfo.Shear;

			    /////////             END MANUAL //////////////


			//Create the picture draw operation with a calculated matrix
			MatrixDrawOperation pictureOp = new MatrixDrawOperation();
			pictureOp.Matrix = pictureBoneMatrix;
			
			//Place picture op on bone
			pictureOp.AddChild(pictureMatrixOp);
			
			// Only the outer bone-matrix operation enters the draw order. It carries the inverse
			// picture matrix and the image as children.
			doc.DrawOrderManager.AddChild(pictureOp);
			
			//Matrix
			MatrixElement front = new MatrixElement();
			front.Name = "front";			
						// The back and front rotation expressions below subtract the bone's
						// initial rotation, written in as a literal number. The rotation therefore
						// starts from zero and follows only the bone's later turning.
						doc.Calculator.AddNew(front);			

			//Matrix draw operation
			MatrixDrawOperation frontDraw = new MatrixDrawOperation();
			frontDraw.Matrix = back;
			
						//Add Back
						doc.DrawOrderManager.AddChild(frontDraw);
						
						//set back same as point1?
						doc.Calculator.AddExpression("back.Offset", "p1.Pos");
						
						//And rotate
						doc.Calculator.AddExpression("back.Rotate",
						                        "Rotate(p2.Pos;p1.Pos;.Rotate)-" + pictureBoneMatrix.Rotate.ToString());
						
						//set front same as point1?
						doc.Calculator.AddExpression("front.Offset", "p1.Pos");
						
						//And rotate
						doc.Calculator.AddExpression("front.Rotate",
						                        "Rotate(p2.Pos;p1.Pos;.Rotate)-" + pictureBoneMatrix.Rotate.ToString());
				
				string name = app.StickmanDocument.GenerateStickmanName(Path.GetFileNameWithoutExtension(dlg.FileName));
					
				//Enable expressions					
				doc.RunExpressions = true;
					
				SelectedFigureView prevSelectedFigureView = new SelectedFigureView(app);
					
				// The picture figure is registered with an empty file name.
				AddFigureAction.AddStickman(app, name, "", doc);
					
				SelectedFigureView selectedFigureView = new SelectedFigureView(app);
					
				IUndoAction action = new UndoAddStickman(app, name, "", doc, prevSelectedFigureView, selectedFigureView);
					
				app.UndoManager.AddUndo(action);


				}
				//Catch ALL!
				catch(Exception e)
				{
					// Any exception from reading the image up to pushing the undo step is shown in
					// an error box.
					MessageBox.Show(e.Message, Language.Common.ERROR, 
					                MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}	
		
		public static void AddLocalFigure(IStickman app)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = FileFilter.CARTOON_FIGURE_FILTER;
			// The last added file is reused as the dialog's start file only if that file still
			// exists.
			if(app.LastAddLocalDirectory != null 
			   && File.Exists(app.LastAddLocalDirectory)	)
			{
				dlg.FileName = app.LastAddLocalDirectory;
			}
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				// Stored before the name check and the file read, so the next dialog starts here
				// even if this add fails.
				app.LastAddLocalDirectory = dlg.FileName;
				
				string name = app.StickmanDocument.GenerateStickmanName(Path.GetFileNameWithoutExtension(dlg.FileName));
				
				if(name != "" && app.StickmanDocument.GetFigure(name) == null)
				{
					try
					{
					QuarinoDocument figureDoc = app.StickmanDocument.CreateQuarinoDocument(app.RenderBox);
					
					// Only names ending in ".stk" (a case-sensitive test) go through PivotReader.
					// The result is wrapped in a new QuarinoDocument that reuses the created
					// document's time server and control. Any other file is read straight into the
					// created document.
					if(dlg.FileName.EndsWith(".stk"))
					{
						QuarinoDocument doc = PivotReader.FromFile(dlg.FileName);
						figureDoc = new QuarinoDocument(figureDoc.TimeServer, figureDoc.Control, doc);
					}
					else
					{	
						figureDoc.ReadFromFile(dlg.FileName);
					}
					
					figureDoc.RunExpressions = true;

					string filename = dlg.FileName;

					SelectedFigureView prevSelectedFigureView = new SelectedFigureView(app);
					
					AddFigureAction.AddStickman(app, name, filename, figureDoc);
					
					SelectedFigureView selectedFigureView = new SelectedFigureView(app);
					
					IUndoAction action = new UndoAddStickman(app, name, filename, figureDoc, 
					                                prevSelectedFigureView, 
					                                selectedFigureView);
					
					app.UndoManager.AddUndo(action);
					}
					catch(System.Exception excp)
					{
						// A failure to read or register the file shows its message, and no undo
						// step is pushed.
						MessageBox.Show(Language.Stickman.ERROR_READING_FILE + ": " + excp.Message, 
							Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					if(name != "")
					{
						MessageBox.Show(Language.Stickman.INVALID_NAME, Language.Common.ERROR, 
						                MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}
	}
}
