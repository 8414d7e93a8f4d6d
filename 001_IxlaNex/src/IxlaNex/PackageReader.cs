using System.Drawing;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace IxlaNex
{
	/// <summary>
	/// Reads a figure package: a zip archive with the library contents (library.xml, Folder and
	/// Quarino nodes naming the figures), an optional icon (icon.ico) and the figure files, stored
	/// under the names the contents give them.
	/// </summary>
	public class PackageReader
	{
		public const string LIB_FILE = "library.xml";
		public const string ICON_FILE = "icon.ico";

		private ZipFile m_zip;

		public PackageReader(string filename)
		{
			m_zip = new ZipFile(filename);
		}

		public void Close()
		{
			m_zip.Close();
		}

		private byte[] EntryBytes(string name)
		{
			ZipEntry entry = m_zip.GetEntry(name.Replace('\\', '/'));
			if (entry == null)
				return null;
			using (Stream input = m_zip.GetInputStream(entry))
			{
				MemoryStream bytes = new MemoryStream();
				input.CopyTo(bytes);
				return bytes.ToArray();
			}
		}

		/// <summary>
		/// The bytes of a figure file of the package.
		/// </summary>
		public byte[] DocBytes(string name)
		{
			byte[] bytes = EntryBytes(name);
			if (bytes == null)
				throw new FileNotFoundException("The package holds no figure " + name, name);
			return bytes;
		}

		/// <summary>
		/// The library contents as XML text.
		/// </summary>
		public string LibFile
		{
			get
			{
				byte[] bytes = EntryBytes(LIB_FILE);
				if (bytes == null)
					throw new FileNotFoundException("The package has no contents", LIB_FILE);
				return new StreamReader(new MemoryStream(bytes)).ReadToEnd();
			}
		}

		/// <summary>
		/// The package's icon, or null when it has none.
		/// </summary>
		public Icon Icon
		{
			get
			{
				byte[] bytes = EntryBytes(ICON_FILE);
				return bytes == null ? null : new Icon(new MemoryStream(bytes));
			}
		}
	}
}
