/*
 * Writes a one-byte action code, a 16-bit count of constants, then each constant as UTF-8 bytes.
 */
namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for ConstantPool.
	/// </summary>
	public class ConstantPool
	{
		private string[] m_constants;

		public ConstantPool(string[] constants)
		{
			m_constants = constants;
		}

		public void Write(Swf swf) {
			swf.Write(0x88, 8);

			swf.WriteUInt16(m_constants.Length);
			foreach (string constant in m_constants) {
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(constant);
				swf.Write(bytes);
				// Each string ends with a zero byte; an empty array writes only the code and a
				// count of 0.
				swf.Write(0, 8);
			}
		}
	}
}
