/*
 * Applies edits to the stickman document (shifting key frames, parent connection times and
 * draw-order move times, changing the animation end, the design camera, the selected frame, adding
 * or updating key frames) and records each change as a sub-undo on an optional undo action. Each
 * edit also raises one or more dirty flags. Callers make their edits and then call Refresh, which
 * runs the matching app refresh calls and, for some of them, records a sub-action on the same undo
 * action. Nothing clears the flags, so a later Refresh on the same instance repeats every refresh
 * raised so far.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxlaNex
{
    public class StickmanHelper
    {
        private IStickman m_app;
        /// <summary>
        /// May be null; every edit then changes the document without recording anything, and
        /// Refresh records no sub-actions.
        /// </summary>
        private UndoSubUndoListAction m_undoAction;

        /// <summary>
        /// Dirty flags: edit methods set them and Refresh reads them.
        /// </summary>
        private bool m_refreshFigures = false;
        private bool m_refreshCameraControl = false;
        private bool m_refreshDrawOrder = false;
        private bool m_refreshParentControl = false;
        private bool m_refreshTitle = false;
        private bool m_refreshToolbar = false;
        private bool m_refreshSelectedTool = false;
        private bool m_navigateTimeSliderToSelection = false;
        private bool m_refreshSelectedKeyFrames = false;
        private bool m_refreshSelectedKeyFramesFast = false;
        private bool m_refreshKeyFrameEnable = false;
        private bool m_refreshGraphics = false;
        private bool m_refreshAnimationInfo = false;

        public StickmanHelper(IStickman app, UndoSubUndoListAction undoAction)
        {
            m_app = app;
            m_undoAction = undoAction;
        }

        /// <summary>
        /// Raises six broad view flags and refreshes at once; any flags raised earlier by edits
        /// also fire in the same pass.
        /// </summary>
        public void RefreshEverything()
        {
            m_refreshFigures = true;
            m_refreshCameraControl = true;
            m_refreshDrawOrder = true;
            m_refreshParentControl = true;
            m_refreshTitle = true;
            m_refreshToolbar = true;
            Refresh();
        }

        /// <summary>
        /// Shifts every connection of the named node whose StartTime is at or after frame. For
        /// example, with frame 10 and quantity 5, start times 4, 10 and 20 become 4, 15 and 25,
        /// with sub-undos for indexes 1 and 2. No refresh flag is raised.
        /// </summary>
        public void AddKeySpaces(int frame, int quantity, string nodeName)
        {
            ParentGraphNode node = m_app.StickmanDocument.ParentGraph.GetNode(nodeName);
            int index = 0;
            foreach (ParentConnection connection in node.Connections)
            {
                if (connection.StartTime >= frame)
                {
                    int oldTime = connection.StartTime;
                    connection.StartTime += quantity;
                    if (m_undoAction != null)
                        m_undoAction.AddSubUndo(new ChangeParentConnectionSubUndo(m_app, nodeName, 
                            index, oldTime, connection.StartTime));
                }
                // The index counts every connection, shifted or not, so a sub-undo names a
                // connection by its position in node.Connections.
                index++;
            }
        }

        public void MoveAnimationEnd(int newFrame)
        {
            // Without an ending, nothing changes and nothing is recorded.
            if (m_app.StickmanDocument.AnimationInfo.HasEnding)
            {
                int oldEnd = m_app.StickmanDocument.AnimationInfo.End;
                m_app.StickmanDocument.AnimationInfo.End = newFrame;
                if (m_undoAction != null)
                    m_undoAction.AddSubUndo(new ChangeAnimationEndSubUndo(m_app, oldEnd, newFrame));
                m_refreshAnimationInfo = true;
            }
        }

        public void LoopKeyFramesForever(IFrameManager manager, bool loop)
        {
            bool oldLoop = manager.LoopKeyFramesForever;
            manager.LoopKeyFramesForever = loop;
            if (m_undoAction != null)
                m_undoAction.AddSubUndo(new LoopKeyFramesForeverSubUndo(m_app, manager.ToolType, manager.PathKey, oldLoop, loop));
            m_refreshSelectedTool = true;
            m_refreshGraphics = true;
        }

        /// <summary>
        /// Does the same as the parent-connection overload for the draw-order move operations; here
        /// too the index is the position in the whole MoveOperations list.
        /// </summary>
        public void AddKeySpacesToDrawOperations(int frame, int quantity)
        {
            int index = 0;
            foreach (DrawOrderGraph.MoveOperation operation in m_app.StickmanDocument.DrawOrderGraph.MoveOperations)
            {
                if (operation.Time >= frame)
                {
                    int oldTime = operation.Time;
                    operation.Time += quantity;
                    if (m_undoAction != null)
                        m_undoAction.AddSubUndo(new ChangeDrawMoveOperationSubUndo(m_app, index, oldTime, operation.Time));
                }
                index++;
            }
        }

        public void AddKeySpaces(int frame, int quantity, IFrameManager manager)
        {
            // Sound tracks forward to this overload for their Speaker and Volume members, so the
            // track itself gets no sub-undo or refresh flag.
            if (manager as SoundTrackManager != null)
            {
                SoundTrackManager t = manager as SoundTrackManager;
                AddKeySpaces(frame, quantity, t.Speaker);
                AddKeySpaces(frame, quantity, t.Volume);
            }
            else
            {
                // Works from a snapshot because keys are removed from and re-added to the live
                // collection.
                KeyFrame[] copy = new KeyFrame[manager.KeyFrames.Count];
                manager.KeyFrames.CopyTo(copy, 0);
                // Every affected key is removed before any is re-added. So no moved key is added
                // while a key still waiting to move holds its new time, for example 10 to 15 while
                // 15 is still present.
                for (int i = copy.Length - 1; i >= 0; --i)
                {
                    if (copy[i].Time >= frame)
                        manager.KeyFrames.RemoveKeyFrame(copy[i]);
                }
                for (int i = copy.Length - 1; i >= 0; --i)
                {
                    if (copy[i].Time >= frame)
                    {
                        copy[i].Time += quantity;
                        manager.KeyFrames.AddKeyFrame(copy[i]);
                    }
                }
                manager.EndTempKey();
                // One sub-undo covers all shifted keys, described only by frame and quantity.
                if (m_undoAction != null)
                    m_undoAction.AddSubUndo(new MoveKeyFrameSubUndo(m_app, manager, frame, quantity));

                m_refreshSelectedKeyFrames = true;
            }
        }

        public void SetDesignCamera(MatrixElement camera)
        {
            // The old camera is copied before CopyFrom overwrites DesignCamera in place. The
            // sub-undo receives the live DesignCamera object as the new value.
            MatrixElement oldCamera = (MatrixElement)m_app.DesignCamera.Copy();
            m_app.DesignCamera.CopyFrom(camera);
            if (m_undoAction != null)
                m_undoAction.AddSubUndo(new ChangeCameraSubUndo(m_app, oldCamera, m_app.DesignCamera));

            m_refreshSelectedTool = true;
        }

        public void SelectFrame(int frame)
        {
            int oldFrame = m_app.SelectedFrame;
            // The document's frame is set before the app's SelectedFrame.
            m_app.StickmanDocument.SetFrame(frame);
            m_app.SelectedFrame = frame;

            if (m_undoAction != null)
                m_undoAction.AddSubUndo(new ChangeSelectedFrameSubUndo(m_app, frame, oldFrame));
            m_refreshSelectedTool = true;
            m_navigateTimeSliderToSelection = true;
        }

        /// <summary>
        /// Takes the frame to record as the undo target from the caller instead of reading
        /// SelectedFrame; note the argument order (new, old) in the sub-undo.
        /// </summary>
        public void SelectFrame(int frame, int oldFrame)
        {
            m_app.StickmanDocument.SetFrame(frame);
            m_app.SelectedFrame = frame;

            if (m_undoAction != null)
                m_undoAction.AddSubUndo(new ChangeSelectedFrameSubUndo(m_app, frame, oldFrame));
            m_refreshSelectedTool = true;
            m_navigateTimeSliderToSelection = true;
        }

        /// <summary>
        /// Creates a key at frame if none exists, otherwise replaces its value. It then sorts the
        /// keys and, if frame lies beyond the animation end, moves the end out to frame.
        /// </summary>
        public void AddKeyFrame(int frame, IVariable keyValue, IFrameManager frameManager)
        {
            StickmanDocument document = m_app.StickmanDocument;
            STICKMAN_TOOL_TYPE type = frameManager.ToolType;
            string path = frameManager.PathKey;

            KeyFrame kFrame = frameManager.KeyFrames[frame];
            if (kFrame == null)
            {
                frameManager.KeyFrames.AddKeyFrame(frameManager.CreateKeyFrame(keyValue, frame));
                frameManager.EndTempKey();
                if (m_undoAction != null)
                    m_undoAction.AddSubUndo(new AddKeyFrameSubUndo(m_app, frameManager.KeyFrames.KeyFrameAt(frame), type, path));
            }
            else
            {
                IVariable oldKeyValue = (IVariable)kFrame.Tag;
                // The undo receives a copy taken before UpdateKeyFrame, not the Tag object itself.
                oldKeyValue = oldKeyValue.Copy();
                frameManager.UpdateKeyFrame(frame, keyValue);
                frameManager.EndTempKey();
                if (m_undoAction != null)
                    m_undoAction.AddSubUndo(
                        new UpdateKeyFrameSubUndo(m_app, frameManager, frame, oldKeyValue, keyValue));
            }
            frameManager.KeyFrames.Sort();

            // For example, with End 100 and frame 120, end becomes 120 and MoveAnimationEnd runs,
            // which has an effect only when the animation has an ending; with frame 80 nothing
            // moves.
            int end = Math.Max(document.AnimationInfo.End, frame);
            if (end != document.AnimationInfo.End)
                MoveAnimationEnd(end);

            m_refreshSelectedKeyFramesFast = true;
            m_refreshSelectedTool = true;
            m_refreshKeyFrameEnable = true;
        }

        /// <summary>
        /// Runs each flagged app refresh in this fixed order. Six of them (selected tool,
        /// time-slider navigation, both key-frame refreshes, graphics, animation info) also add a
        /// matching sub-action to the undo action. The other seven only refresh.
        /// </summary>
        public void Refresh()
        {
            if (m_refreshFigures)
                m_app.RefreshFigures();
            if (m_refreshCameraControl)
                m_app.RefreshCameraControl();
            if (m_refreshDrawOrder)
                m_app.RefreshDrawOrder();
            if (m_refreshParentControl)
                m_app.RefreshParentControl();
            if (m_refreshTitle)
                m_app.RefreshTitle();
            if (m_refreshToolbar)
                m_app.RefreshToolbar();
            if (m_refreshSelectedTool)
            {
                m_app.RefreshSelectedTool();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new RefreshToolSubAction(m_app));
            }
            if (m_navigateTimeSliderToSelection)
            {
                m_app.TimeSlider.NavigateToSelection();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new NavigateTimeSliderToSelectedSubAction(m_app));
            }
            if (m_refreshSelectedKeyFrames)
            {
                m_app.RefreshSelectedKeyFrames();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new RefreshKeyframesSubAction(m_app, true));
            }
            if (m_refreshSelectedKeyFramesFast)
            {
                m_app.RefreshSelectedKeyFramesFast();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new RefreshKeyframesSubAction(m_app, false));
            }
            if (m_refreshKeyFrameEnable)
                m_app.RefreshKeyFrameEnable();
            if (m_refreshGraphics)
            {
                m_app.RefreshGraphics();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new RefreshGraphicsSubAction(m_app));
            }
            if (m_refreshAnimationInfo)
            {
                m_app.RefreshAnimationInfo();
                if (m_undoAction != null)
                    m_undoAction.AddSubAction(new RefreshAnimationInfoSubAction(m_app));
            }
        }
    }
}
