namespace IxlaNex
{
	/// <summary>
	/// The filters of the open and save dialogs, one per kind of file.
	/// </summary>
	public class FileFilter
	{
		public const string STICKMAN_FILTER = "Animation (*.st5;*.st4)|*.st5;*.st4";
		public const string QUARINO_FILTER = "Quarino (*.quarino)|*.quarino";
		public const string CARTOON_FIGURE_FILTER = "Figures (*.quarino;*.stk)|*.quarino;*.stk|Quarino (*.quarino)|*.quarino|Pivot (*.stk)|*.stk";
		public const string IMAGE_FILTER = "All pictures|*.png;*.bmp;*.gif;*.jpg;*.jpeg;*.tif;*.tiff;*.psd|Photoshop (*.psd)|*.psd";
	}
}
