using System;
using System.Collections;
using System.IO;

namespace OdbLib
{
	/// <summary>
	/// A file of records, each a block of bytes under an object id (oid). The file is a log: a
	/// header, then one entry per write (oid, length, bytes; a length of -1 deletes the oid). Opening
	/// replays the log, so the last entry of an oid is its content. A read-only database never
	/// writes to its file.
	/// </summary>
	public class ODB
	{
		private const string HEADER = "ODB1";
		private bool m_readOnly;
		private FileStream m_file;
		private Hashtable m_records = new Hashtable();
		private int m_maxOid = 0;

		public ODB(bool readOnly)
		{
			m_readOnly = readOnly;
		}

		public bool ReadOnly
		{
			get { return m_readOnly; }
		}

		/// <summary>
		/// Opens the file, creating it when it does not exist and the database is writable.
		/// </summary>
		public void Open(string filename)
		{
			if (m_readOnly)
				m_file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
			else
				m_file = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);

			BinaryReader r = new BinaryReader(m_file);
			if (m_file.Length == 0)
			{
				if (!m_readOnly)
				{
					BinaryWriter w = new BinaryWriter(m_file);
					w.Write(HEADER.ToCharArray());
					w.Flush();
				}
				return;
			}
			if (new string(r.ReadChars(HEADER.Length)) != HEADER)
				throw new IOException("Not a database file: " + filename);
			while (m_file.Position < m_file.Length)
			{
				int oid = r.ReadInt32();
				int length = r.ReadInt32();
				m_maxOid = Math.Max(m_maxOid, oid);
				if (length < 0)
					m_records.Remove(oid);
				else
					m_records[oid] = r.ReadBytes(length);
			}
		}

		public void Close()
		{
			if (m_file != null)
				m_file.Close();
			m_file = null;
		}

		/// <summary>
		/// True when no oid has content.
		/// </summary>
		public bool IsEmpty
		{
			get { return m_records.Count == 0; }
		}

		/// <summary>
		/// The content of an oid; an oid without content throws.
		/// </summary>
		public byte[] Read(int oid)
		{
			byte[] data = (byte[])m_records[oid];
			if (data == null)
				throw new IOException("No record " + oid);
			return data;
		}

		public bool Exists(int oid)
		{
			return m_records.ContainsKey(oid);
		}

		public void Write(int oid, byte[] data)
		{
			Append(oid, data);
			m_records[oid] = data;
			m_maxOid = Math.Max(m_maxOid, oid);
		}

		public void Delete(int oid)
		{
			Append(oid, null);
			m_records.Remove(oid);
		}

		/// <summary>
		/// Keeps an oid from being handed out by GetNewOID, though it has no content yet.
		/// </summary>
		public void Reserve(int oid)
		{
			m_maxOid = Math.Max(m_maxOid, oid);
		}

		/// <summary>
		/// An oid that was never used in this file.
		/// </summary>
		public int GetNewOID()
		{
			m_maxOid++;
			return m_maxOid;
		}

		private void Append(int oid, byte[] data)
		{
			if (m_readOnly)
				throw new IOException("The database is read-only");
			m_file.Seek(0, SeekOrigin.End);
			BinaryWriter w = new BinaryWriter(m_file);
			w.Write(oid);
			w.Write(data == null ? -1 : data.Length);
			if (data != null)
				w.Write(data);
			w.Flush();
		}
	}
}
