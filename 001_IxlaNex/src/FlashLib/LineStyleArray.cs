/*
 * Wraps an array of line styles with a one-byte count that saturates at 255, keeping the true
 * length alongside for the case where it does not fit.
 */
using System;

namespace FlashLib
{
	public struct LineStyleArray
	{
		// UI16 | 8    //https://www.adobe.com/devnet/swf.html
		//if size > 255 then read UI16
		public Byte Count;      //LineStyleCount 

        public int RealCount;

		public LineStyle[] LineStyles;

        public LineStyleArray(LineStyle[] lineStyles)
        {
            // Lengths of 255 or more set Count to 255 and keep the real length in RealCount; for
            // example, 300 styles give Count=255 and RealCount=300, while 10 give 10 in both. A
            // null array throws on Length.
            if (lineStyles.Length >= 255)
            {
                Count = 255;
                RealCount = lineStyles.Length;
            }
            else
            {
                Count = (Byte)lineStyles.Length;
                RealCount = Count;
            }
            LineStyles = lineStyles;
        }
	}
}
