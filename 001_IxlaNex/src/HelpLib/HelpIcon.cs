using System;
using System.Drawing;

namespace HelpLib
{
	/// <summary>
	/// The HelpIcon class describes for the HelpIconManager
	/// which icon and text that should be displayed.
	/// </summary>
	public class HelpIcon
	{
		/// <summary>
		/// Describes which icon to draw.
		/// Enum is seperated with | (ex: LEFT_DOWN | RIGHT_DOWN)
		/// </summary>
		public enum HELP_ICON
		{
			/// <summary>
			/// Values are powers of two so they can be combined with |. NONE (0) means the entry is
			/// drawn as text only, without a bitmap.
			/// </summary>
			NONE = 0,
			LEFT_DOWN = 1,
			RIGHT_DOWN = 2,
			MIDDLE_DOWN = 4
		}

		/// <summary>
		/// Holds whatever value is assigned, including combined flags. No check is made against the
		/// declared values.
		/// </summary>
		HelpIcon.HELP_ICON m_helpIcon;
		string m_text;

		/// <summary>
		/// Creates a new HelpIcon.
		/// </summary>
		/// <param name="helpIcon">The icon that will be drawn at runtime.</param>
		/// <param name="text">The information text to be drawn at runtime.</param>
		public HelpIcon(HelpIcon.HELP_ICON helpIcon, string text)
		{
			m_helpIcon = helpIcon;
			m_text = text;
		}

		/// <summary>
		/// The icon that will be drawn at runtime.
		/// </summary>
		public HelpIcon.HELP_ICON Icon
		{
			get
			{
				return m_helpIcon;
			}

			set
			{
				m_helpIcon = value;
			}
		}

		/// <summary>
		/// The information text to be drawn at runtime.
		/// </summary>
		public string Text
		{
			get
			{
				return m_text;
			}

			set
			{
				m_text = value;
			}
		}
	}
}
