// Stand-in for the Wintab wrapper's device data mask (which packet fields a device reports).
namespace TabletLib
{
	/// <summary>
	/// The packet fields a tablet device reports; with no tablet it reports none.
	/// </summary>
	public class TabletDeviceMask
	{
	}
}
