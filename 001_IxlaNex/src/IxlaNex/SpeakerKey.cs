/*
 * A stateless key: Name is always null, and copying has nothing to carry over.
 */
namespace IxlaNex
{
	public class SpeakerKey : IVariable
	{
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
			return new SpeakerKey();
		}
		public void CopyFrom(IVariable variable)
		{
		}
	}
}
