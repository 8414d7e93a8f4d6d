/*
 * Plain menu entry holding display text, an arbitrary tag object and an enabled flag, and raising
 * Clicked when its owner calls ProcessClicked.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ImageLib;
using IxlaNex;

namespace Pririnia
{
    public class MenuItem
    {
        String m_text;
        Object m_tag;
        bool m_enabled = true;

        public MenuItem(String text)
        {
            this.m_text = text;
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }


        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }


        /// <summary>
        /// Raises Clicked with this item as sender only when a handler is attached; Enabled is not
        /// checked here.
        /// </summary>
        public void ProcessClicked(EventArgs e)
        {
            if (Clicked != null)
                Clicked(this, e);
        }

        public event EventHandler Clicked;
    }
}
