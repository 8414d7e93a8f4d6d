/*
 * Collects stroke settings in numbered steps and then draws. The canvas, tablet, pen size and
 * position go into a Stroke3Manager, the brush is kept separately, and Step7 hands the manager to
 * the brush's Draw.
 */
using System.Drawing;
using TabletLib;

namespace IxlaNex
{
    public class DrawPenHelper
    {
	    private Stroke3Manager m_stroke3 = new Stroke3Manager();
	    private BrushBase m_brushBase;

        public DrawPenHelper()
        {
        }

        public void Step1_SetInfinityCanvas(InfinityCanvas infinityCanvas)
        {
            m_stroke3.Canvas = infinityCanvas;
        }

        public void Step2_SetTabletManager(TabletManager tabletManager)
        {
            m_stroke3.TabletManager = tabletManager;
        }

        public void Step3_SetColor(Color color)
        {
            // Either Step3 overload replaces the brush; Step7 needs one of them to have run, or
            // m_brushBase is null.
            m_brushBase = new DefaultBrush(color);
        }

        public void Step3_SetBrushBase(BrushBase brushBase)
        {
            m_brushBase = brushBase;
        }

        public void Step4_SetPenSize(float penSize)
        {
            m_stroke3.PenSize = penSize;
        }

        public void Step5_SetPosition(float x, float y)
        {
            // Each call adds one point to the manager's three-point history rather than replacing
            // a single position.
            m_stroke3.MoveTo(x, y);
        }

        public void Step6_SetUseTab(bool useTab)
        {
            m_stroke3.UseTab = useTab;
        }

        public void Step7_DrawPen()
        {
            m_brushBase.Draw(m_stroke3);
        }
    }
}
