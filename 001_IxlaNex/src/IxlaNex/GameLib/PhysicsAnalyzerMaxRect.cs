/*
 * Grows a bounding box over every rectangle passed to Update, and reports it through Rectangle,
 * which stays empty until the first update. Example: (0,0,10,10) then (5,-2,10,4) gives
 * (0,-2,15,12).
 */
using System.Drawing;

namespace IxlaNex.GameLib
{
    public class PhysicsAnalyzerMaxRect : PhysicsAnalyzer
    {
		/// <summary>
		/// These extreme start values make the first Update overwrite all four bounds.
		/// </summary>
		float m_minX = float.MaxValue;
		float m_maxX = float.MinValue;
		float m_minY = float.MaxValue;
		float m_maxY = float.MinValue;
    	
    	
    	public void Update(RectangleF rect)
    	{ 
    		if (rect.X < m_minX)
    			m_minX = rect.X;
    		if (rect.Y < m_minY)
    			m_minY = rect.Y;
    		if (rect.X + rect.Width > m_maxX)
    			m_maxX = rect.X + rect.Width;
    		if (rect.Y + rect.Height > m_maxY)
    			m_maxY = rect.Y + rect.Height;
    	}
    	
    	public RectangleF Rectangle
    	{ 
    		get 
    		{ 
				if (m_minX == float.MaxValue)
					return RectangleF.Empty;
				
    			return new RectangleF(
    				m_minX,
    				m_minY,
    				m_maxX - m_minX,
    				m_maxY - m_minY);
    		}
    	}
    }
}
