namespace PsdLib
{
	using System.IO;

	/// <summary>
	/// The file header of a Photoshop document: the channel count, the size in pixels, the bits
	/// per channel and the colour mode.
	/// </summary>
	public class Header
	{
		private int m_channels;
		private int m_rows;
		private int m_columns;
		private int m_depth;
		private ColorModes m_mode;

		internal Header(Stream stream)
		{
			if (Document.ReadInt32(stream) != 0x38425053) {
				throw new InvalidDataException("This is not a Photoshop file.");
			}
			// Version 1, then six reserved bytes.
			Document.ReadInt16(stream);
			Document.ReadBytes(stream, 6);
			m_channels = Document.ReadInt16(stream);
			m_rows = Document.ReadInt32(stream);
			m_columns = Document.ReadInt32(stream);
			m_depth = Document.ReadInt16(stream);
			m_mode = (ColorModes)Document.ReadInt16(stream);
		}

		public int Channels
		{
			get { return m_channels; }
		}

		public int Rows
		{
			get { return m_rows; }
		}

		public int Columns
		{
			get { return m_columns; }
		}

		public int Depth
		{
			get { return m_depth; }
		}

		public ColorModes Mode
		{
			get { return m_mode; }
		}
	}
}
