/*
 * Holds flags and one column for editor input handling: whether the mouse button and shift key are
 * down, whether a drag is running, and a remembered column that starts at -1. Nothing here acts on
 * the values; callers set and read them.
 */
namespace CodeEditorLib
{
    public class CodeEditInteraction
    {
        bool m_mouseDown = false;
        bool m_dragging = false;
        bool m_shiftDown = false;
        int m_wantedColumn = -1;

        public CodeEditInteraction()
        {
        }

        #region Public Properties
        public bool MouseDown
        {
            get { return this.m_mouseDown; }
            set { m_mouseDown = value; }
        }

        public bool Dragging
        {
            get { return this.m_dragging; }
            set { m_dragging = value; }
        }

        public bool ShiftDown
        {
            get { return this.m_shiftDown; }
            set { m_shiftDown = value; }
        }

        public int WantedColumn
        {
            get { return this.m_wantedColumn; }
            set { m_wantedColumn = value; }
        }

        #endregion
    }
}
