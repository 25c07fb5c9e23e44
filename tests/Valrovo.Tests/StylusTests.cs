using System;
using System.Collections;
using CObreriaStatusBarActiveXControlLib;
using ObreriaStylusStandIn;
using Xunit;

namespace Valrovo.Tests
{
	/// <summary>
	/// The tracker's events through the coclass interface, the project's event provider and sink
	/// helpers; the samples are handed to the stand-in as its input loop does.
	/// </summary>
	public class StylusTests
	{
		[Fact]
		public void RealtimeAndButtonHandlersEachReceiveTheirSample ()
		{
			ObreriaStylusControl control = new ObreriaStylusControl ();
			CObreriaStatusBarActiveXControl stylus = control;
			ArrayList realtime = new ArrayList ();
			ArrayList button = new ArrayList ();
			stylus.WM_COBRERIA_REALTIME_DATA += delegate (float x, float y, float z) { realtime.Add (x + " " + y + " " + z); };
			stylus.WM_COBRERIA_STYLUSBTN_DATA += delegate (float x, float y, float z) { button.Add (x + " " + y + " " + z); };
			stylus.ConnectObreria ();

			// Each line reaches only the handler of its kind. DisconnectObreria comes after the
			// last sample because lines arriving while disconnected are dropped.
			control.ReadSample ("r 1.5 2 3");
			control.ReadSample ("b 4 5 -6.25");
			stylus.DisconnectObreria ();

			Assert.Equal (new object[] {"1.5 2 3"}, realtime.ToArray ());
			Assert.Equal (new object[] {"4 5 -6.25"}, button.ToArray ());
		}

		[Fact]
		public void AfterOneOfTwoHandlersIsRemovedOnlyTheOtherReceives ()
		{
			ObreriaStylusControl control = new ObreriaStylusControl ();
			CObreriaStatusBarActiveXControl stylus = control;
			ArrayList first = new ArrayList ();
			ArrayList second = new ArrayList ();
			_DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler firstHandler =
				delegate (float x, float y, float z) { first.Add (x); };
			stylus.WM_COBRERIA_REALTIME_DATA += firstHandler;
			stylus.WM_COBRERIA_REALTIME_DATA += delegate (float x, float y, float z) { second.Add (x); };
			stylus.ConnectObreria ();

			control.ReadSample ("r 1 0 0");
			// Removing one handler must leave the other's sink advised, so the second sample
			// reaches only the remaining handler.
			stylus.WM_COBRERIA_REALTIME_DATA -= firstHandler;
			control.ReadSample ("r 2 0 0");
			stylus.DisconnectObreria ();

			Assert.Equal (new object[] {1f}, first.ToArray ());
			Assert.Equal (new object[] {1f, 2f}, second.ToArray ());
		}

		[Fact]
		public void RemovingAHandlerBeforeAnyWasAddedIsIgnored ()
		{
			CObreriaStatusBarActiveXControl stylus = new ObreriaStylusControl ();

			// The test passes if neither removal throws, even though no handler was added before.
			stylus.WM_COBRERIA_REALTIME_DATA -= delegate (float x, float y, float z) { };
			stylus.WM_COBRERIA_STYLUSBTN_DATA -= delegate (float x, float y, float z) { };
		}
	}
}
