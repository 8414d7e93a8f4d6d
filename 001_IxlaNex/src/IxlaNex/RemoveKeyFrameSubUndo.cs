/*
 * Reverses and reapplies removing a key frame by adding the held key frame back to the held
 * collection or removing it again, then refreshing the selected key frames. It holds the
 * collection object itself rather than a tool type and path.
 */
namespace IxlaNex
{
    public class RemoveKeyFrameSubUndo : ISubUndo
    {
        private KeyFrame m_keyFrame;
        private KeyFrameCollection m_keyFrames;
        private IStickman m_app;

        public void Undo()
        {
            m_keyFrames.AddKeyFrame(m_keyFrame);
            m_app.RefreshSelectedKeyFrames();
        }

        public void Redo()
        {
            m_keyFrames.RemoveKeyFrame(m_keyFrame);
            m_app.RefreshSelectedKeyFrames();
        }

        public RemoveKeyFrameSubUndo(IStickman app, KeyFrame keyframe, KeyFrameCollection keyframes)
        {
            m_app = app;
            m_keyFrame = keyframe;
            m_keyFrames = keyframes;
        }
    }
}
