// Stand-in for the Wintab tablet wrapper (the digitizer object of a Wintab driver). These machines
// have no tablet: contexts can be added, selected and removed, but connecting finds no device, so
// no packets ever arrive and the pen pressure stays as it was.
using System;
using System.Collections;
using System.Windows.Forms;

namespace TabletLib
{
	/// <summary>
	/// A named tablet context and the settings the tablet code gives it.
	/// </summary>
	public class TabletContext
	{
		private string m_name;
		private bool m_system;
		private int m_queueSize = 8;
		private bool m_trackingMode;
		private bool m_enabled;
		internal IntPtr m_handle = IntPtr.Zero;

		internal TabletContext(string name, bool system)
		{
			m_name = name;
			m_system = system;
		}
		internal string Name
		{
			get { return m_name; }
		}
		public int QueueSize
		{
			get { return m_queueSize; }
			set { m_queueSize = value; }
		}
		public bool TrackingMode
		{
			get { return m_trackingMode; }
			set { m_trackingMode = value; }
		}
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}
	}

	/// <summary>
	/// Keeps the contexts, connects to the Wintab device and turns its window messages into events.
	/// </summary>
	public class Tablet
	{
		public delegate void PacketArrivalEventHandler(ref IntPtr ContextHandle, ref int Cursor_Renamed, ref int X, ref int Y, ref int Z, ref int Buttons, ref int Pressure, ref int TangentPressure, ref int Azimuth, ref int Altitude, ref int Twist, ref int Pitch, ref int Roll, ref int Yaw, ref int PacketSerial, ref int PacketTim);
		public delegate void ContextClosedEventHandler(ref int Status, ref IntPtr ContextHandle, ref string ContextName);
		public delegate void ContextOpenedEventHandler(ref int Status, ref IntPtr ContextHandle, ref string ContextName);
		public delegate void ContextRepositionedEventHandler(ref int OnTop, ref IntPtr ContextHandle, ref string ContextName);
		public delegate void ContextUpdatedEventHandler(ref int Status, ref IntPtr ContextHandle, ref string ContextName);
		public delegate void CursorChangeEventHandler(ref IntPtr ContextHandle, ref string ContextName);
		public delegate void InfoChangeEventHandler(ref IntPtr ManagerHandle, ref string InfoCategory, ref string InfoIndex);
		public delegate void ProximityChangeEventHandler(ref bool IsInContext, ref bool IsPhysical, ref IntPtr ContextHandle, ref string ContextName);

		public event PacketArrivalEventHandler PacketArrival;
		public event ContextClosedEventHandler ContextClosed;
		public event ContextOpenedEventHandler ContextOpened;
		public event ContextRepositionedEventHandler ContextRepositioned;
		public event ContextUpdatedEventHandler ContextUpdated;
		public event CursorChangeEventHandler CursorChange;
		public event InfoChangeEventHandler InfoChange;
		public event ProximityChangeEventHandler ProximityChange;

		/// <summary>
		/// When true, a missing device throws; when false, connecting quietly stays disconnected.
		/// </summary>
		public bool UnavailableIsError = true;
		public IntPtr hWnd = IntPtr.Zero;

		private Hashtable m_contexts = new Hashtable();
		private TabletContext m_context;
		private bool m_connected;
		private TabletWndProcHandler m_handler;

		public Tablet()
		{
			modGlobals.pTablet = this;
		}

		public int PktGranularity
		{
			get { return modGlobals.granularity; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException("PktGranularity");
				modGlobals.granularity = value;
			}
		}

		public TabletContext Context
		{
			get { return m_context; }
		}

		public void AddContext(string name, ref bool system)
		{
			if (m_contexts.ContainsKey(name))
				throw new ArgumentException("A tablet context named " + name + " exists already.");
			m_contexts[name] = new TabletContext(name, system);
		}

		public void SelectContext(ref string name)
		{
			TabletContext context = (TabletContext) m_contexts[name];
			if (context == null)
				throw new ArgumentException("No tablet context named " + name + ".");
			m_context = context;
		}

		public void RemoveContext(ref string name)
		{
			if (m_context != null && m_context.Name == name)
				m_context = null;
			m_contexts.Remove(name);
		}

		/// <summary>
		/// Connecting asks Wintab for its interface; with no device the answer is empty and the
		/// tablet stays disconnected (or throws, when UnavailableIsError is set).
		/// </summary>
		public bool Connected
		{
			get { return m_connected; }
			set
			{
				if (value == m_connected)
					return;
				if (!value)
				{
					if (m_handler != null)
						m_handler.ReleaseHandle();
					m_handler = null;
					m_connected = false;
					return;
				}
				int version = 0;
				int r = modDeclarations.WTInfo(0, 0, ref version);
				modGlobals.IsSupported(ref r);
				if (r == 0)
					return;
				m_handler = new TabletWndProcHandler(hWnd);
				m_connected = true;
			}
		}

		/// <summary>
		/// Raises the event that belongs to a Wintab message; WT_PACKET uses the packet the window
		/// hook read into modGlobals.pkt.
		/// </summary>
		internal void ProcessPacket(ref Message m)
		{
			IntPtr handle = m.WParam;
			string name = m_context != null ? m_context.Name : "";
			int low = m.LParam.ToInt32() & 0xFFFF;
			int high = (m.LParam.ToInt32() >> 16) & 0xFFFF;
			int status = m.LParam.ToInt32();
			switch (m.Msg)
			{
				case modDeclarations.WT_PACKET:
					if (PacketArrival != null)
					{
						modDeclarations.PACKET p = modGlobals.pkt;
						IntPtr ctx = m.LParam;
						PacketArrival(ref ctx, ref p.pkCursor, ref p.pkX, ref p.pkY, ref p.pkZ, ref p.pkButtons, ref p.pkNormalPressure, ref p.pkTangentPressure, ref p.pkAzimuth, ref p.pkAltitude, ref p.pkTwist, ref p.pkPitch, ref p.pkRoll, ref p.pkYaw, ref p.pkSerialNumber, ref p.pkTime);
					}
					break;
				case modDeclarations.WT_PROXIMITY:
					if (ProximityChange != null)
					{
						bool inContext = low != 0;
						bool physical = high != 0;
						ProximityChange(ref inContext, ref physical, ref handle, ref name);
					}
					break;
				case modDeclarations.WT_INFOCHANGE:
					if (InfoChange != null)
					{
						string category = low.ToString();
						string index = high.ToString();
						InfoChange(ref handle, ref category, ref index);
					}
					break;
				case modDeclarations.WT_CSRCHANGE:
					if (CursorChange != null)
					{
						IntPtr ctx = m.LParam;
						CursorChange(ref ctx, ref name);
					}
					break;
				case modDeclarations.WT_CTXOPEN:
					if (ContextOpened != null)
						ContextOpened(ref status, ref handle, ref name);
					break;
				case modDeclarations.WT_CTXCLOSE:
					if (ContextClosed != null)
						ContextClosed(ref status, ref handle, ref name);
					break;
				case modDeclarations.WT_CTXUPDATE:
					if (ContextUpdated != null)
						ContextUpdated(ref status, ref handle, ref name);
					break;
				case modDeclarations.WT_CTXOVERLAP:
					if (ContextRepositioned != null)
						ContextRepositioned(ref status, ref handle, ref name);
					break;
			}
		}
	}
}
