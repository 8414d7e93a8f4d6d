/*
 * Adds a key frame for the current stickman tool and selected path and returns the undo record for
 * it without registering that record anywhere. Callers set the app, the previously selected frame
 * and the tool type, may pick time-slider or frame-control mode, and then call Step5_AddKeyFrame,
 * which needs the app to be set. In time-slider mode the key goes at the previously selected
 * frame. In frame-control mode it is appended after the last key and the selection moves to it.
 */
using System;
using RefreshLib;

namespace IxlaNex
{
    public class AddKeyFrameHelper
    {
        /// <summary>
        /// False means time-slider mode and true means frame-control mode; since it starts false,
        /// skipping both Step4 setters gives time-slider mode.
        /// </summary>
        private bool m_frameControl = false;
        private int m_oldSelectedFrame;
        private IStickman m_app;
        private STICKMAN_TOOL_TYPE m_toolType;
        
        public AddKeyFrameHelper()
        {
        }

        public void Step1_SetApp(IStickman app)
        {
            m_app = app;
        }

        public void Step2_SetOldSelectedFrame(int oldSelectedFrame)
        {
            m_oldSelectedFrame = oldSelectedFrame;
        }

        public void Step3_SetToolType(STICKMAN_TOOL_TYPE toolType)
        {
            m_toolType = toolType;
        }

        public void Step4_SetTimeSlider()
        {
            m_frameControl = false;
        }

        public void Step4_SetFrameControl()
        {
            m_frameControl = true;
        }

        public UndoSubUndoListAction Step5_AddKeyFrame()
        {
            int oldSelectedFrame = m_oldSelectedFrame;
            StickmanDocument document = m_app.StickmanDocument;
            FrameControl frameControl = m_app.FrameControl;

            UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Stickman.ADD_KEY);
            string selectedPath = m_app.SelectedPath;
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, selectedPath, true);
            if (m_frameControl == false)
            {
                manager.AddKey(oldSelectedFrame);

                // For control points and switches the new key stores the toolbar's current
                // selection rather than whatever AddKey put there.
                if (m_toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
                {
                    IVariable state = new ControlPointStateCollection(m_app.StickmanToolbar.PointControl.SelectedPointsControl);
                    manager.UpdateKeyFrame(oldSelectedFrame, state);
                }
                else if (m_toolType == STICKMAN_TOOL_TYPE.SWITCH)
                {
                    IVariable asé = m_app.StickmanToolbar.SwitchControl.SelectedSwitchCollection.Switch;
                    manager.UpdateKeyFrame(oldSelectedFrame, asé);
                }
                manager.KeyFrames.Sort();

                undo.AddSubUndo(new AddKeyFrameSubUndo(m_app,
                    manager.KeyFrames.KeyFrameAt(oldSelectedFrame),
                    m_toolType, selectedPath));
            }
            else
            {
                int time = 0;
                int prevTime = 0;
                // Takes the time of the key at the last index as the base; with no keys at all the
                // new key goes at frame 0.
                if (manager.KeyFrames.Count > 0)
                {
                    prevTime = manager.KeyFrames.ByIndex(manager.KeyFrames.Count - 1).Time;
                }
                manager.KeyFrames.PrevFrameAt(prevTime);
                // Spacing from the last key is 100 for CAMERA, 10 for MATRIX and PATH, and 5
                // otherwise, so a CAMERA key after one at 20 lands at 120.
                int step = 5;
                if (m_toolType == STICKMAN_TOOL_TYPE.CAMERA)
                {
                    step = 100;
                } else if (m_toolType == STICKMAN_TOOL_TYPE.MATRIX
                    || m_toolType == STICKMAN_TOOL_TYPE.PATH)
                {
                    step = 10;
                }
                if (manager.KeyFrames.Count == 0)
                {
                    time = 0;
                    
                }
                else
                {
                    time = prevTime + step;
                    
                }
                // The new key copies the value at the previously selected frame, except for
                // control points and switches, which take the toolbar selection as in the other
                // branch.
                IVariable state = manager.VariableAt(oldSelectedFrame);
                if (m_toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
                {
                    state = new ControlPointStateCollection(m_app.StickmanToolbar.PointControl.SelectedPointsControl);
                }
                else if (m_toolType == STICKMAN_TOOL_TYPE.SWITCH)
                {
                    state = m_app.StickmanToolbar.SwitchControl.SelectedSwitchCollection.Switch;
                }
                manager.KeyFrames.AddKeyFrame(manager.CreateKeyFrame(state, time));
                manager.KeyFrames.Sort();

                undo.AddSubUndo(new AddKeyFrameSubUndo(m_app, manager.KeyFrames.KeyFrameAt(time), m_toolType, selectedPath));

                // Pairs the new time with the old selected frame so the selection change made
                // below belongs to the same undo record.
                undo.AddSubUndo(new ChangeSelectedFrameSubUndo(m_app,
                    time, m_oldSelectedFrame));

                frameControl.RefreshData(false);
                frameControl.SelectedFrame = time;

                frameControl.NavigateToSelection();
                frameControl.Refresh();

                // Hands the time slider the manager's sorted key collection so that it shows the
                // appended key.
                m_app.TimeSlider.KeyFrames = manager.KeyFrames;
            }

            m_app.SelectFrame(m_frameControl);

            undo.AddSubAction(new RefreshKeyframesSubAction(m_app, false));
            undo.AddSubAction(new RefreshToolSubAction(m_app));
            m_app.RefreshGraphics();
            m_app.RefreshSelectedTool();
            m_app.RefreshKeyFrameEnable();
            return undo;
        }
    }
}
