/*
 * Opens a tablet input context on the application's form and keeps the latest pen pressure, scaled
 * so that a raw 1023 reads as 1. The constructor wires the Tablet events, binds a context to the
 * form's window handle, then connects and enables it. PacketArrival updates the value that
 * Pressure returns. CleanUp undoes the setup in reverse order and can safely run more than once.
 */
using System;
using System.Windows.Forms;

namespace TabletLib
{
    public class TabletManager
    {
        private Tablet Digitizer;
        private float m_pressure;
        public TabletManager(IxlaNex.IStickman app)
        {
            // If app is not a Form, form is null and reading form.Handle throws inside the try.
            // The catch then runs CleanUp before rethrowing.
            Form form = app as Form;
            try
            {
                Digitizer = new Tablet();
                Digitizer.UnavailableIsError = false;
                Digitizer.ContextClosed +=new TabletLib.Tablet.ContextClosedEventHandler(ContextClosed);
                Digitizer.ContextOpened +=new Tablet.ContextOpenedEventHandler(ContextOpened);
                Digitizer.ContextRepositioned +=new Tablet.ContextRepositionedEventHandler(ContextRepositioned);
                Digitizer.ContextUpdated +=new Tablet.ContextUpdatedEventHandler(ContextUpdated);
                Digitizer.CursorChange +=new Tablet.CursorChangeEventHandler(CursorChange);
                Digitizer.InfoChange +=new Tablet.InfoChangeEventHandler(InfoChange);
                Digitizer.ProximityChange +=new Tablet.ProximityChangeEventHandler(ProximityChange);
                Digitizer.PacketArrival += new Tablet.PacketArrivalEventHandler(PacketArrival);

                bool sys = false;
                string ctxname = "FirstContext";
                Digitizer.hWnd = form.Handle;
                Digitizer.AddContext(ctxname,ref sys);
                Digitizer.SelectContext(ref ctxname);
                Digitizer.Connected = true;
                Digitizer.Context.QueueSize = 32;
                Digitizer.PktGranularity = 2;
                Digitizer.Context.TrackingMode = true;
                Digitizer.Context.Enabled = true;
            }
            catch (Exception e)
            {
                CleanUp();
                throw e;
            }
        }
        /// <summary>
        /// Disables an enabled context, disconnects, then removes the context under the same name
        /// the constructor added. Any exception is swallowed. Digitizer is set to null, so a second
        /// call does nothing.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (Digitizer != null)
                {
                    string ctxname = "FirstContext";
                    if (Digitizer.Connected)
                    {
                        if (Digitizer.Context.Enabled)
                        {
                            Digitizer.Context.Enabled = false;
                        }
                        Digitizer.Connected = false;
                    }
                    Digitizer.RemoveContext(ref ctxname);
                    Digitizer = null;
                }
            }
            catch{}
        }
        /// <summary>
        /// The setter lets callers overwrite the value, but the next PacketArrival replaces it.
        /// </summary>
        public float Pressure { 
            get{
                return m_pressure;
            }
            set{
                m_pressure = value;
            }
        }
        // TABLET CONTROL FUNCS
        #region CALLBACK_HANDLERS

        public void PacketArrival(ref IntPtr ContextHandle, ref int Cursor_Renamed, ref int X, ref int Y, ref int Z, ref int Buttons, ref int Pressure, ref int TangentPressure, ref int Azimuth, ref int Altitude, ref int Twist, ref int Pitch, ref int Roll, ref int Yaw, ref int PacketSerial, ref int PacketTim)
        {
            // Raw pressure is divided by 1023, so 1023 gives 1.0 and 512 gives about 0.5. Nothing
            // clamps the result, so readings above 1023 give values above 1.
            m_pressure = (float)Math.Abs(Pressure) / 1023;
        }
        /// <summary>
        /// These handlers are subscribed in the constructor but have empty bodies.
        /// </summary>
        public void ContextClosed(ref int Status, ref IntPtr ContextHandle, ref string ContextName) {}
        public void ContextOpened(ref int Status, ref IntPtr ContextHandle, ref string ContextName) {}
        public void ContextRepositioned(ref int OnTop, ref IntPtr ContextHandle, ref string ContextName) {}
        public void ContextUpdated(ref int Status, ref IntPtr ContextHandle, ref string ContextName) {}
        public void CursorChange(ref IntPtr ContextHandle, ref string ContextName) {}
        public void InfoChange(ref IntPtr ManagerHandle, ref string InfoCategory, ref string InfoIndex) {}
        public void ProximityChange(ref bool IsInContext, ref bool IsPhysical, ref IntPtr ContextHandle, ref string ContextName) { }

        #endregion
    }
}
