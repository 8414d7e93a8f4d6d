// Stand-in for the bitmap type of the "Syn.Bridge" library that the Photoshop reader's test
// (PsdLib.TestPsd) names; that library can't be had here. It wraps a System.Drawing bitmap.
namespace Syn.Bridge
{
	/// <summary>
	/// A bitmap of the bridge library, made from a System.Drawing bitmap.
	/// </summary>
	public class Bitmap
	{
		private System.Drawing.Bitmap m_bitmap;

		public Bitmap(System.Drawing.Bitmap bitmap)
		{
			m_bitmap = bitmap;
		}

		public static implicit operator Bitmap(System.Drawing.Bitmap bitmap)
		{
			return bitmap == null ? null : new Bitmap(bitmap);
		}
	}
}
