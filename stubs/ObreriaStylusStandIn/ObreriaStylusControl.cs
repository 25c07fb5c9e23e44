// Stand-in for the Obreria tracker's ActiveX status-bar control: the tracker is a device, and
// Mono has no COM. Once connected it reads stylus samples as lines on standard input, "r x y z"
// for a realtime sample and "b x y z" for a stylus-button press, and raises them through the
// project's own event provider and sink helpers, as the runtime does for the real control.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CObreriaStatusBarActiveXControlLib;

namespace ObreriaStylusStandIn
{
	public class ObreriaStylusControl : CObreriaStatusBarActiveXControl, UCOMIConnectionPointContainer, UCOMIConnectionPoint
	{
		private _DCObreriaStatusBarActiveXControlEvents_Event eventProvider;
		private Hashtable sinks = new Hashtable ();
		private int lastCookie = 0;
		private bool connected = false;
		private Thread inputThread;
		private SynchronizationContext connectedContext;
		private float lastX, lastY, lastZ;

		/// <summary>
		/// The one event provider of this control: the type that ComEventInterface names on the
		/// events interface, made with the control as its connection point container.
		/// </summary>
		private _DCObreriaStatusBarActiveXControlEvents_Event EventProvider
		{
			get
			{
				if (eventProvider == null)
				{
					ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) Attribute.GetCustomAttribute (
						typeof (_DCObreriaStatusBarActiveXControlEvents_Event), typeof (ComEventInterfaceAttribute));
					eventProvider = (_DCObreriaStatusBarActiveXControlEvents_Event) Activator.CreateInstance (attribute.EventProvider,
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] {this}, null);
				}
				return eventProvider;
			}
		}

		public event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler WM_COBRERIA_STYLUSBTN_DATA
		{
			add {EventProvider.WM_COBRERIA_STYLUSBTN_DATA += value;}
			remove {EventProvider.WM_COBRERIA_STYLUSBTN_DATA -= value;}
		}

		public event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler WM_COBRERIA_REALTIME_DATA
		{
			add {EventProvider.WM_COBRERIA_REALTIME_DATA += value;}
			remove {EventProvider.WM_COBRERIA_REALTIME_DATA -= value;}
		}

		/// <summary>
		/// Samples from now on reach the sinks on the calling thread; the first call starts
		/// reading standard input.
		/// </summary>
		public void ConnectObreria ()
		{
			connectedContext = SynchronizationContext.Current;
			if (connectedContext == null)
				connectedContext = new SynchronizationContext ();
			connected = true;
			if (inputThread == null)
			{
				inputThread = new Thread (new ThreadStart (ReadInput));
				inputThread.IsBackground = true;
				inputThread.Start ();
			}
		}

		public void DisconnectObreria ()
		{
			connected = false;
		}

		public void GetStylusPosition (ref float _x, ref float _y, ref float _z)
		{
			_x = lastX;
			_y = lastY;
			_z = lastZ;
		}

		/// <summary>
		/// The stand-in has no about box.
		/// </summary>
		public void AboutBox ()
		{
		}

		private void ReadInput ()
		{
			string line;
			while ((line = Console.In.ReadLine ()) != null)
			{
				ReadSample (line);
			}
		}

		/// <summary>
		/// Raises one sample line to every advised sink, on the thread that connected. It is
		/// dropped while disconnected and skipped when it can't be read.
		/// </summary>
		public void ReadSample (string line)
		{
			string[] fields = line.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries);
			float[] position = new float [3];
			if (!connected || fields.Length != 4 || (fields [0] != "r" && fields [0] != "b"))
				return;
			for (int i = 0; i < 3; i++)
			{
				if (!float.TryParse (fields [i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out position [i]))
					return;
			}
			connectedContext.Send (new SendOrPostCallback (RaiseSample), new object[] {fields [0], position});
		}

		private void RaiseSample (object state)
		{
			string kind = (string) ((object[]) state) [0];
			float[] position = (float[]) ((object[]) state) [1];
			lastX = position [0];
			lastY = position [1];
			lastZ = position [2];
			foreach (_DCObreriaStatusBarActiveXControlEvents sink in new ArrayList (sinks.Values))
			{
				if (kind == "r")
					sink.WM_COBRERIA_REALTIME_DATA (lastX, lastY, lastZ);
				else
					sink.WM_COBRERIA_STYLUSBTN_DATA (lastX, lastY, lastZ);
			}
		}

		#region Connection point
		public void FindConnectionPoint (ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			if (riid != typeof (_DCObreriaStatusBarActiveXControlEvents).GUID)
				throw new COMException ("No connection point for this interface.", unchecked ((int) 0x80040200));
			ppCP = this;
		}

		public void EnumConnectionPoints (out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotImplementedException ();
		}

		public void GetConnectionInterface (out Guid pIID)
		{
			pIID = typeof (_DCObreriaStatusBarActiveXControlEvents).GUID;
		}

		public void GetConnectionPointContainer (out UCOMIConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise (object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++lastCookie;
			sinks [pdwCookie] = (_DCObreriaStatusBarActiveXControlEvents) pUnkSink;
		}

		public void Unadvise (int dwCookie)
		{
			sinks.Remove (dwCookie);
		}

		public void EnumConnections (out UCOMIEnumConnections ppEnum)
		{
			throw new NotImplementedException ();
		}
		#endregion
	}
}
