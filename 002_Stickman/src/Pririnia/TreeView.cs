namespace Pririnia
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing.Text;
	using System.Drawing.Drawing2D;
	using IxlaNex;

	public class TreeView : Control
	{
		private bool m_autoScroll = false;			// autoscroll
		private int m_autoScrollArea = 20;			// area where autoscroll kicks in

		private bool m_mouseDown = false;			// down flag
		private bool m_dragging = false;			// dragging flag
		private Node m_dragNode = null;					// node to drag
		private Node m_dragOldParent = null;				// dragged node's previous parent
		private Node m_dragNewParent = null;				// dragged node's new parent
		private int m_dragInsertIndex = -1;			// dragged node's new index (-1 = undefined)
		private int m_dragOldIndex = -1;				// dragged node's old index
		private ITreeViewDragDrop m_dragDrop = null;		// the delegate

		private float m_dragOverStartTime = 0;			// when did we first mouse over a node while dragging?
		private Node m_dragOverNode = null;				// node we are currently mousing over

		private float m_xScroll = 0;					// scroll of x, incremented/decremented when reach left/right border-area
		private float m_targetScroll = 0;				// target scroll x
		private float m_xScrollSpeed = 0.5f;			// scroll speed constant
		private float m_xScrollTimeOffset = 0.25f;		// time delay before we start scrolling
		private float m_startScrollTime = 0;			// time when a new target was entered, this is used to calculate when to start scrolling when m_xScrollTimeOffset > 0 
		private float m_xOldScroll = 0;					// value before scroll started, used by xScroll to figure out the scroll when last target changed

		public TreeView()
		{
		}

		public bool AutoScroll
		{
			get { return m_autoScroll; }
			set { m_autoScroll = value; }
		}
		public int AutoScrollArea
		{
			get { return m_autoScrollArea; }
			set { m_autoScrollArea = value; }
		}

		/// <summary>
		/// The right 10 px are reserved for the scrollbar.
		/// </summary>
		private RectangleF TextRect()
		{
			return new RectangleF(Left, Top, Width - 10, Height);
		}
		private RectangleF ScrollRect()
		{
			return new RectangleF(Left + Width - 10, Top, 8, Height - 2);
		}

		public override void Draw(Pririnia pririnia, Graphics g)
		{
			base.Draw(pririnia, g);

			Brush b = pririnia.TreeViewBackground;

			RectangleF r = TextRect();

			g.FillRectangle(b, r.Left, r.Top, r.Width, r.Height - 2);

			float fontHeight = FontHeight(pririnia, g);

			int textHeight = TextHeight(fontHeight);
			// This goes negative when all rows fit in the view. The check below then pins the
			// scroll to 0.
			m_maxScroll = (int)(textHeight - r.Height);

			if(m_maxScroll - m_minScroll < 0)
				m_oldScrollValue = 0;
			else if(m_oldScrollValue > m_maxScroll)
				m_oldScrollValue = m_maxScroll;

			// checks if the mouse is resting over the upper and lower border-area, and if so 
			// scrolls the y-scroll up/down over time.
			if(m_autoScroll && !m_scrolling && m_maxScroll - m_minScroll > 0)
			{
				Point pt = pririnia.PointToClient(System.Windows.Forms.Cursor.Position);

				// Resting the pointer within m_autoScrollArea pixels above or below the control
				// scrolls by two row heights per second. For example, with a 20 ms interval and 15
				// px rows, each frame moves 0.6 px.
				if(pt.Y < this.Top && pt.Y >= this.Top - m_autoScrollArea && pt.X >= r.X && pt.X <= r.X + r.Width)
					m_oldScrollValue -= 2 * (pririnia.DrawInterval / 1000f) * fontHeight;

				if(pt.Y > this.Top + this.Height && pt.Y <= this.Top + this.Height + m_autoScrollArea && pt.X >= r.X && pt.X <= r.X + r.Width)
					m_oldScrollValue += 2 * (pririnia.DrawInterval / 1000f) * fontHeight;

				if(m_oldScrollValue < 0)
					m_oldScrollValue = 0;

				if(m_oldScrollValue > m_maxScroll)
					m_oldScrollValue = m_maxScroll;
			}

			float yScroll = m_oldScrollValue;

			if(m_scrolling)
				yScroll = m_newScrollValue;

			g.SetClip(new RectangleF(r.X, r.Y, r.Width, r.Height - 2));

			// when the mouse hovers a node for some time while dragging, collapse it on its own.
			if(m_dragging && m_dragOverNode != null && pririnia.Time - m_dragOverStartTime >= 0.7f)
			{
				m_dragOverNode.Collapsed = true;
				m_dragOverNode = null;
			}

			// handle horizontal scrolling logic, based on node depth.
			float xSc = 0;

			// This is a linear move from m_xOldScroll to m_targetScroll over m_xScrollSpeed
			// seconds, starting once m_startScrollTime is reached. For example, with speed 0.5 and
			// 0.25 seconds elapsed, the fraction is 0.5, so xSc lands halfway.
			if(m_targetScroll - m_xOldScroll != 0 && pririnia.Time > m_startScrollTime)
			{
				float fraction = (pririnia.Time - m_startScrollTime) / m_xScrollSpeed;
				xSc = m_xOldScroll + fraction * (m_targetScroll - m_xOldScroll);

				// Once the time has run out, the target becomes the new resting value, so the next
				// frame takes the else branch.
				if(pririnia.Time - m_startScrollTime > m_xScrollSpeed)
				{
					xSc = m_targetScroll;
					m_xOldScroll = m_targetScroll;
				}
			}
			else
				xSc = m_xOldScroll;

			m_xScroll = xSc;

			// When shifted sideways, the left 10 px strip is repainted so that nothing is left
			// showing there.
			if(xSc > 0)
				g.FillRectangle(b, r.Left, r.Top, 10, r.Height - 2);
			// Content is drawn in scrolled space. The matching translate after DrawNodes must undo
			// exactly this before the border and scrollbar are drawn.
			g.TranslateTransform(-xSc, -yScroll);

			int y = (int)Top;

			// when we drag, a dragdrop line will be drawn; this line designates where the item will be
			// dropped. we need to redraw the line each frame, so therefor, we keep a state flag to indicate
			// that info regarding the dragdrop has already been retrieved and thus not required anymore.
			bool foundDragDrop = false;

			// draw nodes and children recursively.
			DrawNodes(pririnia, g, m_root, 0, ref y, fontHeight, ref foundDragDrop);

			// if no dragdrop line was drawn, reset the dragdrop cache, so that drops can't be made outside
			// a valid spot
			if(!foundDragDrop)
			{
				// This clears a target that was left over from an earlier frame, so releasing over
				// an empty spot does nothing.
				m_dragNewParent = null;
				m_dragInsertIndex = -1;
			}

			g.TranslateTransform(xSc, yScroll);

			g.ResetClip();

			Pen p = pririnia.ControlBorderPen;

			PririniaDrawing.DrawAbsoluteBorder(pririnia, g, p, Left, Top, Width - p.Width * 2, Height - p.Width * 2);

			SubHScrollbar.Draw(pririnia, g, ScrollRect(), yScroll, m_minScroll, m_maxScroll, m_scrolling);
		}

		public int TextHeight(float fontHeight)
		{
			return (int)SubTextHeight(m_root, fontHeight);
		}

		// calculates the height of the node and all its children.
		private float SubTextHeight(Node node, float fontHeight)
		{
			float h = 0f;
			Node[] nodes = node.GetNodes();

			foreach(Node n in nodes)
			{
				h += fontHeight;
				if(n.Collapsed)
					h += SubTextHeight(n, fontHeight);
			}
			
			return h;
		}

		private float FontHeight(Pririnia pririnia, Graphics g)
		{
			// The height is measured with zoom undone, then the scale is restored. The result is
			// cached for HitTest and XScrollHit, which run outside Draw, and stays at 1 until the
			// first Draw.
			g.ScaleTransform(1f / pririnia.Zoom, 1f / pririnia.Zoom);
			float size = g.MeasureString("A", m_font).Height;
			g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
			m_lastFontHeight = size;

			return size;
		}

		private void DrawNodes(Pririnia pririnia, Graphics g, Node node, int depth, ref int y, float fontHeight, ref bool foundDragDrop)
		{
			Node[] nodes = node.GetNodes();
			// Each depth level indents the text by 10 px.
			int x = (int)(Left + depth * 10);
			int index = 0;

			foreach(Node n in nodes)
			{
				string t = n.Text;

				if(t == null)
					t = "";

				// a flag indicating if this node was mouse overed by the mouse while dragging.
				bool mouseOver = false;

				// if we dragged something and drag is valid...
				if(m_dragging && n != m_dragNode && !foundDragDrop)
				{
					// find the mouse-position inside the control client area.
					Point pt = pririnia.PointToClient(Cursor.Position);
					// Drawing is shifted by the scroll value, so the pointer is moved into the
					// same content space before comparing it with y.
					pt.Y += (int)m_oldScrollValue;

					// if we are at the top...
					if(index == 0 && pt.Y < y + fontHeight / 2 && Math.Abs(y - pt.Y) < fontHeight / 4)
					{
						// The hidden root is reported as a null parent, which matches FindParent.
						if(node == m_root)
							m_dragNewParent = null;
						else
							m_dragNewParent = node;

						m_dragInsertIndex = index;

						// Same parent and an insert index equal to the old index or one past it
						// leaves the order unchanged, so no drop is offered. For example, with old
						// index 2, inserting at 2 or 3 puts the node back at 2.
						if(m_dragNewParent == m_dragOldParent)
							if(m_dragInsertIndex == m_dragOldIndex || 
								(m_dragInsertIndex > m_dragOldIndex && m_dragInsertIndex - m_dragOldIndex == 1))
							{
								m_dragNewParent = null;
								m_dragInsertIndex = -1;

								goto exit;
							}

						if(!m_dragDrop.CanDoDrop(this, m_dragOldParent, m_dragNewParent, m_dragNode, m_dragInsertIndex))
						{
							m_dragNewParent = null;
							m_dragInsertIndex = -1;
						}
						else
						{
							// The drop line is drawn in scrolled space, so m_xScroll offsets it to
							// stay at the control's left edge.
							g.FillRectangle(Brushes.Black, Left + m_xScroll, y - 2, Width - 2, 4);
							foundDragDrop = true;
						}
					}
					else
					{
						// if not, check if we should draw the line at the bottom.
						if(!n.Collapsed || n.NodeCount <= 0)
							if(pt.Y > y + fontHeight / 2 && Math.Abs(y + fontHeight - pt.Y) < fontHeight / 4)
							{
								if(node == m_root)
									m_dragNewParent = null;
								else
									m_dragNewParent = node;

								m_dragInsertIndex = index + 1;

								if(m_dragNewParent == m_dragOldParent)
									if(m_dragInsertIndex == m_dragOldIndex || 
										(m_dragInsertIndex > m_dragOldIndex && m_dragInsertIndex - m_dragOldIndex == 1))
									{
										m_dragNewParent = null;
										m_dragInsertIndex = -1;

										goto exit;
									}

								if(!m_dragDrop.CanDoDrop(this, m_dragOldParent, m_dragNewParent, m_dragNode, m_dragInsertIndex))
								{
									m_dragNewParent = null;
									m_dragInsertIndex = -1;
								}
								else
								{
									g.FillRectangle(Brushes.Black, Left + m_xScroll, y + fontHeight - 2, Width - 2, 4);
									foundDragDrop = true;
								}
								
								goto exit;
							}
						
						// check if this is a node, that we can nest the thing into.
						if(n != m_dragOldParent || m_dragOldIndex != n.NodeCount - 1)
							if(pt.Y >= y + fontHeight / 4 && pt.Y <= y + fontHeight - fontHeight / 4)
							{
								// Nesting always appends, so the insert index is the target's
								// current child count.
								if(m_dragDrop.CanDoDrop(this, m_dragOldParent, n, m_dragNode, n.NodeCount))
								{
									// since we can, choose this node.
									m_dragNewParent = n;
									m_dragInsertIndex = n.NodeCount;
									// This highlights the nesting target as if it were selected.
									mouseOver = true;
									foundDragDrop = true;

									// if first time mouseing over, start the count for auto-expand
									// if the node is collapsed.
									if(!n.Collapsed && n.NodeCount > 0 && n != m_dragOverNode)
									{
										m_dragOverStartTime = pririnia.Time;
										m_dragOverNode = n;
									}
								}

								goto exit;
							}
	
						// or else, ignore this one.
						m_dragNewParent = null;
						m_dragInsertIndex = -1;
					}
				}
			
				exit:

				if(n.Collapsed)
				{
					// While dragging, the selection highlight is suppressed so that only the drop
					// target stands out.
					if((m_selectedNode == n && !m_dragging) || mouseOver)
					{
						g.FillRectangle(pririnia.SelectedTextBackground, Left + m_xScroll, y, Width - 2, fontHeight);

						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							// "-" = expanded(unwanted state).
							path.AddString("- " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
					}
					else if(m_dragging && m_dragNode == n)
					{
						// gray out the dragged object, which will be put into a new position when the drag is done...
						g.FillRectangle(pririnia.TreeViewInactiveDraggedBackground, Left + m_xScroll, y, Width - 2, fontHeight);

						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							// "+" = collapsed(wanted state).
							path.AddString("+ " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
					}
					else
					{
						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.TextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							// "-" = expanded(unwanted state).
							path.AddString("- " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.TextBrush, path);
						}
					}

					// Children follow directly below their parent, sharing the running y.
					y = y + (int)fontHeight;

					// draw all children recursively
					DrawNodes(pririnia, g, n, depth + 1, ref y, fontHeight, ref foundDragDrop);
				}
				else
				{
					if((m_selectedNode == n && !m_dragging) || mouseOver)
					{
						g.FillRectangle(pririnia.SelectedTextBackground, Left + m_xScroll, y, Width - 2, fontHeight);

						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString("+ " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}

					}
					else if(m_dragging && m_dragNode == n)
					{
						// gray out the dragged object, which will be put into a new position when the drag is done...
						g.FillRectangle(pririnia.TreeViewInactiveDraggedBackground, Left + m_xScroll, y, Width - 2, fontHeight);

						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							// "+" = collapsed(wanted state).
							path.AddString("+ " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
				
							g.FillPath(pririnia.SelectedTextBrush, path);
						}
					}
					else
					{
						if(n.NodeCount == 0)
						{			
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString(t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
		
							g.FillPath(pririnia.TextBrush, path);
						}
						else
						{
							GraphicsPath path = new GraphicsPath(FillMode.Winding);
							StringFormat format = new StringFormat();

							path.AddString("+ " + t, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(x, y), format);
				
							g.FillPath(pririnia.TextBrush, path);
						}
					}

					y = y + (int)fontHeight;
				}

				index++;
			}
		}
		
		public Node HitTest(float fx, float fy)
		{
			float fontHeight = m_lastFontHeight;

			float yScroll = m_oldScrollValue;

			if(m_scrolling)
				yScroll = m_newScrollValue;

			// This mirrors Draw's vertical translation, so hits line up with the drawn rows.
			int y = (int)(Top) - (int)(yScroll);

			return HitTest(m_root, 0, ref y, fontHeight, fx, fy);
		}

		private Node HitTest(Node node, int depth, ref int y, float fontHeight, float fx, float fy)
		{
			Node[] nodes = node.GetNodes();
			// Rows are hit across the full width whatever their depth, because the indent is
			// ignored here.
			int x = (int)(Left);

			foreach(Node n in nodes)
			{
				RectangleF r = new RectangleF(x, y, Width - 10, fontHeight);

				if(fx >= x && fy >= y && fx <= x + r.Width && fy <= y + r.Height)
					return n;

				if(n.Collapsed)
				{
					y = y + (int)(fontHeight);
					Node hit = HitTest(n, depth + 1, ref y, fontHeight, fx, fy);

					if(hit != null)
						return hit;
				}
				else
					y = y + (int)(fontHeight);

			}

			return null;
		}

		public int XScrollHit(float fx, float fy)
		{
			float fontHeight = m_lastFontHeight;

			float yScroll = m_oldScrollValue;

			if(m_scrolling)
				yScroll = m_newScrollValue;

			int y = (int)(Top) - (int)(yScroll);

			int depth = XScrollHit(m_root, 0, ref y, fontHeight, fx, fy);

			if(depth == -1)
				depth = 0;

			return depth;
		}

		/// <summary>
		/// This returns the indent in pixels (depth times 10) of the row under the pointer, or -1
		/// if there is none. While dragging, only the vertical position counts.
		/// </summary>
		private int XScrollHit(Node node, int depth, ref int y, float fontHeight, float fx, float fy)
		{
			Node[] nodes = node.GetNodes();
			int x = (int)(Left);

			foreach(Node n in nodes)
			{
				RectangleF r = new RectangleF(x, y, Width - 10, fontHeight);

				if((m_dragging || (fx >= x && fx <= x + r.Width))
					&& (fy >= y && fy <= y + r.Height))
				{
					return depth * 10;
				}

				if(n.Collapsed)
				{
					y = y + (int)(fontHeight);
					int hit = XScrollHit(n, depth + 1, ref y, fontHeight, fx, fy);

					if(hit != -1)
						return hit;
				}
				else
					y = y + (int)(fontHeight);

			}

			return -1;
		}
		public Node[] GetNodes()
		{
			return m_root.GetNodes();
		}
		/// <summary>
		/// The hidden node that holds the top-level nodes.
		/// </summary>
		public Node Root
		{
			get { return m_root; }
		}
		public void AddNode(Node node)
		{
			m_root.AddNode(node);
		}
		public Node SelectedNode
		{
			get { return m_selectedNode; }
			set { m_selectedNode = value; }
		}
		public event System.EventHandler AfterSelect;

		public override void MouseDown(Pririnia pririnia, MouseEventArgs e)
		{
			base.MouseDown(pririnia, e);

			if(Visible && e.Button == MouseButtons.Left)
			{
				m_mouseDown = true;

				// A press on the thumb starts scrolling; MouseMove measures from this point.
				if(SubHScrollbar.HitScrollTest(ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, e.X, e.Y))
				{
					m_scrolling = true;
					m_newScrollValue = m_oldScrollValue;
					m_scrollDownPos = new PointF(e.X, e.Y);
					return;
				}

				Node hit = HitTest(e.X, e.Y);

				if(hit == null)
					return;

				// The "+ " or "- " in front of a node with children is its expand box. It stands at
				// the node's indent, shifted by the horizontal scroll like the drawn text.
				float box = Left + XScrollHit(e.X, e.Y) - m_xScroll;

				if(hit.NodeCount > 0 && e.X >= box && e.X < box + 10)
				{
					hit.Collapsed = !hit.Collapsed;
					return;
				}

				// A press on a node selects it and arms the drag that MouseMove starts.
				m_selectedNode = hit;
				m_dragNode = hit;

				if(AfterSelect != null)
					AfterSelect(this, new EventArgs());
			}
		}
		
		public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
		{
			base.MouseUp(pririnia, e);

			if(Visible)
			{
				if(m_scrolling)
				{
					m_oldScrollValue = m_newScrollValue;
					m_scrolling = false;
				}

				// The drop happens only if the last drawn frame found a valid target. A -1 index
				// means there is none.
				if(m_dragging && m_dragNode != null && m_dragInsertIndex != -1)
					m_dragDrop.DoDrop(this, m_dragOldParent, m_dragNewParent, m_dragNode, m_dragInsertIndex);

				m_dragOverNode = null;
				m_dragNode = null;
				m_mouseDown = false;
				m_dragging = false;
				pririnia.Control.Cursor = Cursors.Default;
			}
		}

		public override void MouseMove(Pririnia pririnia, MouseEventArgs e)
		{
			base.MouseMove(pririnia, e);

			if(Visible)
			{
				if(m_scrolling)
				{
					PointF j = new PointF(e.X, e.Y);
					m_newScrollValue = SubHScrollbar.Scroll(pririnia, ScrollRect(), 
						m_oldScrollValue, m_minScroll, m_maxScroll, m_scrollDownPos, j);

					pririnia.Cursor = Cursors.Hand;
				}
				else if(SubHScrollbar.HitScrollTest(ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, e.X, e.Y))
					pririnia.Cursor = Cursors.Hand;
				else if(!m_dragging)
					pririnia.Cursor = Cursors.Default;

				if(!m_dragging && m_mouseDown && m_dragNode != null && m_dragDrop != null)
				{
					Node hit = HitTest(e.X, e.Y);

					// The drag begins only once the pointer is over something other than the
					// pressed node, and only if the delegate allows it.
					if(hit != m_dragNode && m_dragDrop.CanStartDrag(this, m_dragNode))
					{
						m_dragging = true;
						// The dragged node's children are hidden while it is moved.
						m_dragNode.Collapsed = false;
						m_dragOldParent = FindParent(m_dragNode);
						m_dragNewParent = null;

						// A top-level node has a null parent, so its index is taken from the
						// hidden root.
						if(m_dragOldParent == null)
							m_dragOldIndex = m_root.IndexOf(m_dragNode);
						else
							m_dragOldIndex = m_dragOldParent.IndexOf(m_dragNode);

						pririnia.Cursor = Cursors.Hand;
					}
				}

				// find the maximum depth (nested node level) of this node.
				float xScroll = Math.Max(XScrollHit(e.X, e.Y) - 10, 0);

				// if we have a new target to scroll towards...
				if(xScroll != m_targetScroll)
				{
					// we offset the increment-time by the time stipulated at the top
					// to allow the mouse pointer to rest a little before we start scrolling
					// on the x-axis.
					m_startScrollTime = pririnia.Time + m_xScrollTimeOffset;

					// save the old scroll value for lerping later on.
					m_xOldScroll = m_xScroll;
				}

				m_targetScroll = xScroll;
			}
		}

		public override bool ReleaseInput(Pririnia pririnia, MouseEventArgs e)
		{
			// The control keeps mouse input while the scrollbar or a drag is active, so MouseUp
			// still reaches it.
			if(m_scrolling || m_dragging)
				return false;
			else
				return base.ReleaseInput (pririnia, e);
		}

		public Font Font
		{
			get { return m_font; }
			set { m_font = value; }
		}
		public void Clear()
		{
			m_root.Clear();
		}
		public void SelectNodeByTag(object tag)
		{
			SubSelectNodeByTag(tag, m_root);
		}
		/// <summary>
		/// Matching is by reference. Every ancestor of the match gets Collapsed set to true, so the
		/// selected node becomes visible. Only the first match is selected.
		/// </summary>
		private bool SubSelectNodeByTag(object tag, Node parent)
		{
			Node[] nodes = parent.GetNodes();

			foreach(Node n in nodes)
			{
				if(n.Tag == tag)
				{
					m_selectedNode = n;
					parent.Collapsed = true;
					return true;
				}

				if(SubSelectNodeByTag(tag, n))
				{
					parent.Collapsed = true;
					return true;
				}
			}

			return false;
		}
		public Node FindParent(Node node)
		{
			Node rs = SubFindParent(node, m_root);

			// This hides the root from callers. It also returns null when the node is not in the
			// tree.
			if(rs == m_root)
				return null;
			else
				return rs;
		}
		private Node SubFindParent(Node node, Node parent)
		{
			Node[] nodes = parent.GetNodes();

			foreach(Node n in nodes)
			{
				if(n == node)
					return parent;

				Node hit = SubFindParent(node, n);

				if(hit != null)
					return hit;
			}

			return null;
		}
		public ITreeViewDragDrop DragDrop
		{
			get { return m_dragDrop; }
			set { m_dragDrop = value; }
		}
		/// <summary>
		/// Treenode implementation.
		/// </summary>
		public class Node
		{
			public Node(string text)
			{
				m_text = text;
			}

			public Node()
			{
			}

			public bool Selected
			{
				get { return m_selected; }
				set { m_selected = value; }
			}
			public string Text
			{
				get { return m_text; }
				set { m_text = value; }
			}
			public object Tag
			{
				get { return m_tag; }
				set { m_tag = value; }
			}
			public bool Collapsed
			{
				get { return m_collapsed; }
				set { m_collapsed = value; }
			}
			public void AddNode(Node node)
			{
				m_subNodes.Add(node);
			}
			public void RemoveNode(Node node)
			{
				m_subNodes.Remove(node);
			}
			/// <summary>
			/// A copy is returned, so callers can add or remove children while looping over the
			/// result.
			/// </summary>
			public Node[] GetNodes()
			{
				Node[] rs = new Node[m_subNodes.Count];
				m_subNodes.CopyTo(rs, 0);

				return rs;
			}

			public int IndexOf(Node node)
			{
				return m_subNodes.IndexOf(node);
			}
			public void Clear()
			{
				m_subNodes.Clear();
			}
			public int NodeCount
			{
				get { return m_subNodes.Count; }
			}

			private bool m_selected;
			private string m_text;
			private object m_tag;
			private bool m_collapsed;
			private ArrayList m_subNodes = new ArrayList();
		}

		private float m_oldScrollValue = 0;					// old scroll value, used only while NOT scrolling
		private float m_newScrollValue = 0;					// new scroll value, used while scrolling

		private PointF m_scrollDownPos;						// position of handle when scroll down; used for calculating where to put the handle in the drag loop
		private int m_minScroll = 0;						// minimum out-scroll value (content size smaller than view size)
		private int m_maxScroll = 6;						// maximum out-scroll value (content size larger than view size)
		private bool m_scrolling = false;					// scrolling flag

		private Node m_root = new Node();				// root node; this is hidden from the user.
		private Font m_font = new System.Drawing.Font("Arial", 12);
		private Node m_selectedNode = null;
		private float m_lastFontHeight = 1;				// last font height calculated
	}
}
