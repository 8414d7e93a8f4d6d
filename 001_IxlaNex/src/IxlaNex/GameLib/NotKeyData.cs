/*
 * Pairs a keyboard key with a figure name as plain public fields.
 */
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
	public class NotKeyData
	{
		public Keys Key;
		public string Figure;
	}
}
