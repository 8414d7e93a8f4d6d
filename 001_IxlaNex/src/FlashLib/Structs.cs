/*
 * Plain value types hold the fields of SWF movie tags and their nested records: styles, buttons,
 * sounds, bitmaps, text, placement, events and filters. Every struct with a Tag field declares it
 * first, and many keep a has-flag beside the optional fields. Being structs, they copy field by
 * field on assignment, but their array fields still refer to the same arrays after a copy.
 * TextRecord and AnyFilter must be interfaces, so a struct stored through them is boxed.
 */
namespace FlashLib
{
	/// <summary>
	/// The WORD notes give the stored width, not the C# type: FrameRate is a float and FrameCount
	/// is an int.
	/// </summary>
	public struct HeaderMovie
	{
		public Rect FrameSize;        // RECT
		public float FrameRate;       // WORD
		public int FrameCount;       // WORD
	}

	/// <summary>
	/// A byte holds up to 255, so the 0-15 range is kept only by whatever code fills these fields.
	/// </summary>
	public struct StylesCount
	{
		public byte FillBitsCount; // 4 bits, 0-15
		public byte LineBitsCount; // 4 bits, 0-15
	}

	/// <summary>
	/// Size is its only member. FillStyleSolid, FillStyleGradient and FillStyleBitmap below do not
	/// list it as a base.
	/// </summary>
	public interface FillStyle
	{
		int Size {get;}
	}

	/// <summary>
	/// Each fill style starts with a Type byte and keeps a morph variant beside each plain field,
	/// such as RgbaMorph beside Rgba.
	/// </summary>
	public struct FillStyleSolid
	{
		public byte Type;
		public Rgba Rgba;
		public Rgba RgbaMorph;
	}

	public struct FillStyleGradient
	{
		public byte Type;
		public SwfMatrix GradientMatrix;
		public SwfMatrix GradientMatrixMorph;
		public Gradient Gradient;
	}

	public struct FillStyleBitmap
	{
		public byte Type;
		public int BitmapRef;
		public SwfMatrix BitmapMatrix;
		public SwfMatrix BitmapMatrixMorph;
	}

	/// <summary>
	/// Both an Rgba and an Rgb colour are present. HasAlpha and HasMorph are stored flags, not
	/// values worked out from which fields are set.
	/// </summary>
	public struct LineStyle
	{
		public int Width;
		public int WidthMorph;
		public Rgba Rgba;
		public Rgba RgbaMorph;
		public Rgb Rgb;
		public bool HasAlpha;
		public bool HasMorph;
	}

	/// <summary>
	/// ConditionKey is one byte beside nine separate pointer and menu flags. ConditionLength is an
	/// int stored apart from the ActionRecord array.
	/// </summary>
	public struct Condition
	{
		public int ConditionLength;
		public byte ConditionKey;
		public bool ConditionMenuLeave;
		public bool ConditionMenuEnter;
		public bool ConditionPointerReleaseOutside;
		public bool ConditionPointerDragEnter;
		public bool ConditionPointerDragLeave;
		public bool ConditionPointerReleaseInside;
		public bool ConditionPointerPush;
		public bool ConditionPointerLeave;
		public bool ConditionPointerEnter;
		public Action[] ActionRecord;
	}

	/// <summary>
	/// FontInfoNameLength is a byte, so it can describe at most 255 name bytes. FontInfoName keeps
	/// those bytes raw rather than as a string.
	/// </summary>
	public struct DefineFontInfo
	{
		public Tag Tag;
		public int FontInfoId;
		public byte FontInfoNameLength;
		public byte[] FontInfoName;
		public bool FontInfoSmallText;
		public bool FontInfoUnicode;
		public bool FontInfoShiftJis;
		public bool FontInfoAnsi;
		public bool FontInfoItalic;
		public bool FontInfoBold;
		public bool FontInfoWide;
		public byte FontInfoLanguage;
		public int[] FontInfoMap;
	}

	public struct DefineButton
	{
		public Tag Tag;
		public int Id;
		public SwfButton Buttons;
		public Action Actions;
	}

