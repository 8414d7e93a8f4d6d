/*
 * Holds a 3x3 integer kernel, by default the identity (only the centre Pixel is 1), with Factor
 * and Offset; SetAll sets all nine weights but not Factor or Offset.
 */
namespace ImageLib
{
	public class Convolution3x3Matrix
	{
		public int	TopLeft  = 0;
		public int	TopMid   = 0;
		public int	TopRight = 0;
		public int	MidLeft  = 0;
		public int	Pixel    = 1;
		public int	MidRight = 0;
		public int	BottomLeft  = 0;
		public int	BottomMid   = 0;
		public int	BottomRight = 0;
		public int	Factor = 1;
		public int	Offset = 0;
		public void SetAll(int nVal){
			TopLeft = TopMid =  TopRight = MidLeft = Pixel = MidRight =  BottomLeft =  BottomMid =  BottomRight = nVal;
		}
	}
}
