using System.Collections;
using System.Drawing;
using System.IO;

namespace OdbLib
{
	/// <summary>
	/// Pictures kept by name in a database file (pictures.dat beside the program). Oid 1 holds the
	/// index: the number of pictures, then for each its name and the oid of its image file bytes.
	/// </summary>
	public class PictureDatabase
	{
		private ODB m_odb;
		private Hashtable m_index = new Hashtable();

		public PictureDatabase(string filename, bool readOnly)
		{
			m_odb = new ODB(readOnly);
			m_odb.Open(filename);
			if (m_odb.IsEmpty)
				return;
			BinaryReader r = new BinaryReader(new MemoryStream(m_odb.Read(1)));
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				m_index[name.ToLower()] = r.ReadInt32();
			}
		}

		/// <summary>
		/// The picture stored under the name (case is ignored), or null when there is none.
		/// </summary>
		public Bitmap GetPicture(string name)
		{
			object oid = m_index[name.ToLower()];
			if (oid == null)
				return null;
			return new Bitmap(new MemoryStream(m_odb.Read((int)oid)));
		}

		public void Close()
		{
			m_odb.Close();
		}
	}
}
