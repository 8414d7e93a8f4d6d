/*
 * Holds settings for an animation: a Start/End range, whether it has an ending, an animation type
 * and nine independent output-format flags. The constructor sets Start to 0, End to 90, HasEnding
 * to true and the type to ADVANCED, and every format flag starts off.
 */
namespace IxlaNex
{
	public class AnimationInfo
	{
		private int m_start;
		private int m_end;
		private bool m_hasEnding;
		private ANIMATION_TYPE m_animationType;
		/// <summary>
		/// Members are numbered from 1, so the zero default of an enum field names no member; the
		/// constructor sets ADVANCED explicitly.
		/// </summary>
		public enum ANIMATION_TYPE
		{
			SMALL_MOVIE = 1,
			CINEMA = 2,
			WEB_CONTENT = 3,
			ADVANCED = 4
		}
		public bool MP4{ get{ return m_mp4; } set{ m_mp4 = value; } }
		public bool MOV{ get{ return m_mov; } set{ m_mov = value; } }
		public bool MPEG{ get{ return m_mpeg; } set{ m_mpeg = value; } }
		public bool FLV{ get{ return m_flv; } set{ m_flv = value; } }
		public bool ASF{ get{ return m_asf; } set{ m_asf = value; } }
		public bool M4V{ get{ return m_m4v; } set{ m_m4v = value; } }
		public bool VCD{ get{ return m_vcd; } set{ m_vcd = value; } }
		public bool VOB{ get{ return m_vob; } set{ m_vob = value; } }
		public bool SWF{ get{ return m_swf; } set{ m_swf = value; } }
		/// <summary>
		/// These are plain flags with no exclusivity, so any combination of formats can be on at
		/// once.
		/// </summary>
		private bool m_mp4 = false;
		private bool m_mov = false;
		private bool m_mpeg = false;
		private bool m_flv = false;
		private bool m_asf = false;
		private bool m_m4v = false;
		private bool m_vcd = false;
		private bool m_vob = false;
		private bool m_swf = false;
		public int Start{ get{ return m_start; } set{ m_start = value; } }
		public int End{ get{ return m_end; } set{ m_end = value; } }
		public bool HasEnding{ get{ return m_hasEnding; } set{ m_hasEnding = value; } }
		public ANIMATION_TYPE AnimationType{ get{ return m_animationType; } set{ m_animationType = value; } }
		public AnimationInfo()
		{
			m_start = 0;
			m_end = 90;
			m_hasEnding = true;
			m_animationType = ANIMATION_TYPE.ADVANCED;
		}
	}
}
