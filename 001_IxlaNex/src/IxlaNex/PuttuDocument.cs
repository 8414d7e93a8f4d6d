namespace IxlaNex
{
	/// <summary>
	/// The document that an IPuttu screen shows; IPuttu only hands it on.
	/// </summary>
	public class PuttuDocument
	{
	}
}
