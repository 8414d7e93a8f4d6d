/*
 * Lets the user move, rotate, scale and mirror a matrix element by dragging around a 200-by-200
 * frame centred on its local origin, and lets them draw a new curve, open curve, rectangle or
 * ellipse inside it. MouseDown reads the shared mode and does one of two things: it hands off to a
 * curve or rectangle sub-tool, or it records a snapshot of the matrix and an operation kind.
 * MouseMove then changes Offset, Rotate or Scale through the manager's translate, rotate and scale
 * helpers. MouseUp, or the next MouseDown, turns the change into a named undo action raised
 * through Changed. Draw shows the frame, grid and handles, with feedback shapes chosen from the
 * same operation state. When a sub-tool finishes, a colour dialog either fills the new shape and
 * merges everything into one undo step, or rolls the creation back.
 */
namespace IxlaNex
{
	using System;
    using HelpLib;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using SvenLib;
	using System.Drawing.Text;
	using System.Windows.Forms;


	public class MatrixDrawingTool : ITool
	{
		/// <summary>
		/// These strings are also the mode names and tooltip texts given to the shared
		/// ToolModeManager, so the comparisons in Cursor, MouseDown and m_subTool_Changed must
		/// match them exactly.
		/// </summary>
		public const string MODE_MOVE="Move";
		public const string MODE_ROTATE="Rotate" ; 
		public const string MODE_SCALE="Scale"; 		
		public const string MODE_FLIP_X="Flip X";		
		public const string MODE_FLIP_Y="Flip Y";
		public const string MODE_DRAW_CURVE="Draw Curve";
		public const string MODE_DRAW_OPEN_CURVE="Draw Open Curve";
		public const string MODE_DRAW_RECTANGLE="Draw Rectangle";
		public const string MODE_DRAW_ELLIPSE="Draw Ellipse";
        private MatrixElement m_matrix;
        /// <summary>
        /// NONE while idle; DRAG, ROTATE or EXPAND from the mouse-down that starts a gesture until
        /// EndCurrent resets it.
        /// </summary>
        private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// Frame part under the pointer or forced at mouse-down; during EXPAND it decides which
		/// scale components change, and when idle AllowSelection reads it.
		/// </summary>
		private RectangleHelper.RECTANGLE_PART m_rectanglePart;
		/// <summary>
		/// Scale at mouse-down; EXPAND multiplies it by the helper's factor each move, so the
		/// result never compounds across moves.
		/// </summary>
		private PointF m_oldScale;
        private QuarinoDocument m_doc;
        /// <summary>
        /// Copy taken at mouse-down; the scale helper measures against it and EndCurrent stores it
        /// as the before value of the undo entry.
        /// </summary>
        private MatrixElement m_oldValue = null;
		/// <summary>
		/// Set by KeyDown and KeyUp and read only by Snap, where holding Shift turns snapping off.
		/// </summary>
		private bool m_shiftDown = false;

