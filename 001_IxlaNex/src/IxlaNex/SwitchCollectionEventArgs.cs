using System;

namespace IxlaNex
{
	/// <summary>
	/// Raised by SwitchControl when another switch collection is selected; Switches is null when
	/// nothing is selected.
	/// </summary>
	public class SwitchCollectionEventArgs : EventArgs
	{
		private SwitchCollection m_switches;

		public SwitchCollectionEventArgs(SwitchCollection switches)
		{
			m_switches = switches;
		}

		public SwitchCollection Switches
		{
			get { return m_switches; }
		}
	}
}
