/*
 * Writes a one-byte action code and a 16-bit length of 1, then packs the send method and both load
 * switches into that single byte.
 */
using System;

namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetUrl2.
	/// </summary>
	public class GetUrl2
	{
		/// <summary>
		/// Values 0 to 2 fit in the 2-bit field written first in the flag byte.
		/// </summary>
		public enum SEND_VARS_METHOD {
			NONE =		0,
			GET =		1,
			POST =		2
		}

		SEND_VARS_METHOD m_sendVarsMethod;
		bool    m_loadTarget;
		bool    m_loadVariables;


		public GetUrl2(SEND_VARS_METHOD sendVarsMethod, bool loadTarget, bool loadVariables)
		{
			m_sendVarsMethod = sendVarsMethod;
			m_loadTarget = loadTarget;
			m_loadVariables = loadVariables;
		}

		public void Write(Swf swf)
		{
			swf.Write(0x9A, 8);
			swf.WriteUInt16(1);

			// flags
			swf.Write((int) m_sendVarsMethod,		2);
			// The 2 + 4 + 1 + 1 bits fill exactly the one byte that the length announces.
			swf.Write(0,							4); // reserved
			swf.Write(Convert.ToInt32(m_loadTarget), 1);
			swf.Write(Convert.ToInt32(m_loadVariables), 1);
		}
	}
}
