/*
 * Adds a border to the document variable named by SelectedVariable. QuarinoActionsControl and
 * SelectedVariable must be set before StartAction. StartAction pushes a border-width step and a
 * help step onto the actions control, and the width step's Next button calls Border. Border looks
 * the variable up in the document calculator and picks a method by element type. That method
 * creates a matching border element, links it to the source through references, and wraps it in a
 * new clip element placed right after each draw operation of the source. Variables, references and
 * draw operations are added through a QuarinoHelper bound to one UndoSubUndoListAction, which is
 * then passed to app.AddUndo, so a single undo removes the whole border.
 */
using System;
using System.Drawing;
using ExpressionLib;


namespace IxlaNex
{
	public class BorderQuarinoAction : IQuarinoAction	{
		



		
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		/// <summary>
		/// Kept in a field because GetPen reads its BorderWidth and Absolute after Next is clicked.
		/// </summary>
		private BorderWidthStepControl m_borderWidthStep;
		private HelpStepControl m_helpStep;
		
		public BorderQuarinoAction()
		{



		}
		
		public QuarinoActionsControl QuarinoActionsControl
		{
			get
			{
				return m_actionsControl;
			}
			set
			{
				m_actionsControl = value;
			}
		}
		
		public string SelectedVariable
		{
			get
			{
				return m_selectedVariable;
			}
			set
			{
				m_selectedVariable = value;
			}
		}
		
		#region Borderster
		/// <summary>
		/// Each call creates new step controls and a new NextClicked subscription. The width step's
		/// button is relabelled with the border caption, so pressing it carries out the action
		/// directly.
		/// </summary>
		public void StartAction()
		{

			m_borderWidthStep = new BorderWidthStepControl();
			m_borderWidthStep.NextClicked += new EventHandler(m_borderWidthStep_NextClicked);
			m_borderWidthStep.NextButtonText = Language.Quarino.BORDER;
			m_actionsControl.PushControl(m_borderWidthStep);

			m_helpStep = new HelpStepControl();
			m_helpStep.HelpText = Language.Quarino.ABSOLUTE_BORDERS_HAVE_CONSTANT_THICKNESS_INDEPENDENT_OF_CAMERA_ZOOM;
			m_actionsControl.PushControl(m_helpStep);
		}

		#endregion

		#region Border
		private void Border()
		{
			// The variable is found by name in the calculator. A variable of any type not tested
			// below gets no border and no undo entry.
			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			
			
			if(var is CurveElement)
			{
				BorderCurve(var);
			} else if(var is EllipseElement)
			{
				BorderEllipse(var);
			} else if(var is RectangleElement)
			{
				BorderRectangle(var);
			} else if(var is PolygonElement)
			{
				BorderPolygon(var);
			} else if(var is TextElement)
			{
				BorderText(var);
			}
			
			
			
			
		}


		/// <summary>
		/// The Absolute flag is carried by the sign of the width. For example, width 2 with
		/// Absolute set gives a pen of width -2, and without it a pen of width 2.
		/// </summary>
		Pen GetPen()
		{

			if(m_borderWidthStep.Absolute)
			{
				return new Pen(Color.Black, -m_borderWidthStep.BorderWidth);
			}
			return new Pen(Color.Black, m_borderWidthStep.BorderWidth);


		}

