/*
 * Maps a fixed grid of button cells to array indices and back, turning each cell into a pixel
 * rectangle from a shared offset, button size and spacing; one method hit-tests a point, the other
 * returns a cell's rectangle.
 */
using System.Drawing;

namespace PicassoLib
{
	public class ToolBox
	{
		public ToolBox(Point[] addresses, int offsetX, int offsetY, int buttonWidth, int buttonHeight, int spaceX, int spaceY)
		{
			this.m_addresses= addresses;
			this.m_offsetX= offsetX;
			this.m_offsetY= offsetY;
			this.m_iconWidth= buttonWidth;
			this.m_iconHeight= buttonHeight;
			this.m_spaceX= spaceX;
			this.m_spaceY= spaceY;
		}

		public int GetToolByPos(int x, int y)
		{
			Rectangle r;
			int i= 0;
			foreach(Point p in this.m_addresses)
			{
				// For cell (2,1) with offset 1, size 28x25 and spacing 1: x=1+2*29=59,
				// y=1+1*26=27.
				r= new Rectangle(m_offsetX+p.X*(m_iconWidth+m_spaceX), m_offsetY+p.Y*(m_iconHeight+m_spaceY), m_iconWidth, m_iconHeight);
				// Bounds are inclusive on both sides, so a cell spans width+1 pixels; the first
				// matching cell in array order wins.
				if(x >= r.X && x <= r.X+r.Width && y >= r.Y && y <= r.Y+r.Height)
					return i;
				i++;
			}
			// -1 means no cell was hit.
			return -1;
		}

		public Rectangle GetRectangleByTool(int tool)
		{
			int index= tool;
			if(index >= 0 && index < m_addresses.Length){
				Point p= m_addresses[index];
				return new Rectangle(m_offsetX+p.X*(m_iconWidth+m_spaceX), m_offsetY+p.Y*(m_iconHeight+m_spaceY), m_iconWidth, m_iconHeight);
			}
			// Out-of-range indices, including -1, yield an empty rectangle.
			return Rectangle.Empty;
		}

		Point[] m_addresses;
		int m_offsetX;
		int m_offsetY;
		int m_iconWidth;
		int m_iconHeight;
		int m_spaceX;
		int m_spaceY;
	}
}
