/*
 * Lets the user edit the position of a single point on the drawing, either by dragging it or by
 * clicking to place it and then dragging. MouseDown starts a drag by copying the point's current
 * value, MouseMove shifts the point by the delta it gets from the manager's TranslateHelper, and
 * MouseUp turns the net change into an undo action raised through Changed. The mode in use comes
 * from a static ToolModeManager, so all instances share it. Point must be set before any drawing
 * or mouse call, since each of them reads it.
 */
using AntiGrain;
using HelpLib;
using static IxlaNex.Language;
using System;
using System.Drawing;
using System.Windows.Forms;
using SvenLib;

namespace IxlaNex
{
	public class PointTool : ITool
	{
        /// <summary>
        /// Mode ids handed to the ToolModeManager and compared against its SelectedMode.
        /// </summary>
        public const string MODE_MOVE = "Move";
        public const string MODE_SET_POSITION = "Set Position";

        //Fields
        private Color m_color = Color.Yellow;
        
        private Cursor m_cursor;

        /// <summary>
        /// The point is changed in place while dragging, so the undo needs its own copy of the
        /// earlier value.
        /// </summary>
        IPos m_point;

        private OPERATION m_operation;
        /// <summary>
        /// Snapshot taken when a drag starts; MouseUp compares against it and uses it as the undo's
        /// old value.
        /// </summary>
        private IPos m_oldValue;

        const string OPERATION_EDIT = "Edit";
        /// <summary>
        /// Shared by every PointTool and created only by the first constructor call, so a mode
        /// picked in one instance applies to all of them.
        /// </summary>
        static ToolModeManager m_toolModeManager;

		public Color Color
		{
            set { m_color = value; }
            get { return m_color; }
		}


		public Cursor Cursor
		{
			get { return m_cursor; }
            set { m_cursor = value; }
		}

        public IPos Point
        {
            get { return m_point; }
            set { m_point = value; }
        }

        private string Mode
        {
            get { return m_toolModeManager.SelectedMode; }
        }

		public bool IsDoingSomething
		{
			get
			{
				return m_operation != OPERATION.NONE;
			}
		}



		public void Draw(ToolManager manager)
		{
			IGraphics g = manager.ToolGraphics;
            // Draws the point in m_color through the manager's ControlPointHelper.
            manager.ControlPointHelper.DrawPoint(m_point.Pos.X, m_point.Pos.Y, m_color, false, false);
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
            if (Mode == MODE_MOVE)
            {
                //Only if mouse over point to move
                if (manager.ControlPointHelper.HitTest(x, y, m_point.Pos, false))
                {
                    // Copied before the operation begins, so that later moves of m_point do not
                    // change the snapshot.
                    m_oldValue = (IPos)m_point.Copy();
                    m_operation = OPERATION.MOVE_POINT;
                    manager.TranslateHelper.Step1_SetMouseDown(new PointF(x, y));
                }								
            }
            else if (Mode == MODE_SET_POSITION)
            {
                    //First store old value in undo
                    IVariable oldVar = (IPos)m_point.Copy();

                    //Now set position
                    m_point.Pos = new PointF(x, y);
                    // In Set Position mode the jump to the click gets its own undo here, and the
                    // drag that follows gets a second undo in MouseUp. For example, a point at
                    // (0,0) clicked at (10,5) and then dragged to (12,5) yields an undo from (0,0)
                    // to (10,5) and another from (10,5) to (12,5).
                    IVariable newVar = (IPos)m_point.Copy();

                    //And add to undo
                    UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.SET_POSITION + " '" + m_point.Name + "'");
                    undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, oldVar, newVar));
                    undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
                    
                    if (Changed != null)
                        Changed(this, new UndoActionEventArgs(undo));


                    //Enter movemode
                    m_oldValue = (IPos)m_point.Copy();
                    // The snapshot is taken after the jump, so the MouseUp undo records only the
                    // drag.
                    m_operation = OPERATION.MOVE_POINT;
                    manager.TranslateHelper.Step1_SetMouseDown(new PointF(x, y));
            }
		}


		public void MouseMove(ToolManager manager, float x, float y)
		{
			OPERATION operation = m_operation;
			switch (operation)
			{
                case (OPERATION.MOVE_POINT):
                {
                    // Step2 returns the change since the last position it saw, so adding it to the
                    // current position moves the point with the mouse.
                    PointF pTrans = manager.TranslateHelper.Step2_MoveToDelta(new PointF(x, y));
                    m_point.Pos = Vecmath.Add(m_point.Pos, pTrans);
                    break;
                }
				// When no drag is active, only the cursor changes: it shows a hand while over the
				// point.
				default:
                {
                    //Test for cursor
                    if (manager.ControlPointHelper.HitTest(x, y, m_point.Pos, false))
                        m_cursor = Cursors.Hand;
                    else
                        m_cursor = Cursors.Default;

                    break;
                }
			}
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{

			if (m_operation != OPERATION.NONE)
			{
                // Exact float comparison, so a click without any movement adds no undo entry.
                if (m_oldValue.Pos.X != m_point.Pos.X || m_oldValue.Pos.Y != m_point.Pos.Y)
                {
                    //New undo code
                    UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.MOVE_POINT + " '" + m_point.Name + "'");
                    undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, m_oldValue, m_point.Copy()));
                    undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));

                    if (Changed != null)
                        Changed(this, new UndoActionEventArgs(undo));
                }
			}

            // Reset on every mouse up, even when no drag was active, which ends IsDoingSomething.
            m_operation = OPERATION.NONE;
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{

		}

        //Events
        public event ChangedEventHandler Changed;
        public event RequestDrawingEventHandler RequestDrawing;
        


        public PointTool()
        {
            //Raise event
            if (RequestDrawing != null)
                RequestDrawing(this, new EventArgs());
            if (Changed != null)
                Changed(this, null);

            //Tool Mode manager..
            if (m_toolModeManager == null)
            {
                // The three arrays are matched by index: id, display text, icon.
                string[] ids = { MODE_MOVE, MODE_SET_POSITION };
                string[] texts = { Language.Quarino.MOVE, Language.Quarino.SET_POSITION };
                string[] icons = { "PointMove.ico", "PointSet.ico" };
                m_toolModeManager = new ToolModeManager(ids, texts, icons);
            }
        }

        public HelpLib.IObjectBrowserData ObjectBrowserData()
        {
            HelpLib.PointToolObjectBrowserData data = new HelpLib.PointToolObjectBrowserData();
            return data;
        }



        #region ITool Members

        public object Manipulated
        {
            get { return m_point; }
        }

        public ToolModeManager ToolModeManager
        {
            get { return m_toolModeManager; }
        }

        public bool AllowSelection(ToolManager manager)
        {
            // Selection is allowed only in Move mode when no drag is in progress.
            if (Mode == MODE_MOVE && m_operation == OPERATION.NONE)
            {
                //Points can allways be draged with the select tool.
                return true;
            }
            return false;
        }


        #endregion

        #region ITool Members


        public string Title
        {
            get
            {
                return "Point Tool";
            }
        }

        #endregion


    }
}
