/*
 * Exposes to COM a single public DataItemsUsed field of type TabletDeviceMask.
 */
namespace TabletLib
{
    [System.Runtime.InteropServices.ProgId("TabletStatus_NET.TabletStatus")]
    public class TabletStatus
    {
        public TabletDeviceMask DataItemsUsed;
    }
}
