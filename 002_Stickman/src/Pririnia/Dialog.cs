/*
 * A second Pririnia on the parent's form that shares the parent's back buffer and leaves painting
 * and ticks to the parent, which draws it in DrawInterface. A mouse press raises OutsideClicked
 * when no control holds input.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Pririnia {
public class Dialog : Pririnia {
    private Pririnia m_parent;
    public event EventHandler OutsideClicked;

    public Dialog(Pririnia parent) :
	base(parent.Control) {
	m_parent = parent;
	m_backBuffer = parent.BackBuffer;
    }

    public override void m_form_Paint(object sender,
				      PaintEventArgs e) {
    }

    public override void m_timer_Tick(object sender,
				      EventArgs e) {
    }

    public override void m_form_MouseDown(object sender, 
					  MouseEventArgs e) {
	base.m_form_MouseDown(sender, e);

	if (InputControl == null &&
	    OutsideClicked != null)
	    OutsideClicked(this, new EventArgs());
    }

    public Pririnia Parent {
	get {
	    return m_parent;
	}
    }
}

}
