namespace SoundLib
{
	/// <summary>
	/// Guitar accords as the fret held on each string, from the low E string to the high E
	/// string; -1 is a string that is not played and 0 an open string.
	/// </summary>
	public class GuitarAccords
	{
		public static readonly int[] ACCORD_C = { -1, 3, 2, 0, 1, 0 };
		public static readonly int[] ACCORD_C7 = { -1, 3, 2, 3, 1, 0 };
		public static readonly int[] ACCORD_Cm = { -1, 3, 5, 5, 4, 3 };
		public static readonly int[] ACCORD_CSharp = { -1, 4, 6, 6, 6, 4 };
		public static readonly int[] ACCORD_CSharp7 = { -1, 4, 6, 4, 6, 4 };
		public static readonly int[] ACCORD_CSharpm = { -1, 4, 6, 6, 5, 4 };
		public static readonly int[] ACCORD_D = { -1, -1, 0, 2, 3, 2 };
		public static readonly int[] ACCORD_D7 = { -1, -1, 0, 2, 1, 2 };
		public static readonly int[] ACCORD_Dm = { -1, -1, 0, 2, 3, 1 };
		public static readonly int[] ACCORD_EFlat = { -1, 6, 8, 8, 8, 6 };
		public static readonly int[] ACCORD_EFlat7 = { -1, 6, 8, 6, 8, 6 };
		public static readonly int[] ACCORD_EFlatm = { -1, 6, 8, 8, 7, 6 };
		public static readonly int[] ACCORD_E = { 0, 2, 2, 1, 0, 0 };
		public static readonly int[] ACCORD_E7 = { 0, 2, 0, 1, 0, 0 };
		public static readonly int[] ACCORD_Em = { 0, 2, 2, 0, 0, 0 };
		public static readonly int[] ACCORD_F = { 1, 3, 3, 2, 1, 1 };
		public static readonly int[] ACCORD_F7 = { 1, 3, 1, 2, 1, 1 };
		public static readonly int[] ACCORD_Fm = { 1, 3, 3, 1, 1, 1 };
		public static readonly int[] ACCORD_FSharp = { 2, 4, 4, 3, 2, 2 };
		public static readonly int[] ACCORD_FSharp7 = { 2, 4, 2, 3, 2, 2 };
		public static readonly int[] ACCORD_FSharpm = { 2, 4, 4, 2, 2, 2 };
		public static readonly int[] ACCORD_G = { 3, 2, 0, 0, 0, 3 };
		public static readonly int[] ACCORD_G7 = { 3, 2, 0, 0, 0, 1 };
		public static readonly int[] ACCORD_Gm = { 3, 5, 5, 3, 3, 3 };
		public static readonly int[] ACCORD_GSharp = { 4, 6, 6, 5, 4, 4 };
		public static readonly int[] ACCORD_GSharp7 = { 4, 6, 4, 5, 4, 4 };
		public static readonly int[] ACCORD_GSharpm = { 4, 6, 6, 4, 4, 4 };
		public static readonly int[] ACCORD_A = { -1, 0, 2, 2, 2, 0 };
		public static readonly int[] ACCORD_A7 = { -1, 0, 2, 0, 2, 0 };
		public static readonly int[] ACCORD_Am = { -1, 0, 2, 2, 1, 0 };
		public static readonly int[] ACCORD_BFlat = { -1, 1, 3, 3, 3, 1 };
		public static readonly int[] ACCORD_BFlat7 = { -1, 1, 3, 1, 3, 1 };
		public static readonly int[] ACCORD_BFlatm = { -1, 1, 3, 3, 2, 1 };
		public static readonly int[] ACCORD_B = { -1, 2, 4, 4, 4, 2 };
		public static readonly int[] ACCORD_B7 = { -1, 2, 1, 2, 0, 2 };
		public static readonly int[] ACCORD_Bm = { -1, 2, 4, 4, 3, 2 };
	}
}
