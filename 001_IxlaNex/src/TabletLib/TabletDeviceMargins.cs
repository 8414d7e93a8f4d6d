/*
 * Exposes to COM the X, Y and Z margins of one tablet device. Each value is read on demand through
 * modDeclarations.WTInfo for the index set through DIndex.
 */
namespace TabletLib
{
    [System.Runtime.InteropServices.ProgId("TabletDeviceMargins_NET.TabletDeviceMargins")]
    public class TabletDeviceMargins
    {
        public TabletDeviceMargins()
        {
        }
        int devindex;
        /// <summary>
        /// DIndex is write-only and must be set before X, Y or Z is read; otherwise device index 0
        /// is queried.
        /// </summary>
        internal int DIndex
        {
            set
            {
                devindex = value;
            }
        }
        public int X
        {
            get
            {
                int tmp = 0;
                // tmp starts at 0 and is returned unchanged if WTInfo writes nothing. The status r
                // is only passed to modGlobals.IsSupported.
                int r = modDeclarations.WTInfo(devindex, modDeclarations.DVC_XMARGIN, ref tmp);
                modGlobals.IsSupported(ref r);
                return tmp;
            }
        }

        public int Y
        {
            get
            {
                int tmp = 0;
                int r = modDeclarations.WTInfo(devindex, modDeclarations.DVC_YMARGIN, ref tmp);
                modGlobals.IsSupported(ref r);
                return tmp;
            }
        }

        public int Z
        {
            get
            {
                int tmp = 0;
                int r = modDeclarations.WTInfo(devindex, modDeclarations.DVC_ZMARGIN, ref tmp);
                modGlobals.IsSupported(ref r);
                return tmp;
            }
        }
    }
}
