/*
 * Holds a tree of rectangular controls that draw and take mouse input through a shared Pririnia
 * object. ConquerInput recurses through the children while the control is visible and enabled. The
 * first hit, with children tested before their parent, becomes the Pririnia's InputControl. A
 * right button release on a control that has a context menu wraps the menu in a Dialog set on the
 * Pririnia, and either handler below takes it down again.
 */
using System;
using System.Collections;

namespace Pririnia
{
	public class Control
	{
		public Control()
		{
		}

		public string Name
		{
			get {
				return m_name;
			}
			set {
				m_name = value;
			}
		}

		public float Left
		{
			get {
				return m_left;
			}
			set {
				m_left = value;
			}
		}

		public float Top
		{
			get {
				return m_top;
			}
			set {
				m_top = value;
			}
		}

		public float Width
		{
			get {
				return m_width;
			}
			set {
				m_width = value;
			}
		}

		public float Height
		{
			get {
				return m_height;
			}
			set {
				m_height = value;
			}
		}

		public void AddChild(Control node)
		{
			m_children.Add(node);
		}

		/// <summary>
		/// Takes the node out of this control's children and out of every deeper level.
		/// </summary>
		public void RemoveChild(Control node)
		{
			m_children.Remove(node);
			// ArrayList.Remove drops only the first match at each level.
			foreach (Control child in m_children)
				child.RemoveChild(node);
		}

		public Control FindChild(string name)
		{
			// Direct children are checked before descending, so a child named "x" wins over a
			// deeper "x" under an earlier sibling; null when nothing matches.
			foreach (Control child in m_children)
				if (string.Equals(child.m_name, name)) return child;

			foreach (Control child in m_children)
			{
				Control childRet = child.FindChild(name);
				if (childRet != null) return childRet;
			}

			return null;
		}

		public virtual void Draw(Pririnia pririnia, System.Drawing.Graphics g)
		{
			if (m_visible)
			{
				foreach (Control child in m_children)
					child.Draw(pririnia, g);
			}
		}

		public virtual void MouseMove(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_visible)
			{
			}
		}

		public virtual void MouseEnter(Pririnia pririnia)
		{
		}

		public virtual void MouseLeave(Pririnia pririnia)
		{
		}

		public virtual bool ConquerInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
		{
			if ( m_visible && m_enabled )
			{
				// A child over the point takes the input before its parent, even outside the
				// parent's rectangle.
				foreach (Control child in m_children)
					if ( child.ConquerInput(pririnia, e) ) return true;

				if ( IsInside(e.X, e.Y) )
				{
					pririnia.InputControl = this;
					MouseEnter(pririnia);
					return true;
				}

			}

			return false;
		}

		public virtual bool ReleaseInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
		{
			bool isInside = IsInside(e.X, e.Y);

			// Returns true to let go once the pointer leaves or the control becomes disabled or
			// hidden.
			if ( (!isInside) || (!m_enabled) || (!m_visible) )
			{
				MouseLeave(pririnia);
				return true;
			}

			return false;
		}

		public virtual void MouseDown(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
		{
		}

		public event EventHandler Click;
		public virtual void ProcessClick(System.Windows.Forms.MouseEventArgs e)
		{
			
			if ( Click != null )
				Click(this, new System.EventArgs() );
		}

		public bool IsInside(float x, float y)
		{
			// Edges count: with Left 10 and Width 20, x from 10 to 30 passes.
			if ( x >= Left && y >= Top && x <= Left + Width && y <= Top + Height )
				return true;
			else
				return false;
		}

		public bool Visible
		{
			get {
				return m_visible;
			}
			set {
				m_visible = value;
			}
		}

		Dialog m_contextDialog = null;

		public virtual void MouseUp(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
		{
			if ( Enabled )
			{
				if ( e.Button == System.Windows.Forms.MouseButtons.Right && m_contextMenu != null )
				{
					m_contextDialog = new Dialog(pririnia);
					m_contextDialog.OutsideClicked += new EventHandler(m_contextDialog_OutsideClicked);
					System.Drawing.Point pos = pririnia.PointToClient(System.Windows.Forms.Cursor.Position);
					m_contextMenu.Left = pos.X;
					m_contextMenu.Top = pos.Y;
					m_contextDialog.AddControl("contextMenu", null, m_contextMenu);
					pririnia.Dialog = m_contextDialog;
				}
				else
				{
					ProcessClick(e);
				}
			}
		}

		ContextMenu m_contextMenu;
		public ContextMenu ContextMenu
		{
			get {
				return m_contextMenu;
			}
			set {
				// Unhooking the old menu stops its item clicks from closing this control's dialog.
				if ( m_contextMenu != null ) 
					m_contextMenu.MenuItemClicked -= new EventHandler(m_contextMenu_MenuItemClicked);

				m_contextMenu = value;

				if ( m_contextMenu != null ) 
					m_contextMenu.MenuItemClicked += new EventHandler(m_contextMenu_MenuItemClicked);
			}
		}


		private void m_contextDialog_OutsideClicked(object sender, EventArgs e)
		{
			// Undoes what MouseUp set up: the dialog's events, the Pririnia's Dialog and this
			// subscription.
			m_contextDialog.RemoveEvents();
			m_contextDialog.Parent.Dialog = null;
			m_contextDialog.OutsideClicked -= new EventHandler(m_contextDialog_OutsideClicked);
		}


		private void m_contextMenu_MenuItemClicked(object sender, EventArgs e)
		{
			m_contextDialog.RemoveEvents();
			m_contextDialog.Parent.Dialog = null;
			m_contextDialog.OutsideClicked -= new EventHandler(m_contextDialog_OutsideClicked);
		}


		public bool Enabled
		{
			get {
				return m_enabled;
			}
			set {
				m_enabled = value;
			}
		}

		public void PerformClick()
		{
			if ( Click != null )
				Click(this, new System.EventArgs() );
		}



		private string m_name;
		public string InspectorName
		{
			get {
				return m_name;
			}
		}

		private float m_width;
		private float m_height;

		private bool m_enabled = true;
		private bool m_visible = true;

		private float m_left = 0;
		private float m_top = 0;

		private System.Collections.ArrayList m_children = new System.Collections.ArrayList();
	}
}
