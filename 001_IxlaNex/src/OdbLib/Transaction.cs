using System.Collections;

namespace OdbLib
{
	/// <summary>
	/// Changes to a database that take effect together: writes and deletes are kept until Commit
	/// writes them to the database, and Rollback forgets them. Reads see the transaction's own
	/// changes first.
	/// </summary>
	public class Transaction
	{
		private ODB m_odb;
		// oid -> new content, or null for a delete; in the order of the calls.
		private Hashtable m_changes = new Hashtable();
		private ArrayList m_order = new ArrayList();

		public Transaction(ODB odb)
		{
			m_odb = odb;
		}

		public byte[] Read(int oid)
		{
			if (m_changes.ContainsKey(oid))
			{
				byte[] data = (byte[])m_changes[oid];
				if (data == null)
					throw new System.IO.IOException("Record " + oid + " was deleted");
				return data;
			}
			return m_odb.Read(oid);
		}

		public void Write(int oid, byte[] data)
		{
			Change(oid, data);
		}

		public void Delete(int oid)
		{
			Change(oid, null);
		}

		public int GetNewOID()
		{
			return m_odb.GetNewOID();
		}

		public void Commit()
		{
			foreach (int oid in m_order)
			{
				byte[] data = (byte[])m_changes[oid];
				if (data != null)
					m_odb.Write(oid, data);
				else if (m_odb.Exists(oid))
					m_odb.Delete(oid);
			}
			Rollback();
		}

		public void Rollback()
		{
			m_changes.Clear();
			m_order.Clear();
		}

		private void Change(int oid, byte[] data)
		{
			if (!m_changes.ContainsKey(oid))
				m_order.Add(oid);
			m_changes[oid] = data;
		}
	}
}