		private void BorderCurve(IVariable var)
		{
			IQuarino app = m_actionsControl.App;

			ExpressionLib.Calculator computer = app.QuarinoDocument.Calculator;

			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction a = new UndoSubUndoListAction(Language.Quarino.BORDER + " '" + var.Name + "'") ;
			QuarinoHelper h = new QuarinoHelper(app, a);

			CurveBorderElement be = new CurveBorderElement();
			be.Pen =this.GetPen();

			// Builds the border name. Every "Fill" is removed and "Border" is inserted before the
			// first digit. For example, "curveFill2" becomes "curve2", the digit is at index 5,
			// and the result is "curveBorder2". With no digit, index ends at the length and
			// "Border" is appended, so "shape" becomes "shapeBorder".
			string name = var.Name;
			name = name.Replace("Fill", "");
			int index = 0;
			for(int i = 0; i < name.Length; i++)
			{
				if(char.IsNumber(name[i]))
				{
					break;
				}
				index++;
			}
			name = name.Substring(0, index) + "Border" + name.Substring(index);


			// If the derived name is already taken, a generated name with the "curveBorder" prefix
			// is used instead.
			if(computer.Variable(name) != null)
			{
				name = computer.GenerateNewName("curveBorder");
			}


			be.Name = name;
			h.AddVariable(be);

			// Ties the border's Points to the source's Points, so the outline follows the curve's
			// geometry.
			Reference r = new Reference(be, "Points", var, "Points");
			h.AddReference(r);


			ClipElement el = new ClipElement();

			// The name always contains "Border", so name[0] exists. For example, "curveBorder2"
			// gives "clipCurveBorder2".
			string clipName= "clip" + Char.ToUpper(name[0]) + name.Substring(1);
			if(computer.Variable(clipName) != null)
			{
				clipName = computer.GenerateNewName("clip");
			}
			el.Name = clipName;


			IVariable clipVariable = el;

			h.AddVariable(clipVariable);

			// The source may be drawn at several places. Each occurrence gets its own clip
			// operation, but all of them share this one clip element and this one border element.
			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(var);


			foreach(IDrawOperation op in ops) 
			{

				// Paths use backslash separators. With no backslash the operation sits at the top
				// level, so the DrawOrderManager itself is the collection. Otherwise the last
				// segment is cut off to reach the parent, so "group1\rect1" gives "group1".
				string loc = doc.DrawOrderManager.PathOf(op);
				DrawOperationCollection coll;

				if(loc.IndexOf('\\') == -1)
				{

					coll = doc.DrawOrderManager;
				} 
				else
				{
					coll = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(loc.Substring(0, loc.LastIndexOf('\\')));
				}

				int index2 = coll.IndexOf(op);


				IDrawOperation p = DrawOrderManager.GetStandardDrawOperation(el);

				// Inserting at index2 + 1 puts the clip operation directly after the source
				// operation in the same collection, so it is drawn right after the fill.
				h.AddDrawOperation(p, coll, index2 + 1);

				// This cast assumes the standard operation for a clip element is a
				// DrawOperationCollection. Otherwise it throws InvalidCastException.
				DrawOperationCollection c = (DrawOperationCollection)p;


				IDrawOperation gop = DrawOrderManager.GetStandardDrawOperation(be);
				// The border's draw operation goes inside the clip operation, so it is drawn under
				// that clip.
				h.AddDrawOperation(gop, c, -1);
			}


			// Refresh runs once, after all additions. The undo is then registered as one composite
			// step, and the actions control receives the source variable's name, not the border's.
			h.Refresh();

			app.AddUndo(a);
			
			m_actionsControl.AddVariable(m_selectedVariable);
		}


		/// <summary>
		/// Follows the same steps as BorderCurve, but links the Rectangle property and uses the
		/// "ellipseBorder" prefix when the name is taken.
		/// </summary>
		private void BorderEllipse(IVariable var)
		{
			IQuarino app = m_actionsControl.App;

			ExpressionLib.Calculator computer = app.QuarinoDocument.Calculator;

			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction a = new UndoSubUndoListAction(Language.Quarino.BORDER + " '" + var.Name + "'") ;
			QuarinoHelper h = new QuarinoHelper(app, a);

			EllipseBorderElement be = new EllipseBorderElement();
			be.Pen =this.GetPen();
			string name = var.Name;
			name = name.Replace("Fill", "");
			int index = 0;
			for(int i = 0; i < name.Length; i++)
			{
				if(char.IsNumber(name[i]))
				{
					break;
				}
				index++;
			}
			name = name.Substring(0, index) + "Border" + name.Substring(index);

			if(computer.Variable(name) != null)
			{
				name = computer.GenerateNewName("ellipseBorder");
			}

			be.Name = name;
			h.AddVariable(be);

			// An ellipse is defined by its bounding Rectangle, so that property is the one shared
			// with the border.
			Reference r = new Reference(be, "Rectangle", var, "Rectangle");
			h.AddReference(r);


			ClipElement el = new ClipElement();

			string clipName= "clip" + Char.ToUpper(name[0]) + name.Substring(1);

			if(computer.Variable(clipName) != null)
			{
				clipName = computer.GenerateNewName("clip");
			}
			el.Name = clipName;

			h.AddVariable(el);

			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(var);


			foreach(IDrawOperation op in ops) 
			{

				string loc = doc.DrawOrderManager.PathOf(op);
				DrawOperationCollection coll;

				if(loc.IndexOf('\\') == -1)
				{

					coll = doc.DrawOrderManager;
				} 
				else
				{
					coll = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(loc.Substring(0, loc.LastIndexOf('\\')));
				}

				int index2 = coll.IndexOf(op);


				IDrawOperation p = DrawOrderManager.GetStandardDrawOperation(el);

				h.AddDrawOperation(p, coll, index2 + 1);

				DrawOperationCollection c = (DrawOperationCollection)p;


				IDrawOperation gop = DrawOrderManager.GetStandardDrawOperation(be);
				h.AddDrawOperation(gop, c, -1);
			}


			h.Refresh();
			app.AddUndo(a);
			m_actionsControl.AddVariable(m_selectedVariable);
		}


