
/*
 * Undo step for replacing the default variable of the QUARINO frame manager at a path, holding the
 * variable from before and after the change. Undo and Redo look the manager up again by path on
 * each call instead of keeping a reference, so they act on whichever manager sits at that path at
 * that time.
 */
namespace IxlaNex
{
    /// <summary>
    /// Swaps the default variable of the QUARINO manager at m_path. Undo and Redo do nothing if
    /// that manager no longer exists.
    /// </summary>
    public class ChangeDefaultQuarinoFrameManagerValueSubUndo : ISubUndo
    {
        private IStickman m_app;
        private string m_path;
        private IVariable m_oldVariable;
        private IVariable m_newVariable;

        public ChangeDefaultQuarinoFrameManagerValueSubUndo(IStickman app, string path, IVariable oldVariable, IVariable newVariable)
        {
            m_app = app;
            m_path = path;
            m_oldVariable = oldVariable;
            m_newVariable = newVariable;
        }

        public void Undo()
        {
            StickmanDocument doc = m_app.StickmanDocument;

            // The as cast also gives null when the manager at that path is not a
            // QuarinoFrameManager, which ends the call the same way.
            QuarinoFrameManager manager = doc.FrameManager(STICKMAN_TOOL_TYPE.QUARINO, m_path, false) as QuarinoFrameManager;

            if (manager == null)
                return;

            manager.ReplaceDefaultVariable(m_oldVariable);
        }

        public void Redo()
        {
            StickmanDocument doc = m_app.StickmanDocument;

            QuarinoFrameManager manager = doc.FrameManager(STICKMAN_TOOL_TYPE.QUARINO, m_path, false) as QuarinoFrameManager;

            if (manager == null)
                return;

            manager.ReplaceDefaultVariable(m_newVariable);
        }
    }
}
