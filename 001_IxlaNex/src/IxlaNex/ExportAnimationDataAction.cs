using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ExportAnimationDataAction.
	/// </summary>
	public class ExportAnimationDataAction
	{
		/// <summary>
		/// Has no members beyond the empty constructor.
		/// </summary>
		public ExportAnimationDataAction()
		{
		}
	}
}
