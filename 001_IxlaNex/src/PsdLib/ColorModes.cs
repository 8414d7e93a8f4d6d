namespace PsdLib
{
	// From _psdData::
	// Table 1-6:ColorModesenumerates
	// Table 11-9:BitmappedLineArtPrintEffectsenumerates(Only if printer effects is bitmapped array)
	public enum ColorModes
	{
		/// <summary>
		/// These numbers are the mode codes stored in the image header. Values 5 and 6 are absent,
		/// so the list cannot be treated as dense.
		/// </summary>
		Bitmap = 0,
		Grayscale = 1,
		Indexed = 2,
		RGB = 3,
		CMYK = 4,
		Multichannel = 7,
		Duotone = 8,
		Lab = 9
	}
}
