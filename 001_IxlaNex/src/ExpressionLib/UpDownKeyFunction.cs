using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Tracks Up and Down arrow state on the hosting form. The value is 1 for Up, -1 for Down, and
    /// 0 for neither.
    /// </summary>
    public class UpDownKeyFunction : IRandomFunction, ICompability
    {
        private Form m_form;
        private bool m_upDown;
        private bool m_downDown;

        #region IFunction Members

        public string Documentation
        {
            get { return "UpDownKey()     - Returns 1 if up, -1 if down, 0 if none"; }
        }

        public string Name
        {
            get { return "UpDownKey"; }
        }

        public object Run(object[] @params)
        {
            return m_value;
        }

        private void m_form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                // The most recently pressed key wins while both are held.
                m_upDown = true;
                m_value = 1;
            }
            else if (e.KeyCode == Keys.Down)
            {
                m_downDown = true;
                m_value = -1;
            }
        }
        private void m_form_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                m_upDown = false;
                // When Up is released while Down is still held, the value falls back to -1 instead
                // of clearing.
                if (m_downDown)
                    m_value = -1;
                else
                    m_value = 0;
            }
            else if (e.KeyCode == Keys.Down)
            {
                m_downDown = false;
                // Mirrors the Up release: the value falls back to 1 if Up is still down.
                if (m_upDown)
                    m_value = 1;
                else
                    m_value = 0;
            }
        }

        #endregion

        private int m_value = 0;

        #region Constructor
        public UpDownKeyFunction(QuarinoDocument doc) : base()
        {
            // With no control, no form is hooked, so the value stays 0.
            if (doc.Control != null)
            {
                m_form = doc.Control.FindForm();
                m_form.KeyDown += new KeyEventHandler(m_form_KeyDown);
                m_form.KeyUp += new KeyEventHandler(m_form_KeyUp);
            }
        }
        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return m_value;
        }

        #endregion
    }
}