	/// <summary>
	/// Data is typed object[], so it can hold any tag struct, each one boxed. End is a second Tag
	/// kept after that content.
	/// </summary>
	public struct DefineSprite
	{
		public Tag Tag;
		public int Id;
		public int FrameCount;
		public object[] Data;
		public Tag End;
	}

	public struct SoundStreamBlock
	{
		public Tag Tag;
		public byte[] SoundData;
	}

	/// <summary>
	/// SampleSize is an int and LatencySeek is a short for the UI16 and SI16 fields, so the range
	/// 0-65535 fits and the signed range maps exactly.
	/// </summary>
	public struct SoundStreamHead
	{
		public Tag Tag;

		public byte PlaybackRate;       // (UB[2]) 
		public bool PlaybackSize;       // (Bit)
		public bool PlaybackStereo;     // (Bit)
		public byte Compression;        // (UB[4])  Audio coding format (MP3 or ADCPM)
		public byte SoundRate;          // (UB[2])
		public bool SoundSize;          // (Bit)
		public bool SoundStereo;        // (Bit)
		public int SampleSize; // (UI16) average number of samples in this sound block
		public short LatencySeek;   // (SI16) specific data for MP3, seek sample count
	}

	/// <summary>
	/// EnvelopeCount is a byte, so it tops out at 255, and it is stored apart from the length of
	/// the Evenlope array.
	/// </summary>
	public struct SoundInfo
	{
		public int SoundId;
		public bool StopPlayback;
		public bool NoMultiple;
		public bool HasEnvelope;
		public bool HasLoops;
		public bool HasOutPoint;
		public bool HasInPoint;
		public long InPoint;
		public long OutPoint;
		public int LoopCount;
		public byte EnvelopeCount;
		public Envelope[] Evenlope;
	}

	/// <summary>
	/// SoundRate uses SOUND_RATE, so it holds an index from 0 to 3 and not hertz. SoundFormat stays
	/// a raw byte and is not a SOUND_FORMAT.
	/// </summary>
	public struct DefineSound
	{
		public Tag Tag;
		public int SoundId;
		public byte SoundFormat;
		public SOUND_RATE SoundRate;
		public bool SoundIs16Bits;
		public bool SoundIsStereo;
		public long SoundSamplesCount;
		public int[] SoundData;
	}

	/// <summary>
	/// Unlike DefineButton, which holds a single Action, this holds a Condition along with the Menu
	/// flag and an int ButtonsSize.
	/// </summary>
	public struct DefineButton2
	{
		public Tag Tag;
		public int Id;
		public bool Menu;
		public int ButtonsSize;
		public SwfButton Buttons;
		public Condition Conditions;
	}

	public struct DefineButtonSound
	{
		public Tag Tag;
		public int ButtonId;
		public SoundInfo[] ButtonSoundCondition;
	}

	/// <summary>
	/// Both palette forms (ColorMapRgb and ColorMapRgba) and both pixel forms (BitmapXrgb and
	/// BitmapArgb) exist side by side. ColorMapCount is an int kept apart from them.
	/// </summary>
	public struct DefineBitsLossLess
	{
		public Tag Tag;
		public int Id;
		public byte Format;		// 3 (color pale) or 5 (rgb). On 32 bits, Rgb structure differ
		public int Width;
		public int Height;
		public int ColorMapCount;
		public Rgb[] ColorMapRgb;
		public Rgba[] ColorMapRgba;
		public byte[] Indices;
		public Xrgb[] BitmapXrgb;
		public Argb[] BitmapArgb;
	}

	/// <summary>
	/// ImageData and Alpha are separate byte arrays. OffsetToAlpha is a long position kept beside
	/// them.
	/// </summary>
	public struct DefineBitsJpg
	{
		public Tag Tag;
		public int Id;
		public long OffsetToAlpha;
		public byte Encoding;
		public byte[] ImageData;
		public byte[] Alpha;
	}

	public struct DefineButtonCxForm
	{
		public Tag Tag;
		public int ButtonId;
		public ColorTransform ColorTransform;
	}

	public struct DefineVideoStream
	{
		public Tag Tag;
		public int Id;
		public int FrameCount;
		public int Width;
		public int Height;
		public byte Deblocking;
		public byte Smoothing;
		public CODEC Codec;
	}

