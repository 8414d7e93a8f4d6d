/*
 * Copies a figure's current switch value into the switch key frame at the selected frame. Figure,
 * path and frame are read from the app at construction, so DoAction uses that selection even if it
 * has changed since.
 */
using System;

using ExpressionLib;
using System.Windows.Forms;

namespace IxlaNex
{
    /// <summary>
    /// Summary description for ExtractSwitchValueSubAction.
    /// </summary>
    public class ExtractSwitchValueSubAction : ISubAction
    {
        public ExtractSwitchValueSubAction(IStickman app)
        {
            m_app = app;
            m_selectedFigure = app.SelectedFigure;
            m_path = app.SelectedPath;
            m_selectedFrame = app.SelectedFrame;
        }
        private IStickman m_app;
        private string m_selectedFigure;
        private string m_path;
        private int m_selectedFrame;
        public void DoAction()
        {
            IFrameManager manager = m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.SWITCH, m_path, true);
            QuarinoDocument figure = m_app.StickmanDocument.GetFigure(m_selectedFigure);
            // The calculator is keyed by the last path segment: "Body\Arm" gives "Arm". A path
            // without a backslash is used whole, because LastIndexOf returns -1 and -1 + 1 = 0.
            string path = m_path.Substring(m_path.LastIndexOf('\\')+1);
            IVariable value = figure.Calculator[path];

            // Values that are not a SwitchElement leave the key frame untouched.
            if(value != null && value is SwitchElement)
            {
                manager.UpdateKeyFrame(m_selectedFrame, value);
            }            
        }
    }
}
