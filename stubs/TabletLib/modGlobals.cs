// Stand-in for the Wintab wrapper's shared state: the tablet that receives the messages, the last
// packet read and the packet granularity.
namespace TabletLib
{
	/// <summary>
	/// State shared by the tablet, its window hook and the device queries.
	/// </summary>
	internal class modGlobals
	{
		public static Tablet pTablet;
		public static modDeclarations.PACKET pkt;
		public static int granularity = 1;

		/// <summary>
		/// A Wintab result of 0 means the query found no device; that is an error only when the
		/// tablet asks for one.
		/// </summary>
		public static void IsSupported(ref int result)
		{
			if (result == 0 && pTablet != null && pTablet.UnavailableIsError)
				throw new System.NotSupportedException("No tablet is attached.");
		}
	}
}
