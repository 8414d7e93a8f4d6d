/*
 * Enumerations name the small integer codes in SWF data: blend modes, codecs, button sound
 * conditions, push-data kinds, sound formats and rates, MP3 bit-rate and sample-rate indices, and
 * text alignment. Most are byte-based, so a byte that has been read casts straight in.
 */
namespace FlashLib
{
	public enum BLEND_MODE : byte
	{
		NORMAL = 0,
		LAYER = 2,
		MULTIPLY = 3,
		SCREEN = 4,
		LIGHTEN = 5,
		DARKEN = 6,
		DIFFERENCE = 7,
		ADD = 8,
		SUBTRACT = 9,
		INVERT = 10,
		ALPHA = 11,
		ERASE = 12,
		OVERLAY = 13,
		HARDLIGHT = 14
	}

	public enum CODEC : byte
	{
		SORENSEN_H263 = 2,
		SCREEN_VIDEO = 3
	}

	public enum DEFINE_BUTTON_SOUND_CONDITION
	{
		POINTER_LEAVE = 0, // OverUpToIdle:: Up state sound.
		POINTER_ENTER = 1, // IdleToOverUp:: Over state sound.
		POINTER_PUSH = 2, // OverUpToOverDown:: Down state sound.
		RELEASE_INSIDE = 3, // OverDownToOverUp:: Up state sound.
		/// <summary>
		/// MAX equals the count of the four conditions above it, 0 through 3, so it fits as an
		/// array size for them.
		/// </summary>
		MAX = 4
	};

	public enum PUSH_DATA_ACTION
	{
		STRING = 0,
		FLOAT = 1,
		NULL = 2,
		UNDEFINED = 3,
		REGISTER = 4,
		BOOLEAN = 5,
		DOUBLE = 6,
		INTEGER = 7,
		DICTIONARY_LOOKUP = 8,
		LARGE_DICTIONARY_LOOKUP = 9,
	};

	public enum SOUND_FORMAT: byte
	{
		RAW = 0,
		ADPCM = 1,
		MP3 = 2,
		UNCOMPRESSED = 3,
		NELLYMOSER = 6
	};

	public enum SOUND_RATE : byte
	{
		/// <summary>
		/// The members are indices from 0 to 3. The rate appears only in the name, so BPS_44100 is
		/// stored as 3.
		/// </summary>
		BPS_5512 = 0,
		BPS_11025 = 1,
		BPS_22050 = 2,
		BPS_44100 = 3
	};

	public enum BitRate : byte
	{
		Free1     = 0x00,
		Kbps_8    = 0x01,
		Kbps_16   = 0x02,
		Kbps_24   = 0x03,
		Kbps_32   = 0x04,
		Kbps_40   = 0x05,
		Kbps_48   = 0x06,
		Kbps_56   = 0x07,
		Kbps_64   = 0x08,
		Kbps_80   = 0x09,
		Kbps_96   = 0x0A,
		Kbps_112  = 0x0B,
		Kbps_128  = 0x0C,
		Kbps_144  = 0x0D,
		Kbps_160  = 0x0E,
		Bad       = 0x0F
	};

	public enum SampleRate : byte
	{
		Hz_11025  = 0x00,
		Hz_12000  = 0x01,
		Hz_8000   = 0x02
	}

	public enum ALIGNMENT : byte
	{
		LEFT = 0,
		RIGHT = 1,
		CENTER = 2,
		JUSTIFY = 3
	}


}