	public struct VideoFrame
	{
		public Tag Tag;
		public int Id;
		public int Frame;
		public byte[] VideoData;
	}

	public struct SetTabIndex
	{
		public Tag Tag;
		public int Depth;
		public int Index;
	}

	/// <summary>
	/// The EditHas... flags sit beside their optional fields further down, for example EditHasColor
	/// with EditColor and EditHasMaxLength with EditMaxLength.
	/// </summary>
	public struct DefineEditText
	{
		public Tag Tag;
		public int Id;
		public Rect Rect;
		public bool EditHasText;
		public bool EditWordWrap;
		public bool EditMultiline;
		public bool EditPassword;
		public bool EditReadOnly;
		public bool EditHasColor;
		public bool EditHasMaxLength;
		public bool EditHasFont;
		public bool EditAutoSize;
		public bool EditHasLayout;
		public bool EditNoSelect;
		public bool EditBorder;
		public bool EditHtml;
		public bool EditUseOutlines;
		public int EditFontRef;
		public int EditFontHeight;
		public Rgba EditColor;
		public int EditMaxLength;
		public ALIGNMENT EditAlign;		// 0: Left, 1: Right, 2: Center, 3: Justify
		public int EditLeftMargin;
		public int EditRightMargin;
		public short EditIndent;
		public short EditLeading;
		public string EditVariableName;
		public string EditInitialText;
	}

	/// <summary>
	/// Count is stored apart from the length of the Symbol array. Each External pairs an int Id
	/// with a SymbolName.
	/// </summary>
	public struct Export
	{
		public Tag Tag;
		public int Count;
		public External[] Symbol;
	}

	/// <summary>
	/// This has the same shape as Export, plus a Url string.
	/// </summary>
	public struct Import
	{
		public Tag Tag;
		public string Url;
		public int Count;
		public External[] Symbol;
	}

	public struct FrameLabel
	{
		public Tag Tag;
		public string Label;
		public int Flags; // Anchor flag: If 1 we can start AT this point
	}

	public struct ScriptLimits
	{
		public Tag Tag;
		public int MaxRecursionDepth;
		public int TimeoutSeconds;
	}

	/// <summary>
	/// TextRecord is an interface type, so this field holds one boxed record, such as a
	/// TextRecordString or a TextRecordEnd.
	/// </summary>
	public struct DefineText
	{
		public Tag Tag;
		public int Id;
		public Rect Rect;
		public SwfMatrix Matrix;
		public byte GlyphBits;		// (UI8)
		public byte AdvanceBits;	// (UI8)
		public TextRecord TextRecord;
	}

	/// <summary>
	/// The bool flags break out the bits drawn in the diagram, and AllFlags keeps the whole flag
	/// value as a long.
	/// </summary>
	public struct PlaceObject2
	{
		public Tag Tag;
		//   +---+---+---+---+---+---+---+---+---+---+---+---+---+---+---+---+
		//   | B | F | C | A |   D   |   E   |   G   |   H | I | J | K | L | M |
		//   +---+---+---+---+---+---+---+---+---+---+---+---+---+---+---+---+
		// A Flag: ClipActions
		// B Flag: ClipDepth
		// C Flag: Name 
		// D Flag: Ratio
		// E Flag: ColorTransform
		// F Flag: Matrix
		// G Flag: CharID
		// H Flag: Move
		// I Flag: BitmapCaching
		// J Flag: PlaceBlendMode
		// K Flag: Filter
		public bool PlaceBitmapCaching;
		public bool PlaceBlendMode;
		public bool PlaceFilter;
		public bool PlaceHasActions;
		public bool PlaceHasClippingDepth;
		public bool PlaceHasName;
		public bool PlaceHasMorphPosition;
		public bool PlaceHasColorTransform;
		public bool PlaceHasMatrix;
		public bool PlaceHasId;
		public bool PlaceHasMove;
		public int Depth;				// (UI16)
		public int Id;					// (UI16)
		public SwfMatrix Matrix;
		public ColorTransform ColorTransform;
		public int MorphPosition; // (UI16)
		public string Name;
		public int ClippingDepth; // (UI16)
		public int FilterCount;
		/// <summary>
		/// AnyFilter is an interface, so this field holds a single boxed filter struct. FilterCount
		/// is stored separately.
		/// </summary>
		public AnyFilter Filter;
		public BLEND_MODE BlendMode;
		public byte BitmapCaching;
		public long AllFlags;
		public Event[] Event;
		// Not part of swf, used by my code
		public long End;
	}

