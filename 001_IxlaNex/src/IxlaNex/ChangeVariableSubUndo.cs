/*
 * Reverses and reapplies a change to a variable's value. In a Stickman app, the constructor checks
 * the current tool: matrix mode records the selected figure and frame, and drawing mode records
 * the selected frame and path. In the IQuarino app, it marks a nameless old value as the
 * placement. Undo and Redo then send the old or new value to one of three places: a key frame
 * through the matching frame manager, the document's Placement, or the calculator variable found
 * by the old value's name.
 */
namespace IxlaNex
{
    public class ChangeVariableSubUndo : ISubUndo
    {
        private IVariable m_oldValue;
        private IVariable m_newValue;
        private IBaseApp m_app;
        /// <summary>
        /// Set only in matrix mode; together with m_path it decides whether the frame-manager route
        /// is taken.
        /// </summary>
        private string m_figure;
        private string m_path;
        private int m_frame;
        private bool m_updateMatrixManager = false;
        private bool m_updateCanvasManager = false;
        private bool m_updatePlacement = false;

        public ChangeVariableSubUndo(IBaseApp app, IVariable oldValue, IVariable newValue)
        {
            m_app = app;
            // Neither value is copied here, so both must stay unchanged while this record can
            // still be applied.
            m_oldValue = oldValue;
            m_newValue = newValue;
            if (m_app is IStickman)
            {
                IStickman stickman = (IStickman)m_app;
                if (stickman.ToolType == STICKMAN_TOOL_TYPE.MATRIX)
                {
                    m_figure = stickman.SelectedFigure;
                    m_frame = stickman.SelectedFrame;
                    m_updateMatrixManager = true;
                }
                else if (stickman.ToolType == STICKMAN_TOOL_TYPE.DRAWING)
                {
                    m_frame = stickman.SelectedFrame;
                    m_path = stickman.SelectedPath;
                    m_updateCanvasManager = true;
                }
            }
            else if (m_app is IQuarino)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                // In the IQuarino app, a variable with a null name is treated as the placement.
                if (m_oldValue.Name == null)
                {
                    m_updatePlacement = true;
                }
            }
        }

        ~ChangeVariableSubUndo()
        {
            m_oldValue = null;
            m_newValue = null;
        }

        public void Undo()
        {
            if (m_app is IStickman)
            {
                // Stickman records with neither a figure nor a path, such as changes made in other
                // tools, skip this block and use the calculator lookup below.
                if (m_figure != null || m_path != null)
                {
                    IStickman stickman = (IStickman)m_app;
                    if (m_updateMatrixManager)
                    {
                        IFrameManager manager = stickman.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_figure, true);
                        // The value goes into the key frame at the frame saved at construction;
                        // for example, a change made at frame 12 is undone at frame 12 even if the
                        // app has since moved to frame 30.
                        manager.UpdateKeyFrame(m_frame, m_oldValue);
                    }
                    else if (m_updateCanvasManager)
                    {
                        IFrameManager manager = stickman.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, m_path, true);
                        manager.UpdateKeyFrame(m_frame, m_oldValue);
                    }
                    else
                    {
                        QuarinoDocument fig = stickman.StickmanDocument.GetFigure(m_figure);
                        fig.Calculator[m_oldValue.Name].CopyFrom(m_oldValue);
                    }
                    return;
                }
            }
            if (m_updatePlacement)
            {
                // Placement is updated in place with CopyFrom rather than replaced.
                m_app.QuarinoDocument.Placement.CopyFrom(m_oldValue);
            }
            else
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                doc.Calculator[m_oldValue.Name].CopyFrom(m_oldValue);
            }
        }

        public void Redo()
        {
            if (m_app is IStickman)
            {
                if (m_figure != null || m_path != null)
                {
                    IStickman stickman = (IStickman)m_app;
                    if (m_updateMatrixManager)
                    {
                        IFrameManager manager = stickman.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_figure, true);
                        manager.UpdateKeyFrame(m_frame, m_newValue);
                    }
                    else if (m_updateCanvasManager)
                    {
                        IFrameManager manager = stickman.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, m_path, true);
                        manager.UpdateKeyFrame(m_frame, m_newValue);
                    }
                    else
                    {
                        QuarinoDocument fig = stickman.StickmanDocument.GetFigure(m_figure);
                        fig.Calculator[m_oldValue.Name].CopyFrom(m_newValue);
                    }
                    return;
                }
            }
            if (m_updatePlacement)
            {
                m_app.QuarinoDocument.Placement.CopyFrom(m_newValue);
            }
            else
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                // Redo also looks the variable up by m_oldValue.Name, so both directions act on
                // the same calculator entry.
                doc.Calculator[m_oldValue.Name].CopyFrom(m_newValue);
            }
        }
    }
}