		/// <summary>
		/// Static, so every instance shares one selected mode.
		/// </summary>
		private static ToolModeManager m_toolModeManager;
		/// <summary>
		/// Gray at alpha 130; Draw swaps the alpha to 125 while a gesture runs.
		/// </summary>
		private Color m_color = Color.FromArgb(130, Color.Gray) ;
		private Cursor m_cursor = Cursors.Default;
        /// <summary>
        /// Length of the mouse-down point as given by Vecmath.Length; Draw uses it as the radius of
        /// the rotate and uniform-scale circles.
        /// </summary>
        private float m_mouseDownLengthFromCenter = 0;

		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
			}
		}
        public Cursor Cursor
        {
            get
            {
				// All four draw modes show a cross regardless of hover state; other modes show the
				// cursor chosen by hover or by the gesture start.
				string mode = m_toolModeManager.SelectedMode;
				if(mode==MODE_DRAW_CURVE || mode==MODE_DRAW_OPEN_CURVE || mode==MODE_DRAW_RECTANGLE || mode==MODE_DRAW_ELLIPSE)
					return Cursors.Cross;
                return m_cursor;
            }
            set
            {
                m_cursor = value;
            }
        }

        public MatrixElement Matrix
        {
            get
            {
                return m_matrix;
            }
            set
            {
                m_matrix = value;
            }
        }

        /// <summary>
        /// Raises Changed with an undo action built elsewhere, so callers can push it through the
        /// same channel EndCurrent uses.
        /// </summary>
        public void ProcessChanged(UndoSubUndoListAction undo)
        {
            if (this.Changed != null)
                Changed(this, new UndoActionEventArgs(undo));
        }

        public bool IsDoingSomething
        {
            get
            {
                return !(m_operation==OPERATION.NONE);
            }
        }


        public void Draw(ToolManager manager)
        {
            ToolGraphics g = manager.ToolGraphics;

            // Matrix.Multiply prepends by default, so the inverse of the element's matrix is
            // applied before the tool transform and the axes and outline are drawn with m_matrix's
            // offset, rotation and scale undone.
            Matrix oldBase = g.GetTransform(this);
            Matrix newBase = oldBase.Clone();
            Matrix inverted = m_matrix.Matrix.Clone();
            inverted.Invert();
            newBase.Multiply(inverted);
            g.SetTransform(this, newBase);

            // axes
            g.DrawLine(new Pen(Color.FromArgb(100, Color.Lime), 3), 0, 0, 100, 0);
            g.DrawLine(new Pen(Color.FromArgb(100, Color.Red), 3), 0, 0, 0, 100);

            

            // Thin, nearly transparent outline of the frame in the inverse-transformed space.
            Pen matrixPen = new Pen(Color.FromArgb(50, 0, 0, 0), 1);
            g.DrawLine(matrixPen, -100, -100, 100, -100);
            g.DrawLine(matrixPen, 100, -100, 100, 100);
            g.DrawLine(matrixPen, 100, 100, -100, 100);
            g.DrawLine(matrixPen, -100, 100, -100, -100);

            // The original transform must be back before the grid, handles and feedback shapes,
            // which are drawn in the element's own space.
            g.SetTransform(this, oldBase);


			Pen p = new Pen(m_color);


			bool isHitRectangle;
			// Feedback shapes appear only during a gesture and depend on the operation and the
			// frame part captured at mouse-down.
			if(m_operation == OPERATION.DRAG || m_operation == OPERATION.ROTATE
                    || m_operation == OPERATION.EXPAND)
			{
				// True only for the four edges; a corner or NONE counts as a uniform scale and
				// gets the circle instead.
				isHitRectangle = m_rectanglePart == RectangleHelper.RECTANGLE_PART.LEFT
                                || m_rectanglePart == RectangleHelper.RECTANGLE_PART.TOP
                                || m_rectanglePart == RectangleHelper.RECTANGLE_PART.RIGHT
                                || m_rectanglePart == RectangleHelper.RECTANGLE_PART.BOTTOM;
                if (m_operation == OPERATION.EXPAND && isHitRectangle)
                {
                    // Highlights the snap result: with old scale (1, 2), dragging a side until X
                    // reaches 2 gives (2, 2) and a blue frame, while X reaching -2 gives (-2, 2)
                    // and a red one.
                    if (m_matrix.Scale.X == m_matrix.Scale.Y)
                    {
                        g.DrawRectangle(new Pen(Color.FromArgb(150, 0, 0, 200), 3),
                            -100, -100, 200, 200);
                    }
                    else if (m_matrix.Scale.X == -m_matrix.Scale.Y)
                    {
                        g.DrawRectangle(new Pen(Color.FromArgb(150, 200, 0, 0), 3),
                            -100, -100, 200, 200);
                    }
                }
                else if (m_operation == OPERATION.EXPAND && !isHitRectangle)
                {
                    // The circle keeps the mouse-down radius and is drawn through the element's
                    // transform, so it grows and shrinks with the scale.
                    float length = m_mouseDownLengthFromCenter;
                    g.DrawEllipseTransformed(new Pen(Color.FromArgb(150, 0, 0, 200), 2),
                        -length, -length, length * 2, length * 2);
                }
                else if(m_operation == OPERATION.ROTATE)
                {
                    // The dot of diameter 10 sits on the local X axis at the circle's edge, so it
                    // turns with the element and shows the rotation.
                    float length = m_mouseDownLengthFromCenter;
                    g.DrawEllipseTransformed(new Pen(Color.FromArgb(150, 0, 0, 200), 2),
                        -length, -length, length * 2, length * 2);
                    g.FillEllipse(new QuarinoSolidBrush(Color.FromArgb(150, 200, 0, 0)),
                        length-5, -5, 10, 10);
                }
			}
            if (m_operation == OPERATION.DRAG || m_operation == OPERATION.ROTATE
                || m_operation == OPERATION.EXPAND)
            {
                // FromArgb(alpha, color) keeps the RGB of m_color and replaces only its alpha.
                p = new Pen(Color.FromArgb(125, m_color));
            }
            float i;
            // Steps of 20 from -100 to 100 inclusive give 11 lines in each direction, the outer
            // ones lying on the frame.
            for (i = -100; i <= 100; i += 20)
            {
                g.DrawLine(p,
					i, -100, i, 100);
                g.DrawLine(p,
                    -100, i, 100, i);
            }


			// Arrows 30 units long (10 times ArrowSizeInt) mark the corners: bluePen, which is
			// yellow, marks top-left and bottom-right, and yellowPen, which is orange, marks the
			// other two.
			Pen yellowPen = new Pen(Color.Orange, 3);
			yellowPen.EndCap = LineCap.ArrowAnchor;
			yellowPen.StartCap = LineCap.ArrowAnchor;
			Pen bluePen = new Pen(Color.Yellow, 3);
			bluePen.EndCap = LineCap.ArrowAnchor;
			bluePen.StartCap = LineCap.ArrowAnchor;
			const int ArrowSizeInt = 3;
			g.DrawLine(bluePen, -100, -100,  -100+10*ArrowSizeInt, -100);
			g.DrawLine(bluePen, -100, -100, -100, -100+10*ArrowSizeInt);
			g.DrawLine(bluePen, 100, 100, 100-10*ArrowSizeInt, 100);
			g.DrawLine(bluePen, 100, 100, 100, 100-10*ArrowSizeInt);
			g.DrawLine(yellowPen, 100, -100, 100-10*ArrowSizeInt, -100);
			g.DrawLine(yellowPen, 100, -100, 100, -100+10*ArrowSizeInt);
			g.DrawLine(yellowPen, -100, 100, -100+10*ArrowSizeInt, 100);
			g.DrawLine(yellowPen, -100, 100, -100, 100-10*ArrowSizeInt);
        }

        public void KeyDown(ToolManager manager, Keys key)
        {
            // Only the Shift key is tracked; every other key is ignored.
            if(key == Keys.ShiftKey)
                m_shiftDown = true;
        }

        public void KeyUp(ToolManager manager, Keys key)
        {
            if (key == Keys.ShiftKey)
                m_shiftDown = false;
        }

        public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
        {
            // Any unfinished gesture is committed as its own undo entry before a new one starts.
            EndCurrent(manager);

            // x and y come in the element's local space, the same space as the frame, so they go
            // through PointToParent before the helpers use them.
            PointF pos = new PointF(x,y);

			string mode = this.ToolModeManager.SelectedMode;
			if(mode==MODE_DRAW_CURVE || mode==MODE_DRAW_OPEN_CURVE
				 || mode==MODE_DRAW_RECTANGLE || mode==MODE_DRAW_ELLIPSE)
			{
				// Outside an IQuarino host a click in a draw mode does nothing but end the
				// previous gesture.
				if(manager.App is IQuarino)
				{
					m_quarinoApp = (IQuarino)manager.App;
                    m_undo = new UndoSubUndoListAction("Undo Draw");
					m_helper = new QuarinoHelper(m_quarinoApp, m_undo);
					IVariable newVar = null;
					if(mode==MODE_DRAW_CURVE)
					{
						newVar = new CurveElement();
                        newVar.Name = m_doc.Calculator.GenerateNewName("curve");
						CurveTool tmpTool = new CurveTool(manager);
						tmpTool.Curve = (ICurve)newVar;
						m_subTool = tmpTool;
						m_subTool.ToolModeManager.SelectedMode = "Draw";
					}
					else if(mode==MODE_DRAW_OPEN_CURVE)
					{
						newVar = new OpenCurveElement();
                        newVar.Name = m_doc.Calculator.GenerateNewName("openCurve");
						CurveTool tmpTool = new CurveTool(manager);
						tmpTool.Curve = (ICurve)newVar;
						m_subTool = tmpTool;
						m_subTool.ToolModeManager.SelectedMode = "Draw";
					}
					else if(mode==MODE_DRAW_RECTANGLE)
					{
						newVar = new RectangleElement();
                        newVar.Name = m_doc.Calculator.GenerateNewName("rect");
						RectangleTool tmpTool = new RectangleTool(manager);
						tmpTool.Rectangle = (IRectangle)newVar;
						m_subTool = tmpTool;
						// Rectangle and ellipse start empty at the origin; the rectangle sub-tool
						// in Set Rectangle mode sizes them from the drag.
						tmpTool.Rectangle.Rectangle = new RectangleF(0, 0, 0, 0);
						m_subTool.ToolModeManager.SelectedMode = "Set Rectangle";
					}
					else if(mode==MODE_DRAW_ELLIPSE)
					{
						newVar = new EllipseElement();
                        newVar.Name = m_doc.Calculator.GenerateNewName("ellipse");
						RectangleTool tmpTool = new RectangleTool(manager);
						tmpTool.Rectangle = (IRectangle)newVar;
						m_subTool = tmpTool;
						tmpTool.Rectangle.Rectangle = new RectangleF(0, 0, 0, 0);
						m_subTool.ToolModeManager.SelectedMode = "Set Rectangle";
					}
					// The variable, its draw operation and the selection all go through m_helper,
					// so each is recorded in m_undo and the whole creation can be rolled back.
					m_helper.AddVariable(newVar);
					// add to matrix
					IDrawOperation selectedDrawOp = m_quarinoApp.DrawOrderControl.SelectedDrawOperation;
					// The selected draw operation must be a MatrixDrawOperation, or the cast
					// throws; the new shape becomes its child, appended at index -1.
					MatrixDrawOperation parentOp = (MatrixDrawOperation)selectedDrawOp;				
                    IDrawOperation stdDrawOp = DrawOrderManager.GetStandardDrawOperation(newVar);
					m_helper.AddDrawOperation(
                        stdDrawOp,
                        parentOp, -1);
					m_helper.Refresh();
					m_helper.SelectDrawOperation(stdDrawOp);
					// Subscribed before the hand-off so the sub-tool's completion comes back to
					// m_subTool_Changed; the same click is then forwarded so drawing begins with
					// it.
					m_subTool.Changed += new ChangedEventHandler(m_subTool_Changed);
					m_quarinoApp.ToolManager.StartTool(m_subTool);
					m_subTool.MouseDown(manager, x,y,button);
				}
				return;
			}
			else if(mode==MODE_ROTATE)
			{
				StartRotate(manager, x, y);
				return;
			}
			else if(mode==MODE_SCALE)
			{
				StartZoom(manager, x, y);
				return;
			}
			else if(mode==MODE_FLIP_X)
			{
                // Forcing the RIGHT part makes MouseMove change only the X scale; FLIP_Y below
                // forces TOP for the Y scale.
                m_rectanglePart = RectangleHelper.RECTANGLE_PART.RIGHT;
                m_mouseDownLengthFromCenter = Vecmath.Length(pos);
                m_oldValue = (MatrixElement)m_matrix.Copy();
                manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(pos),
                    m_oldValue.PointToParent(new PointF(0, 0)));

                m_oldScale = m_oldValue.Scale;
                m_operation = OPERATION.EXPAND;
				return;
			}
			else if(mode==MODE_FLIP_Y)
			{
                m_rectanglePart = RectangleHelper.RECTANGLE_PART.TOP;
                m_mouseDownLengthFromCenter = Vecmath.Length(pos);
                m_oldValue = (MatrixElement)m_matrix.Copy();
                manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(pos),
                    m_oldValue.PointToParent(new PointF(0, 0)));

                m_oldScale = m_oldValue.Scale;
                m_operation = OPERATION.EXPAND;
				return;
			}


            // Hit test against the fixed local frame, so edges and corners lie at ±100 whatever
            // the matrix's scale.
            m_rectanglePart = manager.RectangleHelper.HitPart(pos.X, pos.Y, new RectangleF(-100, -100, 200, 200));
			bool shiftDown = manager.InputHelper.IsShiftDown;
			// Shift, or both buttons held, gives a uniform scale from any point, not only from the
			// frame.
			if(shiftDown || (manager.InputHelper.IsLeftMouseDown && manager.InputHelper.IsRightMouseDown))
			{
				StartZoom(manager, x, y);
			}
			else if ((button==MouseButtons.Left && m_rectanglePart!=RectangleHelper.RECTANGLE_PART.NONE) || shiftDown)
			{
				// The cursor matches the grabbed part, such as a side or corner arrow.
				m_cursor = manager.RectangleHelper.RectanglePartCursor(m_rectanglePart);

				if(shiftDown) m_rectanglePart = RectangleHelper.RECTANGLE_PART.NONE;
				if(m_rectanglePart==RectangleHelper.RECTANGLE_PART.NONE) m_cursor = Cursors.SizeWE;

                // Same set-up as StartZoom, except that the grabbed part is kept so an edge scales
                // one axis only.
                m_mouseDownLengthFromCenter = Vecmath.Length(pos);
				m_oldValue = (MatrixElement)m_matrix.Copy();
                manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(pos),
                    m_oldValue.PointToParent(new PointF(0, 0)));
                
                m_oldScale = m_oldValue.Scale;
                m_operation = OPERATION.EXPAND;
			}
			else if(button==MouseButtons.Left)
			{
				StartMove(manager, x, y);
			}
			else if(button==MouseButtons.Right)
			{
				StartRotate(manager, x,y);
			}
        }

		/// <summary>
		/// Setting the part to NONE sends MouseMove to the uniform-scale branch.
		/// </summary>
		private void StartZoom(ToolManager manager, float x, float y)
		{
			m_rectanglePart = RectangleHelper.RECTANGLE_PART.NONE;

			PointF pos = new PointF(x,y);


			m_cursor = Cursors.SizeWE;
            m_mouseDownLengthFromCenter = Vecmath.Length(pos);
			m_oldValue = (MatrixElement)m_matrix.Copy();

            manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(pos),
                m_oldValue.PointToParent(new PointF(0, 0)));

            m_oldScale = m_oldValue.Scale;
            m_operation = OPERATION.EXPAND;
			
		}

		/// <summary>
		/// The helper gets the parent-space position, because Offset is expressed in the parent's
		/// space.
		/// </summary>
		private void StartMove(ToolManager manager, float x, float y)
		{
			manager.TranslateHelper.Step1_SetMouseDown(m_matrix.PointToParent(new PointF(x,y)));
			m_cursor = Cursors.SizeAll;
			m_operation = OPERATION.DRAG;
			m_oldValue = (MatrixElement)m_matrix.Copy();
		}

		/// <summary>
		/// The rotation pivot is the element's origin mapped to parent space; the local distance is
		/// kept for the feedback circle.
		/// </summary>
		private void StartRotate(ToolManager manager, float x, float y)
		{
			PointF pos = new PointF(x,y);

            manager.RotateHelper.Step1_SetMouseDown(m_matrix.PointToParent(new PointF(x,y)),
                m_matrix.PointToParent(new PointF(0, 0)));

			m_mouseDownLengthFromCenter = Vecmath.Length(pos);

			m_cursor = Cursors.PanNE;
			m_operation = OPERATION.ROTATE;
			m_oldValue = (MatrixElement)m_matrix.Copy();
		}



        /// <summary>
        /// Snaps to ±snapValue within margin; with snapValue 1 and margin 0.07, 1.05 becomes 1,
        /// -0.96 becomes -1, and 0.9 stays 0.9; with Shift held the value is returned as is.
        /// </summary>
        private float Snap(float currentValue, float snapValue, float margin)
        {
			if(m_shiftDown)
				return currentValue;

            if (Math.Abs(currentValue - snapValue) < margin)
                return snapValue;
            if (Math.Abs(currentValue + snapValue) < margin)
                return -snapValue;
            return currentValue;
        }

        public void MouseMove(ToolManager manager, float x, float y)
        {
            switch(m_operation)
            {
                case OPERATION.DRAG: {

                    // The result is added to the current Offset on every move, so translation
                    // builds up step by step instead of being recomputed from m_oldValue.
                    PointF newPoint = manager.TranslateHelper.Step2_MoveToDelta(m_matrix.PointToParent(new PointF(x,y)));
                    m_matrix.Offset = Vecmath.Add(m_matrix.Offset, newPoint);
                    break;
                }
                case OPERATION.ROTATE:
				{

					float f = manager.RotateHelper.Step2_MoveTo(m_matrix.PointToParent(new PointF(x,y)));
					
                    // The angle is likewise added to the current rotation on each move.
                    m_matrix.Rotate += f;
					break;
				}
                case OPERATION.EXPAND:
				{

					PointF pos = m_matrix.PointToParent(new PointF(x,y));

					// Moves where the parent-space point has X or Y exactly zero leave the scale
					// unchanged.
					if(pos.X!=0 && pos.Y!=0)
					{
						PointF newScaleDelta
							= manager.ScaleHelper.Step2_Compute(pos,
							m_oldValue);
                        // Margin for Snap, in scale units, measured against the other axis's old
                        // scale.
                        float snapMargin = 0.07f;
						switch(m_rectanglePart)
						{
							case RectangleHelper.RECTANGLE_PART.LEFT:
							case RectangleHelper.RECTANGLE_PART.RIGHT:
                                // Only X changes, snapped to ±old Y; for example, old scale (1, 2)
                                // and a factor of 1.97 give 1.97, which snaps to 2 and yields (2,
                                // 2).
                                m_matrix.Scale = new PointF(Snap(m_oldScale.X * newScaleDelta.X, m_oldScale.Y, snapMargin), m_oldScale.Y);
								break;
							case RectangleHelper.RECTANGLE_PART.TOP:
							case RectangleHelper.RECTANGLE_PART.BOTTOM:
                                m_matrix.Scale = new PointF(m_oldScale.X, Snap(m_oldScale.Y * newScaleDelta.Y, m_oldScale.X, snapMargin));
								break;
							default:
                                // Corners and NONE use one factor for both axes, which keeps the
                                // X/Y ratio of m_oldScale.
                                float f2 = manager.ScaleHelper.Step2_ComputeScale(pos, m_oldValue);
								m_matrix.Scale = new PointF(m_oldScale.X * f2, m_oldScale.Y * f2);
								break;
						}
					}
					break;
				}
                default:
                {
                    // While idle, hovering updates the part and cursor, which Cursor and
                    // AllowSelection then report.
                    PointF pos = new PointF(x, y);
                    m_rectanglePart = manager.RectangleHelper.HitPart(pos.X, pos.Y, new RectangleF(-100, -100, 200, 200));
					if(m_rectanglePart!=RectangleHelper.RECTANGLE_PART.NONE)
						m_cursor = manager.RectangleHelper.RectanglePartCursor(m_rectanglePart);
					else
						m_cursor = Cursors.SizeAll;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one undo action per gesture, labelled by the operation and named with the
        /// matrix's name in quotes when it has one, from the mouse-down snapshot and a copy of the
        /// current matrix.
        /// </summary>
        private void EndCurrent(ToolManager manager)
        {
            if (m_operation != OPERATION.NONE) // something happened
            {
                UndoSubUndoListAction subUndoList = null;
                string text = "";

                if (m_operation == OPERATION.DRAG)
                    text = Language.Quarino.MOVE_MATRIX;
                else if (m_operation == OPERATION.ROTATE)
                    text = Language.Quarino.ROTATE_MATRIX;
                else if (m_operation == OPERATION.EXPAND)
                    text = Language.Quarino.SCALE_MATRIX;

                if (m_matrix.Name != null)
                {
                    text += " '" + m_matrix.Name + "'";
                }

                // The action is raised even if the matrix did not change.
                subUndoList = new UndoSubUndoListAction(text);

				if(!(manager.App is IStickman))
				{
					// stickman stores the variables too and all undo functions
					// were implemented there.
					subUndoList.AddSubUndo(new ChangeVariableSubUndo(manager.App,
						m_oldValue, (MatrixElement)m_matrix.Copy()));
				}
                
                // Reset before Changed: an editor that restarts the tool there finds it idle.
                m_operation = OPERATION.NONE;
                if (this.Changed != null)
                    Changed(this, new UndoActionEventArgs(subUndoList));
            }
            m_operation = OPERATION.NONE;
        }

        /// <summary>
        /// Every button release ends the gesture, whichever button went down.
        /// </summary>
        public void MouseUp(ToolManager manager, MouseButtons button)
        {
            EndCurrent(manager);
        }





        public event ChangedEventHandler Changed;

        /// <summary>
        /// The same matrix instance the tool edits in place, not a copy.
        /// </summary>
        public object Manipulated
        {
            get
            {
                return m_matrix;
            }
        }

        public event RequestDrawingEventHandler RequestDrawing;


        public MatrixDrawingTool(QuarinoDocument doc, bool useObjectReference)
        {
            m_doc = doc;
            if (RequestDrawing != null)
                RequestDrawing(this, new EventArgs());
        }


        /// <summary>
        /// Exact float comparison of the offset, rotation and both scale components; any difference
        /// at all counts as a change.
        /// </summary>
        public static bool HasChanged(MatrixElement oldValue, MatrixElement newValue)
        {
            if (oldValue.Offset.X != newValue.Offset.X ||
                oldValue.Offset.Y != newValue.Offset.Y ||
                oldValue.Rotate != newValue.Rotate ||
                oldValue.Scale.X != newValue.Scale.X ||
                oldValue.Scale.Y != newValue.Scale.Y)
            {
                return true;
            }
            return false;
        }


        public IObjectBrowserData ObjectBrowserData()
        {
            return new MatrixToolObjectBrowserData();
        }
        



		public virtual ToolModeManager ToolModeManager
		{
			get
			{
				return m_toolModeManager;
			}
		}

		/// <summary>
		/// State for the draw modes, set in MouseDown and used and cleared in m_subTool_Changed.
		/// </summary>
		private UndoSubUndoListAction m_undo = null;
		private QuarinoHelper m_helper = null;
		private ITool m_subTool = null;
		private IQuarino m_quarinoApp = null;

		/// <summary>
		/// Selection is allowed only when no frame part is under the pointer or captured.
		/// </summary>
		public bool AllowSelection(ToolManager manager)
		{
			if (m_rectanglePart == RectangleHelper.RECTANGLE_PART.NONE)
				return true;
			return false;
		}
		public string Title
		{
			get
			{
				return "Matrix Tool";
			}
		}


		/// <summary>
		/// Runs when the sub-tool reports its shape is finished; the user then picks a fill or pen
		/// colour.
		/// </summary>
		private void m_subTool_Changed(object sender, UndoActionEventArgs evt)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.Color = Color.Gray;
			dlg.CustomColors = Utils.CustomColors;
			dlg.FullOpen = true;
			dlg.SolidColorOnly = false;
			dlg.AnyColor = true;

			// The sub-tool's action joins m_undo before the dialog, so a cancel also undoes the
			// drawing itself.
			m_undo.AddSubUndo(evt.UndoAction);
			if(dlg.ShowDialog()!=DialogResult.OK)
			{
				// A cancel rolls back the whole creation, clears the event's action so nothing is
				// recorded, and returns control to this tool.
				m_undo.Undo();
				evt.UndoAction = null;
				m_quarinoApp.ToolManager.StartTool(this);
				m_subTool.Changed -= new ChangedEventHandler(m_subTool_Changed);
				m_subTool = null;
				return;
			}
			// Curves, rectangles and ellipses get a solid brush; the open curve instead gets a
			// 3-wide pen and new start and end indices; each change is recorded through m_helper
			// with a prior copy.
			if(m_toolModeManager.SelectedMode==MODE_DRAW_CURVE)
			{
				CurveElement el = (CurveElement)((CurveTool)m_subTool).Curve;
                IVariable oldVar = el.Copy();
				el.Brush = new QuarinoSolidBrush(dlg.Color);
				m_helper.ChangedVariable(oldVar, el);
			}
			else if(m_toolModeManager.SelectedMode==MODE_DRAW_OPEN_CURVE)
			{
				OpenCurveElement el = (OpenCurveElement)((CurveTool)m_subTool).Curve;
                IVariable oldVar = el.Copy();
				el.StartIndex = 1;
				el.EndIndex = -1-1;
				el.Pen = new Pen(dlg.Color, 3);
				m_helper.ChangedVariable(oldVar, el);
			}
			else if(m_toolModeManager.SelectedMode==MODE_DRAW_RECTANGLE)
			{
				RectangleElement el = (RectangleElement)((RectangleTool)m_subTool).Rectangle;
                IVariable oldVar = el.Copy();
				el.Brush = new QuarinoSolidBrush(dlg.Color);
				m_helper.ChangedVariable(oldVar, el);
			}
			else if(m_toolModeManager.SelectedMode==MODE_DRAW_ELLIPSE)
			{
				EllipseElement el = (EllipseElement)((RectangleTool)m_subTool).Rectangle;
                IVariable oldVar = el.Copy();
				el.Brush = new QuarinoSolidBrush(dlg.Color);
				m_helper.ChangedVariable(oldVar, el);
			}
			// Custom colours picked in the dialog are written back so the next dialog offers them.
			Utils.CustomColors = dlg.CustomColors;

			// Selects the parent of the newly selected shape, that is, the matrix operation the
			// shape was added under.
			m_helper.SelectDrawOperation((MatrixDrawOperation)m_quarinoApp.QuarinoDocument.DrawOrderManager.GetParent(m_quarinoApp.DrawOrderControl.SelectedDrawOperation));
			m_quarinoApp.ToolManager.StartTool(this);

            // Replacing the event's action with m_undo makes the creation, drawing and colour
            // change a single "Undo Draw" step.
            evt.UndoAction = m_undo;

			// A new delegate with the same target and method removes the earlier subscription,
			// since delegates compare by target and method.
			m_subTool.Changed -= new ChangedEventHandler(m_subTool_Changed);
			m_subTool = null;
		}

		/// <summary>
		/// Three parallel arrays of nine entries in one order; the tooltips reuse the mode names,
		/// both curve modes share Draw.ico, and rectangle and ellipse share RectangleDraw.ico.
		/// </summary>
		static MatrixDrawingTool()
		{
			string[] modes = new string[]{MODE_MOVE,MODE_ROTATE,MODE_SCALE,MODE_FLIP_X, MODE_FLIP_Y, MODE_DRAW_CURVE, MODE_DRAW_OPEN_CURVE, MODE_DRAW_RECTANGLE, MODE_DRAW_ELLIPSE};
			string[] tooltipTexts = new string[]{MODE_MOVE,MODE_ROTATE,MODE_SCALE, MODE_FLIP_X, MODE_FLIP_Y, MODE_DRAW_CURVE, MODE_DRAW_OPEN_CURVE, MODE_DRAW_RECTANGLE, MODE_DRAW_ELLIPSE};
			string[] paths = new string[]{"MatrixMove.ico","MatrixRotate.ico","MatrixScale.ico","MatrixFlipX.ico","MatrixFlipY.ico","Draw.ico","Draw.ico","RectangleDraw.ico","RectangleDraw.ico"};
			m_toolModeManager = new ToolModeManager(modes, tooltipTexts, paths);
		}

	}
}