		/// <summary>
		/// Same steps as BorderEllipse, with a RectangleBorderElement and the "rectBorder" fallback
		/// prefix.
		/// </summary>
		private void BorderRectangle(IVariable var)
		{
			IQuarino app = m_actionsControl.App;

			ExpressionLib.Calculator computer = app.QuarinoDocument.Calculator;

			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction a = new UndoSubUndoListAction(Language.Quarino.BORDER + " '" + var.Name + "'") ;
			QuarinoHelper h = new QuarinoHelper(app, a);

			RectangleBorderElement be = new RectangleBorderElement();
			be.Pen =this.GetPen();
			string name = var.Name;
			name = name.Replace("Fill", "");
			int index = 0;
			for(int i = 0; i < name.Length; i++)
			{
				if(char.IsNumber(name[i]))
				{
					break;
				}
				index++;
			}
			name = name.Substring(0, index) + "Border" + name.Substring(index);

			if(computer.Variable(name) != null)
			{
				name = computer.GenerateNewName("rectBorder");
			}

			be.Name = name;
			h.AddVariable(be);

			Reference r = new Reference(be, "Rectangle", var, "Rectangle");
			h.AddReference(r);

			ClipElement el = new ClipElement();

			string clipName= "clip" + Char.ToUpper(name[0]) + name.Substring(1);
			if(computer.Variable(clipName) != null)
			{
				clipName = computer.GenerateNewName("clip");
			}

			el.Name = clipName;

			h.AddVariable(el);

			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(var);


			foreach(IDrawOperation op in ops) 
			{

				string loc = doc.DrawOrderManager.PathOf(op);
				DrawOperationCollection coll;

				if(loc.IndexOf('\\') == -1)
				{

					coll = doc.DrawOrderManager;
				} 
				else
				{
					coll = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(loc.Substring(0, loc.LastIndexOf('\\')));
				}

				int index2 = coll.IndexOf(op);


				IDrawOperation p = DrawOrderManager.GetStandardDrawOperation(el);

				h.AddDrawOperation(p, coll, index2 + 1);

				DrawOperationCollection c = (DrawOperationCollection)p;


				IDrawOperation gop = DrawOrderManager.GetStandardDrawOperation(be);
				h.AddDrawOperation(gop, c, -1);
			}


			h.Refresh();

			app.AddUndo(a);
			m_actionsControl.AddVariable(m_selectedVariable);
		}


		/// <summary>
		/// Same steps as BorderCurve, linking Points, with the "polygonBorder" fallback prefix.
		/// </summary>
		private void BorderPolygon(IVariable var)
		{
			IQuarino app = m_actionsControl.App;

			ExpressionLib.Calculator computer = app.QuarinoDocument.Calculator;

			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction a = new UndoSubUndoListAction(Language.Quarino.BORDER + " '" + var.Name + "'") ;
			QuarinoHelper h = new QuarinoHelper(app, a);

			PolygonBorderElement be = new PolygonBorderElement();
			be.Pen =this.GetPen();
			string name = var.Name;
			name = name.Replace("Fill", "");
			int index = 0;
			for(int i = 0; i < name.Length; i++)
			{
				if(char.IsNumber(name[i]))
				{
					break;
				}
				index++;
			}
			name = name.Substring(0, index) + "Border" + name.Substring(index);

			if(computer.Variable(name) != null)
			{
				name = computer.GenerateNewName("polygonBorder");
			}

			be.Name = name;
			h.AddVariable(be);

			Reference r = new Reference(be, "Points", var, "Points");
			h.AddReference(r);

			ClipElement el = new ClipElement();

			string clipName= "clip" + Char.ToUpper(name[0]) + name.Substring(1);
			if(computer.Variable(clipName) != null)
			{
				clipName = computer.GenerateNewName("clip");
			}

			el.Name = clipName;

			h.AddVariable(el);

			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(var);


			foreach(IDrawOperation op in ops) 
			{

				string loc = doc.DrawOrderManager.PathOf(op);
				DrawOperationCollection coll;

				if(loc.IndexOf('\\') == -1)
				{

					coll = doc.DrawOrderManager;
				} 
				else
				{
					coll = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(loc.Substring(0, loc.LastIndexOf('\\')));
				}

				int index2 = coll.IndexOf(op);


				IDrawOperation p = DrawOrderManager.GetStandardDrawOperation(el);

				h.AddDrawOperation(p, coll, index2 + 1);

				DrawOperationCollection c = (DrawOperationCollection)p;


				IDrawOperation gop = DrawOrderManager.GetStandardDrawOperation(be);
				h.AddDrawOperation(gop, c, -1);
			}


			h.Refresh();

			app.AddUndo(a);
			m_actionsControl.AddVariable(m_selectedVariable);
		}

