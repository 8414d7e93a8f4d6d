using System.Windows.Forms;

namespace FlashLib
{
	/// <summary>
	/// ActionLength and ActionData are present only when ActionId is 0x80 or above; a zero ActionId
	/// ends the list.
	/// </summary>
	public struct Action
	{
		public short Align;
		public bool ActionHasLength;
		public byte ActionId;
		public int ActionLength; // Only if PushData >= 0x80
		public byte[] ActionData;
	}
	public struct ColorTransform
	{
		public short Align;
		/// <summary>
		/// Mult and Add values are each written in ColorBits bits, and only when the matching Has
		/// flag is set.
		/// </summary>
		public bool ColorHasAdd;
		public bool ColorHasMult;
		public byte ColorBits;            // (Nbits)
		public int ColorRedMult;
		public int ColorGreenMult;
		public int ColorBlueMult;
		public int ColorAlphaMult;
		public int ColorRedAdd;
		public int ColorGreenAdd;
		public int ColorBlueAdd;
		public int ColorAlphaAdd;
	}
	public struct DoAction
	{
		public Tag Tag;
		public int Sprite;
		public Action[] ActionRecord;
	}

	public struct External
	{
		public int Id;
		public string SymbolName;
	}

	/// <summary>
	/// A frame needs all sync bits set, then the version and layer fields; the values on the right
	/// describe one example header.
	/// </summary>
	public struct Mp3Header
	{
			//    Bits		Header Info                    Value
			//  -------  ------------------    ---------
			//  AAAAAAA  AAABBCDD       Frame sync              (all bits set)
			//  BB              MPEG Audio version ID         (MPEG Version 1)
			//  CC              Layer description               (Layer III)
			//  D				   Protection bit                  (No CRC)
			//
			//  EEEE			   Bitrate index			(32kbps (mono) 64kbps (stereo))
			//  FF			   Sampling rate frequency index	(24 KHZ)
			//  G				   Padding bit                     (Frame is not padded)
			//  H				   Private bit						(not used, no meaning)
			//
			//  II				   Channel Mode                    (Single channel (Mono))
			//  JJ				   Mode extension                  (Bound from 4 to 31)
			//  K				   Copy right                      (Audio is not copyrighted)
			//  L				   Original                        (Original media)
			//  MM				   Emphasis                        (No emphasis)
		public int SyncWord;	// 32 bit: Must be set
		public byte Version;   // MPEG version (plays between 5-8KHZ)
		public byte Layer;		// Layer version
		public byte NoProtection;
		public BitRate BitRate;
		public SampleRate SampleRate;
		public bool Padding;
		public byte ChannelMode;
		public byte ModeExtension;
		public bool CopyRight;
		public bool Original;
		public byte Emphasies;
		/// <summary>
		/// Present only when the protection bit is clear; otherwise there is no CRC and the field
		/// stays zero.
		/// </summary>
		public int CheckSum; // if (Protected) 0 Else 16-bits
		public byte[] Data;
	}



}
