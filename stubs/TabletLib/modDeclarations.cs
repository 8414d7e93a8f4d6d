// Stand-in for the Wintab driver declarations (wintab32.dll): these machines have no tablet and no
// Wintab driver, so every query answers as Wintab does when no device is present.
using System;

namespace TabletLib
{
	/// <summary>
	/// The Wintab message numbers, information indices and calls that the tablet code uses.
	/// </summary>
	internal class modDeclarations
	{
		public const int WT_DEFBASE = 0x7FF0;
		public const int WT_PACKET = WT_DEFBASE + 0;
		public const int WT_CTXOPEN = WT_DEFBASE + 1;
		public const int WT_CTXCLOSE = WT_DEFBASE + 2;
		public const int WT_CTXUPDATE = WT_DEFBASE + 3;
		public const int WT_CTXOVERLAP = WT_DEFBASE + 4;
		public const int WT_PROXIMITY = WT_DEFBASE + 5;
		public const int WT_INFOCHANGE = WT_DEFBASE + 6;
		public const int WT_CSRCHANGE = WT_DEFBASE + 7;

		public const int DVC_XMARGIN = 9;
		public const int DVC_YMARGIN = 10;
		public const int DVC_ZMARGIN = 11;

		/// <summary>
		/// One packet as the context delivers it.
		/// </summary>
		public struct PACKET
		{
			public int pkCursor;
			public int pkButtons;
			public int pkX;
			public int pkY;
			public int pkZ;
			public int pkNormalPressure;
			public int pkTangentPressure;
			public int pkAzimuth;
			public int pkAltitude;
			public int pkTwist;
			public int pkPitch;
			public int pkRoll;
			public int pkYaw;
			public int pkSerialNumber;
			public int pkTime;
		}

		/// <summary>
		/// Returns the number of bytes written to lpOutput; 0 means no Wintab device answers.
		/// </summary>
		public static int WTInfo(int wCategory, int nIndex, ref int lpOutput)
		{
			return 0;
		}

		/// <summary>
		/// Returns the number of packets copied; a context with no tablet never has any.
		/// </summary>
		public static int WTPacketsGet(IntPtr hCtx, int cMaxPkts, ref PACKET lpPkts)
		{
			return 0;
		}
	}
}