		/// <summary>
		/// Unlike the other shape methods this one is public. It also needs more links: Text, Font,
		/// both alignments and Rectangle, so the outline matches the text's glyphs and layout.
		/// </summary>
		public void BorderText(IVariable var)
		{
			IQuarino app = m_actionsControl.App;

			ExpressionLib.Calculator computer = app.QuarinoDocument.Calculator;

			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction a = new UndoSubUndoListAction(Language.Quarino.BORDER + " '" + var.Name + "'") ;
			QuarinoHelper h = new QuarinoHelper(app, a);

			TextBorderElement be = new TextBorderElement();
			be.Pen = this.GetPen();

			string name = var.Name;
			name = name.Replace("Fill", "");
			int index = 0;
			for(int i = 0; i < name.Length; i++)
			{
				if(char.IsNumber(name[i]))
				{
					break;
				}
				index++;
			}
			name = name.Substring(0, index) + "Border" + name.Substring(index);

			if(computer.Variable(name) != null)
			{
				name = computer.GenerateNewName("textBorder");
			}

			be.Name = name;
			h.AddVariable(be);

			Reference r = new Reference(be, "Text", var, "Text");
			h.AddReference(r);


			Reference rFont = new Reference(be, "Font", var, "Font");
			h.AddReference(rFont);


			Reference rAlign = new Reference(be, "Alignment", var, "Alignment");
			h.AddReference(rAlign);

			Reference rVAlign = new Reference(be, "VerticalAlignment", var, "VerticalAlignment");
			h.AddReference(rVAlign);


			Reference rRectangle = new Reference(be, "Rectangle", var, "Rectangle");
			h.AddReference(rRectangle);

			ClipElement el = new ClipElement();

			string clipName= "clip" + Char.ToUpper(name[0]) + name.Substring(1);

			if(computer.Variable(clipName) != null)
			{
				clipName = computer.GenerateNewName("clip");
			}
			el.Name = clipName;

			IVariable clipVariable = el;

			h.AddVariable(clipVariable);

			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(var);


			foreach(IDrawOperation op in ops) 
			{

				string loc = doc.DrawOrderManager.PathOf(op);
				DrawOperationCollection coll;

				if(loc.IndexOf('\\') == -1)
				{

					coll = doc.DrawOrderManager;
				} 
				else
				{
					coll = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(loc.Substring(0, loc.LastIndexOf('\\')));
				}

				int index2 = coll.IndexOf(op);


				IDrawOperation p = DrawOrderManager.GetStandardDrawOperation(el);

				h.AddDrawOperation(p, coll, index2 + 1);

				DrawOperationCollection c = (DrawOperationCollection)p;


				IDrawOperation gop = DrawOrderManager.GetStandardDrawOperation(be);
				h.AddDrawOperation(gop, c, -1);
			}


			h.Refresh();

			app.AddUndo(a);
			m_actionsControl.AddVariable(m_selectedVariable);
		}
		#endregion
		
		/// <summary>
		/// Uses whatever width and Absolute values the step holds when its Next button is clicked.
		/// </summary>
		private void m_borderWidthStep_NextClicked(object sender, System.EventArgs e)
		{
			Border();
		}
	}
}