	/// <summary>
	/// There is one bool per event kind, nineteen in all. As in Action and SwfButton, a short Align
	/// comes first.
	/// </summary>
	public struct Event
	{
		public short Align;
		public bool EventConstruct;
		public bool EventKeyPress;
		public bool EventDragOut;
		public bool EventDragOver;
		public bool EventRollOut;
		public bool EventRollOver;
		public bool EventReleaseOutside;
		public bool EventRelease;
		public bool EventPress;
		public bool EventInitialize;
		public bool EventData;
		public bool EventKeyUp;
		public bool EventKeyDown;
		public bool EventMouseUp;
		public bool EventMouseDown;
		public bool EventMouseMove;
		public bool EventUnload;
		public bool EventEnterFrame;
		public bool EventOnload;
		public long EventLength;
		public Action[] ActionRecord;
	}

	public struct GeneratorCommand
	{
		public Tag Tag;
		public long Version;
		public string Info;
	}

	public struct Protect
	{
		public Tag Tag;
		public string Md5Password;
	}

	/// <summary>
	/// The four ButtonState values are separate bools, so one record can be marked for several
	/// states at once.
	/// </summary>
	public struct SwfButton
	{
		public short Align;
		public bool ButtonStateHitTest;
		public bool ButtonStateDown;
		public bool ButtonStateOver;
		public bool ButtonStateUp;
		public int ButtonReference;
		public int ButtonLayer;
		public SwfMatrix Matrix;
	}

	/// <summary>
	/// Count is a byte, at most 255, and it is stored apart from the GradientRecord array.
	/// </summary>
	public struct Gradient
	{
		public byte Count;
		public GradientRecord[] GradientRecord;
	}

	/// <summary>
	/// The Rgb and Rgba fields exist side by side, and PositionMorph and RgbaMorph give the morph
	/// versions.
	/// </summary>
	public struct GradientRecord   // 5 or 6 Bytes
	{
		public byte Position;
		public Rgba Rgba;				// 32 bits
		public byte PositionMorph;
		public Rgba RgbaMorph;		// 32 bits
		public Rgb Rgb;					// 24 bits
	}


	public struct Envelope
	{
		public long Position;
		public int VolumeLeft;
		public int VolumeRight;
	}

	/// <summary>
	/// A struct can implement only interfaces, so TextRecord is an interface. TextRecordEnd,
	/// TextRecordString, TextRecordSetup and TextRecordGlyphs implement it.
	/// </summary>
	public struct TextRecordEnd : TextRecord
	{
		public byte Flags;
		public byte End;
	}

	/// <summary>
	/// This repeats every field of TextRecordSetup and adds GlyphCount and the Entry array.
	/// </summary>
	public struct TextRecordString : TextRecord
	{
		public byte Flags;
		public bool TypeSetup;
		public bool HasFont;
		public bool HasColor;
		public bool HasMoveY;
		public bool HasMoveX;
		public int FontRef;
		public Rgb ColorRgb;
		public Rgba ColorRgba;
		public short MoveX;
		public short MoveY;
		public int FontHeight;
		public int GlyphCount; // Only flash version <= 5
		public TextEntry[] Entry;
	}
	public struct TextRecordSetup : TextRecord
	{
		public byte Flags;
		public bool TypeSetup;
		public bool HasFont;
		public bool HasColor;
		public bool HasMoveY;
		public bool HasMoveX;
		public int FontRef;
		public Rgb ColorRgb;
		public Rgba ColorRgba;
		public short MoveX;
		public short MoveY;
		public int FontHeight;
	}

