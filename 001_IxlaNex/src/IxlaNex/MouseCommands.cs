/*
 * Shows an on-screen mouse figure loaded from mouse.quarino at a fixed position, feeds the live
 * button states into its expression variables, and writes Shift or Ctrl labels beside it. Load
 * must run before IsMouseOver or Draw, since both use the loaded figure. The key up and down
 * methods only request a repaint, so the labels follow the keyboard state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	public class MouseCommands
	{
		IBaseApp           m_app;
		QuarinoDocument   m_mouse;
		InputHelper        m_inputHelper;

		/// <summary>
		/// m_inputHelper stays null if app is neither IStickman nor IQuarino, and Draw then
		/// throws.
		/// </summary>
		public MouseCommands(IBaseApp app)
		{
			m_app = app;

			if (m_app is IStickman) {
				IStickman appStk = (IStickman)m_app;
				m_inputHelper = appStk.ToolManager.InputHelper;
			}
			else if (m_app is IQuarino) {
				IQuarino appEle = (IQuarino)m_app;
				m_inputHelper = appEle.ToolManager.InputHelper;
			}
		}

		public PointF Offset
		{
            get
            {
                // Fixed position of the mouse figure; hit testing and drawing both use it, so they
                // stay aligned.
                PointF offset = new PointF(690, 546);

                return offset;
            }
		}

		public bool IsMouseOver(PointF mousePos)
		{
			PointF offset = Offset;
			// The point is moved into figure-local space: a mouse at (700, 550) is tested at (10,
			// 4).
			IDrawOperation op = m_mouse.TestHit(mousePos.X - offset.X, mousePos.Y - offset.Y);
			if(op != null)
				return true;
			return false;
		}

		public void Load(Control renderBox)
		{
			m_mouse = new QuarinoDocument(new QuarinoTimeServer(), renderBox, null);
			m_mouse.ReadFromFile(Application.StartupPath + "\\mouse.quarino");
			// Expressions must run for the button variables set in Draw to change the figure.
			m_mouse.RunExpressions = true;
		}

		public void Draw(IGraphics renderInfo)
		{           
			PointF offset = Offset;

			// Push and pop use the same object, m_mouse, so the pair matches.
			renderInfo.PushTransform(m_mouse);
			renderInfo.TranslateTransform(this, offset.X, offset.Y);

			// The mouse figure's expressions read these variables, so they must be set before
			// m_mouse.Draw. This requires mouse.quarino to define both variables as numbers.
			NumberElement leftClicked     = (NumberElement)m_mouse.Calculator.Variable("leftClicked");
			NumberElement rightClicked    = (NumberElement)m_mouse.Calculator.Variable("rightClicked");

			if(m_inputHelper.IsLeftMouseDown)
				leftClicked.Value = 1; else leftClicked.Value = 0;
				
			if(m_inputHelper.IsRightMouseDown)
				rightClicked.Value = 1; else rightClicked.Value = 0;

			m_mouse.Draw(renderInfo, true);

			renderInfo.PopTransform(m_mouse);

			// With Shift only, the label is SHIFT. With both keys, CTRL goes on the first line and
			// SHIFT on the second.
			string text = "";
			if(m_inputHelper.IsShiftDown)
				text += IxlaNex.Language.Common.SHIFT;

			if(m_inputHelper.IsCtrlDown)
			{
				if(text == "")
					text += IxlaNex.Language.Common.CTRL;
				else
					text = IxlaNex.Language.Common.CTRL + " + \r\n" + text;
			}

			// The label is drawn after the figure, so it appears on top, 20 units left of and 10
			// above the offset.
			if(text != "")
				renderInfo.DrawString(this, text, new Font("Verdana", 10, FontStyle.Bold), new QuarinoSolidBrush(Color.Black), offset.X - 20, offset.Y - 10);
		}

        public void ShiftDown()
        {
            m_app.RefreshGraphics();
        }

        public void CtrlDown()
        {
            m_app.RefreshGraphics();
        }

        public void ShiftUp()
        {
            m_app.RefreshGraphics();
        }

        public void CtrlUp()
        {
            m_app.RefreshGraphics();
        }
	}
}
