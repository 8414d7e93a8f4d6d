/*
 * Finishes a tool change by adding refresh and key-frame sub-actions to an undo record supplied by
 * the caller and, where handled here, registering that record with the app. The app and the undo
 * record must both be set before Step3_AddUndoAction. That method branches on whether the app is
 * an IStickman or an IQuarino and, for a stickman, on its current tool type.
 */
using RefreshLib;

namespace IxlaNex
{
    /// <remarks>
    /// Steps 1 - 3 needed
    /// </remarks>
    public class ToolChangeHelper
    {
        private IBaseApp m_app;
        private UndoSubUndoListAction m_undoAction;
        
        public ToolChangeHelper()
        {
        }

        public void Step1_SetApplication(IBaseApp app)
        {
            m_app = app;
        }

        public void Step2_SetUndoAction(UndoSubUndoListAction undoAction)
        {
            m_undoAction = undoAction;
        }

        public void Step3_AddUndoAction()
        {
            if (m_app is IStickman)
            {
                IStickman stickman = (IStickman)m_app;
                STICKMAN_TOOL_TYPE newToolType = stickman.ToolType;
                // Stickman tool types other than the four handled here add nothing and register no
                // undo.
                if (newToolType == STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
                {
                    m_undoAction.AddSubAction(new RefreshGraphicsSubAction(stickman));
                    stickman.UndoManager.AddUndo(m_undoAction);
                }
                else if (newToolType == STICKMAN_TOOL_TYPE.CAMERA || newToolType == STICKMAN_TOOL_TYPE.MATRIX)
                {
                    // When the time slider has no key at the selected frame, the work and the undo
                    // record go to AddKeyFrameAction; otherwise the existing key is overwritten in
                    // place.
                    if (stickman.TimeSlider.KeyFrames.KeyFrameAt(stickman.SelectedFrame) == null)
                    {
                        AddKeyFrameAction.AddKeyFrame(stickman, m_undoAction, false);
                    }
                    else
                    {
                        stickman.UpdateKeyFrame();
                        m_undoAction.AddSubAction(new EndTempKeySubAction(stickman, newToolType,
                            stickman.SelectedPath));
                        m_undoAction.AddSubAction(new RefreshKeyframesSubAction(stickman, false));
                        m_undoAction.AddSubAction(new RefreshToolSubAction(stickman));
                        m_undoAction.AddSubAction(new RefreshGraphicsSubAction(stickman));
                        stickman.UndoManager.AddUndo(m_undoAction);
                    }
                }
                else if (newToolType == STICKMAN_TOOL_TYPE.SWITCH)
                {
                    if (stickman.TimeSlider.KeyFrames.KeyFrameAt(stickman.SelectedFrame) == null)
                    {
                        AddKeyFrameAction.AddKeyFrame(stickman, m_undoAction, false);
                    }
                    else
                    {
                        // The document is computed before the key frame is updated, and
                        // ComputeSubAction is recorded first so that the recorded sub-actions
                        // follow the same order.
                        m_undoAction.AddSubAction(new ComputeSubAction(stickman));
                        stickman.QuarinoDocument.Compute();
                        stickman.UpdateKeyFrame();
                        m_undoAction.AddSubAction(new ExtractSwitchValueSubAction(stickman));
                        m_undoAction.AddSubAction(new EndTempKeySubAction(stickman, newToolType,
                            stickman.SelectedPath));
                        m_undoAction.AddSubAction(new RefreshKeyframesSubAction(stickman, false));
                        m_undoAction.AddSubAction(new RefreshGraphicsSubAction(stickman));
                        stickman.UndoManager.AddUndo(m_undoAction);
                    }
                }
            } else if (m_app is IQuarino)
            {
                // A Quarino app only gets a graphics refresh and registers the record through its
                // own AddUndo.
                IQuarino quarino = (IQuarino)m_app;
                m_undoAction.AddSubAction(new RefreshGraphicsSubAction(quarino));
                quarino.AddUndo(m_undoAction);
            }
        }
    }
}
