/*
 * Interactive editor for the offset, rotation and scale of a MatrixElement, working in the
 * element's local space around a 200 by 200 box centred on the origin. MouseDown hit-tests that
 * box and starts one operation (move, rotate, edge scale or uniform scale), saving a copy of the
 * matrix. MouseMove applies deltas from the ToolManager's translate, rotate and scale helpers.
 * MouseUp, or the next MouseDown, calls EndCurrent, which wraps the saved and current values in an
 * undo action raised through Changed. Draw reads the same operation state to show guides. Matrix
 * must be set before any mouse or draw call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SvenLib;
using static IxlaNex.Language;

namespace IxlaNex
{
    public class MatrixTool : ITool
    {
        /// <summary>
        /// Default grid colour is gray at alpha 130; during an operation the grid uses this colour
        /// again at alpha 125.
        /// </summary>
        private Color m_color = Color.FromArgb(130, Color.Gray);
        public System.Drawing.Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }



        private Cursor m_cursor = Cursors.Default;
        public System.Windows.Forms.Cursor Cursor
        {
            get { return m_cursor; }
            set { m_cursor = value; }
        }

        private MatrixElement m_matrix;
        /// <summary>
        /// Current gesture; NONE means idle, and EndCurrent resets it to NONE after committing.
        /// </summary>
        private OPERATION m_operation;
        /// <summary>
        /// Box part last hit-tested, set on MouseDown and on idle MouseMove. It picks the scaling
        /// axis and controls AllowSelection.
        /// </summary>
        private RectangleHelper.RECTANGLE_PART m_rectanglePart;
        /// <summary>
        /// Scale at the start of a scale gesture; each MouseMove multiplies this original value, so
        /// changes don't compound between moves.
        /// </summary>
        private PointF m_oldScale;

        public MatrixElement Matrix
        {
            get { return m_matrix; }
            set { m_matrix = value; }
        }



        #region || ITool Members ||
        private QuarinoDocument m_doc;
        /// <summary>
        /// Copy of the matrix taken when a gesture starts; EndCurrent passes it to the undo entry
        /// as the value before the change.
        /// </summary>
        MatrixElement m_oldValue = null;



        /// <summary>
        /// Lets callers publish an undo action through this tool's Changed event; nothing happens
        /// if no one is subscribed.
        /// </summary>
        public void ProcessChanged(UndoSubUndoListAction undo)
        {
            if (m_Changed != null)
            {
                m_Changed(this, new UndoActionEventArgs(undo));
            }
        }


        public bool IsDoingSomething
        {
            get
            {
                if (m_operation == OPERATION.NONE)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Held-Shift flag maintained by KeyDown and KeyUp. Only Snap reads it; MouseDown asks
        /// InputHelper instead.
        /// </summary>
        bool m_shiftDown = false;
        public void Draw(ToolManager manager)
        {
            ToolGraphics g = manager.ToolGraphics;

            // m2 prepends the inverse of the element's matrix to the current tool transform
            // (Matrix.Multiply prepends by default), so the axis lines and faint square below are
            // drawn with the element's own matrix taken back out. The transform is restored
            // afterwards.
            System.Drawing.Drawing2D.Matrix m = g.GetTransform(this);
            System.Drawing.Drawing2D.Matrix mm = m_matrix.Matrix.Clone();
            mm.Invert();
            System.Drawing.Drawing2D.Matrix m2 = m.Clone();
            m2.Multiply(mm);
            g.SetTransform(this, m2);
            // Lime marks the +X axis and red the +Y axis, each 100 units long.
            g.DrawLine(new Pen(Color.FromArgb(100, Color.Lime), 3), 0, 0, 100, 0);
            g.DrawLine(new Pen(Color.FromArgb(100, Color.Red), 3), 0, 0, 0, 100);

            Pen p = new Pen(Color.FromArgb(50, 0, 0, 0), 1);
            g.DrawLine(p, -100, -100, 100, -100);
            g.DrawLine(p, 100, -100, 100, 100);
            g.DrawLine(p, 100, 100, -100, 100);
            g.DrawLine(p, -100, 100, -100, -100);

            g.SetTransform(this, m);
            Pen pp = new Pen(m_color);

            Pen linePen;
            if (m_operation == OPERATION.DRAG || m_operation == OPERATION.ROTATE || m_operation == OPERATION.EXPAND)
            {
                // Edge parts scale one axis and other parts scale uniformly; the two cases get
                // different guides.
                bool shouldRenderOnTop = m_rectanglePart == RectangleHelper.RECTANGLE_PART.LEFT || m_rectanglePart == RectangleHelper.RECTANGLE_PART.TOP || m_rectanglePart == RectangleHelper.RECTANGLE_PART.RIGHT || m_rectanglePart == RectangleHelper.RECTANGLE_PART.BOTTOM;
                if (m_operation == OPERATION.EXPAND && shouldRenderOnTop)
                {
                    // A blue frame appears when both scales are exactly equal and a red one when
                    // they are equal in size but opposite in sign; otherwise no frame is drawn.
                    if (m_matrix.Scale.X == m_matrix.Scale.Y)
                    {

                        g.DrawRectangle(new Pen(Color.FromArgb(150, 0, 0, 200), 3), -100, -100, 200, 200);
                    }
                    else if (m_matrix.Scale.X == -m_matrix.Scale.Y)
                    {
                        g.DrawRectangle(new Pen(Color.FromArgb(150, 200, 0, 0), 3), -100, -100, 200, 200);
                    }
                }
                else if (m_operation == OPERATION.EXPAND && shouldRenderOnTop == false)
                {
                    // Circle radius is the cursor's distance from the origin at mouse down, in
                    // local units.
                    float xPos = m_mouseDownLengthFromCenter;
                    g.DrawEllipseTransformed(new Pen(Color.FromArgb(150, 0, 0, 200), 2), -xPos, -xPos, xPos * 2, xPos * 2);
                }
                else if (m_operation == OPERATION.ROTATE)
                {
                    float xPos = m_mouseDownLengthFromCenter;
                    g.DrawEllipseTransformed(new Pen(Color.FromArgb(150, 0, 0, 200), 2), -xPos, -xPos, xPos * 2, xPos * 2);
                    // The red dot sits on the circle at local (radius, 0).
                    g.FillEllipse(new QuarinoSolidBrush(Color.FromArgb(150, 200, 0, 0)), xPos - 5, -5, 10, 10);
                }
            }
            if (m_operation == OPERATION.DRAG || m_operation == OPERATION.ROTATE || m_operation == OPERATION.EXPAND)
            {
                linePen = new Pen(Color.FromArgb(125, m_color));
            }
            else
            {
                linePen = pp;
            }
            // Steps of 20 from -100 to 100 give 11 lines in each direction, edges included.
            for (float j = -100; j <= 100; j += 20)
            {
                g.DrawLine(linePen, j, -100, j, 100);
                g.DrawLine(linePen, -100, j, 100, j);
            }
            Pen pOrange = new Pen(Color.Orange, 3);
            pOrange.EndCap = LineCap.Triangle;
            pOrange.StartCap = LineCap.Triangle;

            Pen pYellow = new Pen(Color.Yellow, 3);
            pYellow.EndCap = LineCap.Triangle;
            pYellow.StartCap = LineCap.Triangle;

            // Corner markers are 10 * subLen = 30 units long along each edge.
            int subLen = 3;

            // Yellow marks the (-100,-100) and (100,100) corners; orange marks the other two.
            g.DrawLine(pYellow, -100, -100, -100 + 10 * subLen, -100);
            g.DrawLine(pYellow, -100, -100, -100, -100 + 10 * subLen);
            g.DrawLine(pYellow, 100, 100, 100 - 10 * subLen, 100);
            g.DrawLine(pYellow, 100, 100, 100, 100 - 10 * subLen);

            g.DrawLine(pOrange, 100, -100, 100 - 10 * subLen, -100);
            g.DrawLine(pOrange, 100, -100, 100, -100 + 10 * subLen);

            g.DrawLine(pOrange, -100, 100, -100 + 10 * subLen, 100);
            g.DrawLine(pOrange, -100, 100, -100, 100 - 10 * subLen);
        }
        public void KeyDown(ToolManager manager, Keys key)
        {
            if (key == Keys.ShiftKey)
            {
                m_shiftDown = true;
            }
        }

        public void KeyUp(ToolManager manager, Keys key)
        {
            if (key == Keys.ShiftKey)
            {
                m_shiftDown = false;
            }
        }

        public MatrixTool(QuarinoDocument doc, bool useObjectReference)
        {
            m_doc = doc;
            if (m_RequestDrawing != null)
            {
                m_RequestDrawing(this, new EventArgs());
            }
        }

        /// <summary>
        /// Compares offset, rotation and both scale components with exact float equality; any
        /// single difference, however small, counts as a change.
        /// </summary>
        public static bool HasChanged(MatrixElement oldValue, MatrixElement newValue)
        {

            if (oldValue.Offset.X != newValue.Offset.X
                || oldValue.Offset.Y != newValue.Offset.Y
                || oldValue.Rotate != newValue.Rotate
                || oldValue.Scale.X != newValue.Scale.X
                || oldValue.Scale.Y != newValue.Scale.Y)
            {

                return true;
            }
            return false;
        }

        private event ChangedEventHandler m_Changed;
        /// <summary>
        /// Handlers are combined onto the private delegate field, which EndCurrent and
        /// ProcessChanged invoke.
        /// </summary>
        public event ChangedEventHandler Changed
        {
            add { m_Changed = (ChangedEventHandler)Delegate.Combine(m_Changed, value); }
            remove { m_Changed = (ChangedEventHandler)Delegate.Remove(m_Changed, value); }
        }

        public object Manipulated
        {
            get
            {
                return m_matrix;
            }
        }
        private event RequestDrawingEventHandler m_RequestDrawing;
        public event RequestDrawingEventHandler RequestDrawing
        {
            add { m_RequestDrawing = (RequestDrawingEventHandler)Delegate.Combine(m_RequestDrawing, value); }
            remove { m_RequestDrawing = (RequestDrawingEventHandler)Delegate.Remove(m_RequestDrawing, value); }
        }

        public HelpLib.IObjectBrowserData ObjectBrowserData()
        {
            return new HelpLib.MatrixToolObjectBrowserData();
        }

        #endregion

        /// <summary>
        /// Shared by MouseDown, StartZoom, StartRotate and Draw as the radius of the guide circle.
        /// </summary>
        float m_mouseDownLengthFromCenter = 0;
        public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
        {
            // Commits any unfinished gesture first, so a missed MouseUp still yields its undo
            // entry before a new gesture starts.
            EndCurrent(manager);
            PointF mousePosition = new PointF(x, y);

            // Hit testing uses the local box at (-100,-100) with size 200 by 200, the same square
            // Draw covers with the grid.
            m_rectanglePart = manager.RectangleHelper.HitPart(mousePosition.X, mousePosition.Y, new RectangleF(-100, -100, 200, 200));

            bool isShiftDown = manager.InputHelper.IsShiftDown;
            // Shift, or both buttons held together, always starts uniform scaling wherever the
            // press lands.
            if (isShiftDown || (manager.InputHelper.IsLeftMouseDown && manager.InputHelper.IsRightMouseDown))
            {
                StartZoom(manager, x, y);
                return;
            }

            // A left press on an edge or corner of the box starts scaling; && binds tighter than
            // || here.
            if (button == MouseButtons.Left && m_rectanglePart != RectangleHelper.RECTANGLE_PART.NONE || isShiftDown)
            {
                m_cursor = manager.RectangleHelper.RectanglePartCursor(m_rectanglePart);
                if (isShiftDown)
                {
                    m_rectanglePart = RectangleHelper.RECTANGLE_PART.NONE;
                }

                if (m_rectanglePart == RectangleHelper.RECTANGLE_PART.NONE)
                {
                    m_cursor = Cursors.SizeWE;
                }

                // Length in local units; for example, a press at (30, 40) gives a radius of 50.
                m_mouseDownLengthFromCenter = Vecmath.Length(mousePosition);


                m_oldValue = (MatrixElement)m_matrix.Copy();
                // The press point and the origin are both mapped to parent space with the saved
                // copy, so the scale helper measures relative to the element's origin.
                manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(mousePosition), m_oldValue.PointToParent(new PointF(0, 0)));

                m_oldScale = m_oldValue.Scale;
                m_operation = OPERATION.EXPAND;
            }
            else if (button == MouseButtons.Left)
            {
                StartMove(manager, x, y);
            }
            else if (button == MouseButtons.Right)
            {
                StartRotate(manager, x, y);
            }
        }

        private void StartZoom(ToolManager manager, float x, float y)
        {
            // Forcing NONE sends MouseMove to the uniform scaling branch.
            m_rectanglePart = RectangleHelper.RECTANGLE_PART.NONE;
            PointF mousePosition = new PointF(x, y);

            m_cursor = Cursors.SizeWE;

            m_mouseDownLengthFromCenter = Vecmath.Length(mousePosition);


            m_oldValue = (MatrixElement)m_matrix.Copy();
            manager.ScaleHelper.Step1_SetMouseDown(m_oldValue.PointToParent(mousePosition), m_oldValue.PointToParent(new PointF(0, 0)));

            m_oldScale = m_oldValue.Scale;
            m_operation = OPERATION.EXPAND;
        }

        private void StartMove(ToolManager manager, float x, float y)
        {
            // The start point is stored in parent space, so later deltas can be added directly to
            // Offset.
            manager.TranslateHelper.Step1_SetMouseDown(m_matrix.PointToParent(new PointF(x, y)));
            m_cursor = Cursors.SizeAll;
            m_operation = OPERATION.DRAG;
            m_oldValue = (MatrixElement)m_matrix.Copy();
        }



        private void StartRotate(ToolManager manager, float x, float y)
        {
            PointF mousePosition = new PointF(x, y);

            // Angles are measured around the element's origin mapped into parent space.
            manager.RotateHelper.Step1_SetMouseDown(m_matrix.PointToParent(new PointF(x, y)), m_matrix.PointToParent(new PointF(0, 0)));
            m_mouseDownLengthFromCenter = Vecmath.Length(mousePosition);

            m_cursor = Cursors.PanNE;
            m_operation = OPERATION.ROTATE;
            m_oldValue = (MatrixElement)m_matrix.Copy();
        }

        /// <summary>
        /// Example with margin 0.07 and snapValue 1: 0.95 returns 1, -0.97 returns -1, and 0.8
        /// stays 0.8. With Shift held the value is never changed.
        /// </summary>
        float Snap(float currentValue, float snapValue, float margin)
        {
            if (m_shiftDown)
            {
                return currentValue;
            }
            if (Math.Abs(currentValue - snapValue) < margin)
            {
                return snapValue;
            }
            if (Math.Abs(currentValue + snapValue) < margin)
            {
                return -snapValue;
            }
            return currentValue;
        }
        public void MouseMove(ToolManager manager, float x, float y)
        {
            switch (m_operation)
            {
                case OPERATION.DRAG:
                    {
                        PointF deltaMove = manager.TranslateHelper.Step2_MoveToDelta(m_matrix.PointToParent(new PointF(x, y)));
                        // The delta is measured between parent-space points, the same space in
                        // which Offset is expressed.
                        m_matrix.Offset = Vecmath.Add(m_matrix.Offset, deltaMove);

                    }
                    break;
                case OPERATION.ROTATE:
                    {
                        float deltaAngle = manager.RotateHelper.Step2_MoveTo(m_matrix.PointToParent(new PointF(x, y)));
                        // Rotate accumulates the helper's angle step on every move.
                        m_matrix.Rotate += deltaAngle;

                    }
                    break;
                case OPERATION.EXPAND:
                    {
                        PointF mousePosition = m_matrix.PointToParent(new PointF(x, y));
                        // A parent-space X or Y of exactly zero leaves the scale as it was for
                        // this move.
                        if (mousePosition.X == 0 || mousePosition.Y == 0)
                        {
                            break;
                        }
                        PointF newPosition = manager.ScaleHelper.Step2_Compute(mousePosition, m_oldValue);

                        // Snap tolerance: a scaled axis within 0.07 of the other axis, or of its
                        // negative, is pulled onto it.
                        const float margin = 0.07f;

                        switch (m_rectanglePart)
                        {
                            case RectangleHelper.RECTANGLE_PART.LEFT:
                            case RectangleHelper.RECTANGLE_PART.RIGHT:
                                // Example: old scale (2, 1) and newPosition.X 0.52 give 1.04,
                                // which snaps to 1, so the scale becomes (1, 1) and Draw shows the
                                // blue frame.
                                m_matrix.Scale = new PointF(Snap(m_oldScale.X * newPosition.X, m_oldScale.Y, margin), m_oldScale.Y);
                                break;
                            case RectangleHelper.RECTANGLE_PART.TOP:
                            case RectangleHelper.RECTANGLE_PART.BOTTOM:
                                // Same rule on Y, snapping to the old X scale.
                                m_matrix.Scale = new PointF(m_oldScale.X, Snap(m_oldScale.Y * newPosition.Y, m_oldScale.X, margin));
                                break;
                            default:
                                // Corners and forced zoom multiply both axes by one factor,
                                // keeping their ratio.
                                float factor = manager.ScaleHelper.Step2_ComputeScale(mousePosition, m_oldValue);
                                m_matrix.Scale = new PointF(m_oldScale.X * factor, m_oldScale.Y * factor);
                                break;
                        }

                    }
                    break;
                default:
                    {
                        // With no gesture active, movement only updates the hover part and the
                        // cursor, which AllowSelection then reads.
                        PointF mousePosition = new PointF(x, y);

                        m_rectanglePart = manager.RectangleHelper.HitPart(mousePosition.X, mousePosition.Y, new RectangleF(-100, -100, 200, 200));
                        if (m_rectanglePart != RectangleHelper.RECTANGLE_PART.NONE)
                        {
                            m_cursor = manager.RectangleHelper.RectanglePartCursor(m_rectanglePart);
                        }
                        else
                        {
                            m_cursor = Cursors.SizeAll;
                        }
                    }
                    break;
            }
        }

        private void EndCurrent(ToolManager manager)
        {



            switch (m_operation)
            {
                case OPERATION.NONE:
                    return;
                default:
                    {
                        UndoSubUndoListAction undo = null;
                        // Caption is the localized move, rotate or scale text, plus the matrix
                        // name in quotes when it has one.
                        string caption = "";
                        if (m_operation == OPERATION.DRAG)
                        {
                            caption = Language.Quarino.MOVE_MATRIX;
                        }
                        else if (m_operation == OPERATION.ROTATE)
                        {
                            caption = Language.Quarino.ROTATE_MATRIX;
                        }
                        else if (m_operation == OPERATION.EXPAND)
                        {
                            caption = Language.Quarino.SCALE_MATRIX;
                        }
                        if (m_matrix.Name != null)
                        {
                            caption += " '" + m_matrix.Name + "'";
                        }
                        undo = new UndoSubUndoListAction(caption);
                        // The undo step receives the start value saved when the gesture began and
                        // a Copy of the current matrix.
                        undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, m_oldValue, m_matrix.Copy()));
                        // Every finished gesture raises an entry; HasChanged is not consulted
                        // here.
                        if (m_Changed != null)
                        {
                            m_Changed(this, new UndoActionEventArgs(undo));
                        }
                    }
                    break;
            }
            // Reset last, so IsDoingSomething reports false only after the entry is raised.
            m_operation = OPERATION.NONE;

        }

        public void MouseUp(ToolManager manager, MouseButtons button)
        {
            // The button is ignored; any release ends the current gesture.
            EndCurrent(manager);
        }

        #region || ITool Members ||


        #region || ITool Members ||



        public ToolModeManager ToolModeManager
        {
            get
            {
                // Returns null, so this tool provides no mode manager.
                return null;
            }
        }

        #endregion

        #endregion



        #region || ITool Members ||


        public bool AllowSelection(ToolManager manager)
        {
            // Blocks selection while the pointer was last over an edge or corner of the box.
            if (m_rectanglePart != RectangleHelper.RECTANGLE_PART.NONE)
            {
                return false;
            }
            return true;
        }

        public string Title
        {
            get
            {
                return "Matrix Tool";
            }
        }

        #endregion
    }
}
