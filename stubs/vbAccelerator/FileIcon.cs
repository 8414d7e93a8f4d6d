// Stand-in for vbAccelerator's shell FileIcon (outside code): the icon that the shell shows for a
// file, taken here through the framework's Icon.ExtractAssociatedIcon.
using System.Drawing;

namespace vbAccelerator.Components.Shell
{
	/// <summary>
	/// The icon the shell shows for one file.
	/// </summary>
	public class FileIcon
	{
		private Icon m_shellIcon;

		public FileIcon(string fileName)
		{
			m_shellIcon = Icon.ExtractAssociatedIcon(fileName);
		}

		public Icon ShellIcon
		{
			get { return m_shellIcon; }
		}
	}
}
