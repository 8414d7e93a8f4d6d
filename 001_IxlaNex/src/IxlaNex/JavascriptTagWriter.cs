using System.Globalization;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Writes an HTML page with script: tags opened and closed by name, and lines of text or
	/// script, each on its own line. Format arguments are written with the invariant culture.
	/// </summary>
	public class JavascriptTagWriter
	{
		private StreamWriter m_writer;

		public JavascriptTagWriter(string filename)
		{
			m_writer = new StreamWriter(filename, false, System.Text.Encoding.UTF8);
		}

		/// <summary>
		/// Opens a tag; the text may hold attributes after the name ("script type='text/javascript'").
		/// </summary>
		public void BeginTag(string tag)
		{
			m_writer.WriteLine("<" + tag + ">");
		}

		public void EndTag(string name)
		{
			m_writer.WriteLine("</" + name + ">");
		}

		public void WriteLine(string text)
		{
			m_writer.WriteLine(text);
		}

		public void WriteLine(string format, params object[] args)
		{
			m_writer.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public void Close()
		{
			m_writer.Close();
		}
	}
}
