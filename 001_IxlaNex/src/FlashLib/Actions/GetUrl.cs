namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetUrl.
	/// </summary>
	public class GetUrl
	{
		private string m_url;
		private string m_target;

		public GetUrl(string url, string target)
		{
			m_url = url;
			m_target = target;
		}

		/// <summary>
		/// The target becomes "_level" followed by the number, so level 2 gives "_level2".
		/// </summary>
		public GetUrl(string url, int level)
		{
			m_url = url;
			m_target = "_level" + level;
		}

		/// <summary>
		/// The length counts both UTF-8 strings plus one zero terminator each, so "a.swf" and
		/// "_level0" give 6 + 8 = 14.
		/// </summary>
		public void Write(Swf swf)
		{
			swf.Write(0x83, 8);

			// Write out the action record.  It will contain two null-terminated strings.
			byte[] urlBytes = System.Text.Encoding.UTF8.GetBytes(m_url);
			byte[] targetBytes = System.Text.Encoding.UTF8.GetBytes(m_target);

			// 16 for the record header
			swf.WriteUInt16(urlBytes.Length + 1 + targetBytes.Length + 1);
			swf.Write(urlBytes);
			swf.Write(0,	8);
			swf.Write(targetBytes);
			swf.Write(0,	8);
		}
	}
}
