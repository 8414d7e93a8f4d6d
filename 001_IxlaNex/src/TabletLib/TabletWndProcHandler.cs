/*
 * Hooks an existing window's messages by assigning its handle to a NativeWindow, and passes tablet
 * messages to the shared modGlobals.pTablet through ProcessPacket. Only messages outside the
 * listed WT_ cases reach the default window procedure.
 */
using System;
using System.Windows.Forms;

namespace TabletLib{
    internal class TabletWndProcHandler : NativeWindow
    {
        internal TabletWndProcHandler(IntPtr hWnd)
        {
            AssignHandle(hWnd);
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case modDeclarations.WT_PACKET:
                    // Every WT_PACKET reads one packet into modGlobals.pkt, including packets that
                    // are not forwarded. A packet is processed only when WParam divides evenly by
                    // modGlobals.granularity, so a granularity of 2 forwards even values and 0
                    // would throw DivideByZeroException.
                    modDeclarations.WTPacketsGet(m.LParam, 1, ref modGlobals.pkt);
                    bool do_event = ((m.WParam.ToInt32() % modGlobals.granularity) == 0);
                    if (do_event)
                    {
                        modGlobals.pTablet.ProcessPacket(ref m);
                    }
                    break;
                case modDeclarations.WT_PROXIMITY:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_INFOCHANGE:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_CSRCHANGE:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_CTXOPEN:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_CTXCLOSE:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_CTXUPDATE:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                case modDeclarations.WT_CTXOVERLAP:
                    modGlobals.pTablet.ProcessPacket(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
