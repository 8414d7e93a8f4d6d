/*
 * Acts as a second drawing host on the parent's control and shares the parent's back buffer. Its
 * paint and timer handlers do nothing, so the parent draws it through its Dialog property. A
 * mouse-down that leaves no InputControl raises OutsideClicked.
 */
using System;
using System.Windows.Forms;

namespace Pririnia
{
	public class Dialog : Pririnia
	{
		Pririnia m_parent;
		public Dialog(Pririnia parent) : base(parent.Control) {
			m_parent = parent;
			m_backBuffer = parent.BackBuffer;
		}

        public override void m_form_Paint(object sender, PaintEventArgs e) { 
        }

        public override void m_timer_Tick(object sender, EventArgs e) { 
        }

		public override void m_form_MouseDown(object sender, MouseEventArgs e) {
			base.m_form_MouseDown (sender, e);
			if(InputControl == null) {
				if(OutsideClicked != null) {
					OutsideClicked(this, new EventArgs());
				}
			}
		}

		public Pririnia Parent {  get { return m_parent; } }
		public event EventHandler OutsideClicked;
	}
}
