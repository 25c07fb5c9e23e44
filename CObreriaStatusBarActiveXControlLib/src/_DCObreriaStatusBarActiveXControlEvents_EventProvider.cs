/*
 * Connects .NET event subscriptions to a COM connection point on the container passed to the
 * constructor. The first subscription looks up the connection point and creates the helper list.
 * Each add then advises a new sink helper and records its cookie and delegate. Removal unadvises
 * the first helper whose delegate matches. When the last helper of either event goes, the
 * connection point is released and both fields return to null, so the next add starts over. Every
 * add and remove locks on this instance.
 */
namespace CObreriaStatusBarActiveXControlLib
{
	using System;
	using System.Runtime.InteropServices;

	internal sealed partial class _DCObreriaStatusBarActiveXControlEvents_EventProvider
		: _DCObreriaStatusBarActiveXControlEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor; Init queries it for the connection point.
		/// </summary>
		UCOMIConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Holds one sink helper per subscribed delegate, for both events together; null until the
		/// first add and again after the last removal.
		/// </summary>
		System.Collections.ArrayList m_aEventSinkHelpers;
		UCOMIConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			// Identifier of the outgoing interface whose connection point Init looks up.
			Guid g = new Guid(new byte[] { 204, 98, 16, 26, 210, 145, 183, 69, 161, 69, 222, 202, 126, 222, 14, 22 });
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out m_ConnectionPoint);
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		public void add_WM_COBRERIA_REALTIME_DATA(_DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler managedSink)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_DCObreriaStatusBarActiveXControlEvents_SinkHelper helper = new _DCObreriaStatusBarActiveXControlEvents_SinkHelper();
				int cookie;
				// Advise returns the cookie that Unadvise needs later, so the cookie is kept on
				// the helper.
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_WM_COBRERIA_REALTIME_DATADelegate = managedSink;

				m_aEventSinkHelpers.Add(helper);
			}
		}

		public void remove_WM_COBRERIA_REALTIME_DATA(_DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler managedSink)
		{
			lock (this)
			{
				// No helper list means no handler is subscribed, so there is nothing to remove.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				// count is read before the loop and covers helpers of both events. With two
				// helpers subscribed, removing one sees count 2 and keeps the connection point;
				// removing the other sees count 1 and releases it.
				for (int index = 0; index < count; index++)
				{
					_DCObreriaStatusBarActiveXControlEvents_SinkHelper helper = (_DCObreriaStatusBarActiveXControlEvents_SinkHelper) m_aEventSinkHelpers[index];
					if (helper.m_WM_COBRERIA_REALTIME_DATADelegate != null && helper.m_WM_COBRERIA_REALTIME_DATADelegate.Equals(managedSink))
					{
						// Breaking right after the removal stops the loop from reading past the
						// shortened list; a delegate that matches no helper leaves everything
						// unchanged.
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		public void add_WM_COBRERIA_STYLUSBTN_DATA(_DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler managedSink)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_DCObreriaStatusBarActiveXControlEvents_SinkHelper helper = new _DCObreriaStatusBarActiveXControlEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_WM_COBRERIA_STYLUSBTN_DATADelegate = managedSink;

				m_aEventSinkHelpers.Add(helper);
			}
		}

		public void remove_WM_COBRERIA_STYLUSBTN_DATA(_DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler managedSink)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; index++)
				{
					_DCObreriaStatusBarActiveXControlEvents_SinkHelper helper = (_DCObreriaStatusBarActiveXControlEvents_SinkHelper) m_aEventSinkHelpers[index];
					if (helper.m_WM_COBRERIA_STYLUSBTN_DATADelegate != null && helper.m_WM_COBRERIA_STYLUSBTN_DATADelegate.Equals(managedSink))
					{
						m_aEventSinkHelpers.RemoveAt(index);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (count == 1)
						{
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// A container that does not implement the connection point container interface makes this
		/// cast throw InvalidCastException.
		/// </summary>
		public _DCObreriaStatusBarActiveXControlEvents_EventProvider(Object container)
		{
			m_ConnectionPointContainer = (UCOMIConnectionPointContainer) container;
		}

		public void Dispose()
		{
			// Runs the finalization teardown now, then suppresses the finalizer so it does not run
			// a second time.
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