	/// <summary>
	/// GlyphCount is a byte here but an int in TextRecordString, so this form counts at most 255
	/// entries.
	/// </summary>
	public struct TextRecordGlyphs : TextRecord
	{
		public byte Flags;
		public bool TypeGlyph;
		public byte GlyphCount;
		public TextEntry[] Entry;
	}
	public struct TextEntry
	{
		public int GlyphIndex;
		public int AdvanceBits;
	}
	public struct Rgba   // 32 bits
	{
		public byte Red;
		public byte Green;
		public byte Blue;
		public byte Alpha;
	}

	public struct Rgb   // 24 bits
	{
		public byte Red;
		public byte Green;
		public byte Blue;
	}

	/// <summary>
	/// The colour structs differ in field order. Alpha comes last in Rgba but first in Argb, and
	/// Xrgb puts a Pad byte where Argb has Alpha.
	/// </summary>
	public struct Argb
	{
		public byte Alpha;
		public byte Red;
		public byte Green;
		public byte Blue;
	}

	public struct Xrgb
	{
		public byte Pad;
		public byte Red;
		public byte Green;
		public byte Blue;
	}

	public struct AdpcmHeader
	{
		public byte Encoding;
	}

	/// <summary>
	/// The first sample and index come before the Data bytes. AdpcmStereo repeats that pair for the
	/// left and right channels.
	/// </summary>
	public struct AdpcmMono
	{
		public int FirstSample;
		public byte FirstIndex;
		public byte[] Data;
	}

	public struct AdpcmStereo
	{
		public int FirstSampleLeft;
		public byte FirstIndexLeft;
		public int FirstSampleRight;
		public byte FirstIndexRight;
		public byte[] Data;
	}

	public struct StartSound
	{
		public Tag Tag;
		public SoundInfo SoundInfo;		// (SOUNDINFO)
	}

	/// <summary>
	/// ShapeRecords is a single ShapeRecord, while ShapeRecordsMorph is an array.
	/// </summary>
	public struct MorphShapeWithStyle
	{
		public ShapeRecord ShapeRecords;
		public short Align;
		public StylesCount StylesCount;
		public ShapeRecord[] ShapeRecordsMorph;
	}

	/// <summary>
	/// It uses Rgb, so no alpha is stored.
	/// </summary>
	public struct SetBackgroundColor
	{
		public Tag Tag;
		public Rgb rgb;
	}

	public struct Kerning
	{
		public int KerningCode1;
		public int KerningCode2;
		public short KerningAdjustment;
	}

	public struct FilterType
	{
		public byte Type;
	}

	/// <summary>
	/// Each filter struct keeps its FilterType and holds the rest as a raw byte array named
	/// Unknown.
	/// </summary>
	public struct FilterAdjustColor : AnyFilter
	{
		public FilterType Type;
		public byte[] Unknown;
	}

	public struct FilterBevel : AnyFilter
	{
		public FilterType Type;
		public byte[] Unknown;
	}

	public struct FilterBlur : AnyFilter
	{
		public FilterType Type;
		public byte[] Unknown;
	}

	public struct FilterDropShadow : AnyFilter
	{
		public FilterType Type;
		public byte[] Unknown;
	}

	public struct FilterGlow : AnyFilter
	{
		public FilterType Type;
		public byte[] Unknown;
	}

	/// <summary>
	/// Repeat is a jagged array with one byte array per entry. Count is a byte stored beside it.
	/// </summary>
	public struct GradientBevel : AnyFilter
	{
		public FilterType Type;
		public byte Count;
		public byte[][] Repeat;
		public byte[] Unknown;
	}

	public struct GradientGlow : AnyFilter
	{
		public FilterType Type;
		public byte Count;
		public byte[][] Repeat;
		public byte[] Unknown;
	}

	/// <summary>
	/// This pairs a register number byte with a parameter name.
	/// </summary>
	public struct Params 
	{
		public byte ParamRegister;
		public string ParamName;
	}

	/// <summary>
	/// A node writes itself to a Swf. IAssemblyStructure also has Write but does not derive from
	/// this interface.
	/// </summary>
	public interface IAssemblyNode
	{
		void Write(Swf swf);
	}

	/// <summary>
	/// AddStatement takes another IAssemblyStructure, so structures can be nested inside one
	/// another.
	/// </summary>
	public interface IAssemblyStructure
	{
		void Write(Swf swf);
		void AddStatement(IAssemblyStructure statement);
	}
}
