/*
 * Shares one picture database among reference-counted clients. The first Open creates it from
 * pictures.dat beside the executable, the last Close closes it, and GetPicture needs at least one
 * open client.
 */
using System.Windows.Forms;
using OdbLib;
using System.Drawing;

namespace IxlaNex
{
	public class Pictures
	{
		static int m_clients = 0;
		static PictureDatabase m_db;
		public static void Open()
		{
			if(m_clients == 0 )
				m_db = new PictureDatabase(Application.StartupPath + "\\pictures.dat", true);
			m_clients ++;
		}

		public static Bitmap GetPicture(string filename)
		{
			return m_db.GetPicture(filename);
		}

		public static void Close()
		{
			m_clients --;
			if(m_clients == 0)
				m_db.Close();
		}
	}
}
