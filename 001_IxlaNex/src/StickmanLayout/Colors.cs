/*
 * Styles buttons as white text on black while they are enabled and active, and in system control
 * colors otherwise. SetImportantButton applies this look and re-applies it each time the button's
 * Enabled state changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StickmanLayout
{
    public class Colors
    {
        public static void SetImportantButton(Button button)
        {
            RefreshButton(button, true);
            // Each call adds another handler, so a button passed twice is restyled twice per
            // change.
            button.EnabledChanged += new EventHandler(button_EnabledChanged);
        }

        /// <summary>
        /// Always passes active as true, so an important button's look depends only on Enabled.
        /// </summary>
        static void button_EnabledChanged(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
                RefreshButton(button, true);
        }

        public static void RefreshButton(Button button, bool active)
        {
            if (button.Enabled && active)
            {
                button.BackColor = Color.Black;
                button.ForeColor = Color.White;
            }
            else
            {
                button.BackColor = SystemColors.Control;
                button.ForeColor = SystemColors.ControlText;
            }
        }
    }
}
