/*
 * Holds a volume and a pan for a key. The defaults are full volume (1.0) and centred pan (0), and
 * Copy and CopyFrom carry both values over.
 */
namespace IxlaNex
{
	public class VolumeKey : IVariable
	{
		float m_pan = 0;
		float m_volume = 1.0f;

		public float Pan
		{
			get
			{
				return m_pan;
			}
			set
			{
				m_pan = value;
			}
		}
		public float Volume
		{
			get
			{
				return m_volume;
			}
			set
			{
				m_volume = value;
			}
		}
		public string Name
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public IVariable Copy()
		{
			VolumeKey key = new VolumeKey();
			key.m_volume = m_volume;
			key.m_pan = m_pan;
			return key;
		}
		public void CopyFrom(IVariable variable)
		{
			// Passing any other IVariable type throws InvalidCastException.
			VolumeKey key = (VolumeKey)variable;
			m_volume = key.Volume;
			m_pan = key.Pan;
		}
	}
}
