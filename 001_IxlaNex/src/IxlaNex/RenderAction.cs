using System;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Holds the video export filter and the helper that writes an HTML page embedding an exported
	/// SWF.
	/// </summary>
	public class RenderAction
	{
		#region Video 
		/// <summary>
		/// Save-dialog filter pairs of label and pattern, separated by '|'. The pattern order sets
		/// the filter index.
		/// </summary>
		public const string VIDEO_FILTER="MPEG-4 (*.mp4)|*.mp4|"+
										"Video for Windows (*.avi)|*.avi|"+
										"QuickTime (*.mov)|*.mov|"+
										"MPEG (*.mpeg)|*.mpeg|"+
										"Flash Video (*.flv)|*.flv|"+
										"ASF (*.asf)|*.asf|"+
										"M4V (*.m4v)|*.m4v|"+
										"VOB (*.vob)|*.vob|"+
										"Flash (*.swf)|*.swf";


		#endregion

		#region Flash 
		/// <summary>
		/// Writes a UTF-8 HTML file next to the SWF that references it by file name only, so both
		/// files must stay in the same folder. Returns the path of the HTML file.
		/// </summary>
		private static string GenerateFlashHtml(string file,int width,int height)
		{
			string name=Path.GetFileName(file);
			StreamWriter writer=new StreamWriter(file+".html",false,System.Text.Encoding.UTF8);
			writer.WriteLine("<html><body bgcolor=\"#555555\">");
			writer.WriteLine("<!-- Include the source code below in your page: -->");
			writer.WriteLine("<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\" width=\""+width+"\" height=\""+height+"\">\r\n<param name=\"movie\" value=\""+name+"\" />\r\n<param name=\"quality\" value=\"high\" />\r\n<embed src=\""+name+"\" quality=\"high\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" type=\"application/x-shockwave-flash\" width=\""+width+"\" height=\""+height+"\"></embed>\r\n</object>");
			writer.WriteLine("<!-- End of source code -->");
			writer.WriteLine("<p>To get source code, right-click and choose \"View Source\".</p>");
			writer.WriteLine("</body></html>");
			writer.Close();
			return file+".html";
		}
		#endregion

		#region Refresh Delegate
		private delegate void RefreshDelegate();
		#endregion
	}
}
