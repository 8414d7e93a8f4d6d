/*
 * Stores scroll-bar state as plain properties: rectangles for the current vertical and horizontal
 * thumbs and the four arrow buttons, the two scroll values, and for each axis a drag flag with a
 * float coordinate and a Point. Nothing is computed here. Callers store values and read them back,
 * so each field holds whatever was last set.
 */
using System.Drawing;

namespace CodeEditorLib
{
    public class CodeEditScrolling
    {
        /// <summary>
        /// Until set, these are zero-size rectangles at (0, 0).
        /// </summary>
        RectangleF m_currentVScrollRect;
        RectangleF m_currentHScrollRect;

        RectangleF m_goUpScrollRect;
        RectangleF m_goDownScrollRect;
        RectangleF m_goLeftScrollRect;
        RectangleF m_goRightScrollRect;

        /// <summary>
        /// Per-axis drag state: the flag starts false, and the coordinate and the Point start at
        /// zero until a caller sets them.
        /// </summary>
        bool m_dragVScroll = false;
        float m_dragVScrollY;
        Point m_dragVScrollPos;

        bool m_dragHScroll = false;
        float m_dragHScrollX;
        Point m_dragHScrollPos;


        /// <summary>
        /// Scroll values start at 0 and are stored as given, with no range check in this class.
        /// </summary>
        int m_hscrollValue = 0;
        int m_vscrollValue = 0;

        #region Public Properties
        public bool DragHScroll
        {
            get { return m_dragHScroll; }
            set { m_dragHScroll = value; }
        }

        public Point DragHScrollPos
        {
            get { return m_dragHScrollPos; }
            set { m_dragHScrollPos = value; }
        }

        public float DragHScrollX
        {
            get { return m_dragHScrollX; }
            set { m_dragHScrollX = value; }
        }

        public bool DragVScroll
        {
            get { return m_dragVScroll; }
            set { m_dragVScroll = value; }
        }

        public Point DragVScrollPos
        {
            get { return m_dragVScrollPos; }
            set { m_dragVScrollPos = value; }
        }

        public float DragVScrollY
        {
            get { return m_dragVScrollY; }
            set { m_dragVScrollY = value; }
        }


        public int VScrollValue
        {
            get { return this.m_vscrollValue; }
            set { m_vscrollValue = value; }
        }
        public int HScrollValue
        {
            get { return this.m_hscrollValue; }
            set { m_hscrollValue = value; }
        }

        public RectangleF GoRightScrollRect
        {
            get { return this.m_goRightScrollRect; }
            set { m_goRightScrollRect = value; }
        }

        public RectangleF GoLeftScrollRect
        {
            get { return this.m_goLeftScrollRect; }
            set { m_goLeftScrollRect = value; }
        }

        public RectangleF GoDownScrollRect
        {
            get { return this.m_goDownScrollRect; }
            set { m_goDownScrollRect = value; }
        }

        public RectangleF GoUpScrollRect
        {
            get { return this.m_goUpScrollRect; }
            set { m_goUpScrollRect = value; }
        }

        public RectangleF CurrentVScrollRect
        {
            get { return this.m_currentVScrollRect; }
            set { m_currentVScrollRect = value; }
        }

        public RectangleF CurrentHScrollRect
        {
            get { return this.m_currentHScrollRect; }
            set { m_currentHScrollRect = value; }
        }

        #endregion
    }
}
