using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Tracks the Left and Right arrow state on the hosting form. Run ignores its arguments and
    /// returns the latest value.
    /// </summary>
    public class TurnKeyFunction : IRandomFunction, ICompability
    {
        private Form m_form;

        #region IFunction Members

        public string Documentation
        {
            get { return "TurnKey()   - Returns 1 if turning right, -1 if turning left, 0 if none"; }
        }

        public string Name
        {
            get { return "TurnKey"; }
        }

        public object Run(object[] @params)
        {
            return m_value;
        }

        #endregion

        private int m_value = 0;

        #region Constructor
        public TurnKeyFunction(QuarinoDocument doc) : base()
        {
            // With no control, no handlers are attached, so the value stays 0 permanently.
            if (doc.Control != null)
            {
                m_form = doc.Control.FindForm();
                m_form.KeyDown += new KeyEventHandler(m_form_KeyDown);
                m_form.KeyUp += new KeyEventHandler(m_form_KeyUp);
            }
        }
        #endregion

        /// <summary>
        /// Both flags are kept so that releasing one key falls back to the other key if it is still
        /// held. For example, hold Left, then Right, then release Right, and the value goes 1 then
        /// -1.
        /// </summary>
        private bool m_leftDown = false, m_rightDown = false;
        private void m_form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                // The most recently pressed direction wins while both keys are held.
                m_value = -1;
                m_leftDown = true;
            }
            else if (e.KeyCode == Keys.Right)
            {
                m_value = 1;
                m_rightDown = true;
            }
        }
        private void m_form_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                m_leftDown = false;
                // The value falls back to Right only if that key is still down. Otherwise it
                // returns to 0.
                if (m_rightDown)
                    m_value = 1;
                else
                    m_value = 0;
            }
            else if (e.KeyCode == Keys.Right)
            {
                m_rightDown = false;
                if (m_leftDown)
                    m_value = -1;
                else
                    m_value = 0;
            }
        }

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
