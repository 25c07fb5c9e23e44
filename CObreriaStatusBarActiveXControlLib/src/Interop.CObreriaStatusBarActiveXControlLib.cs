/*
 * Declares managed interop for an ActiveX status bar control. Calls go out through a dispatch
 * interface by DispId, and the control's two events come back through a source interface. The
 * class and interfaces have no managed bodies, so the runtime routes each extern member to the COM
 * object. A handler added to a .NET event is passed to the event provider. The provider advises a
 * sink helper on the control's connection point, and the helper forwards each callback's three
 * floats to its delegate until Finalize unadvises the helper's cookie.
 */
namespace CObreriaStatusBarActiveXControlLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the events interface, so the control's IDispatch
    /// callbacks reach these two methods by DispId.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public sealed class _DCObreriaStatusBarActiveXControlEvents_SinkHelper : _DCObreriaStatusBarActiveXControlEvents {
        /// <summary>
        /// Set from outside the class; while it stays null, realtime callbacks reaching this helper
        /// are dropped.
        /// </summary>
        public _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler m_WM_COBRERIA_REALTIME_DATADelegate;
        public _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler m_WM_COBRERIA_STYLUSBTN_DATADelegate;
        /// <summary>
        /// Finalize passes this cookie to the connection point's Unadvise, so it must be the value
        /// Advise returned for this helper.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Passes the three floats on unchanged and in order; the null check stops a helper with no
        /// realtime handler from throwing.
        /// </summary>
        public void WM_COBRERIA_REALTIME_DATA(float a, float b, float c) {
            if ((this.m_WM_COBRERIA_REALTIME_DATADelegate != null)) {
                this.m_WM_COBRERIA_REALTIME_DATADelegate(a, b, c);
            }
        }
        /// <summary>
        /// Same forwarding for the stylus-button callback, with its own null check.
        /// </summary>
        public void WM_COBRERIA_STYLUSBTN_DATA(float a, float b, float c) {
            if ((this.m_WM_COBRERIA_STYLUSBTN_DATADelegate != null)) {
                this.m_WM_COBRERIA_STYLUSBTN_DATADelegate(a, b, c);
            }
        }
        /// <summary>
        /// Being internal, only this assembly creates helpers; both delegates start null and the
        /// cookie starts at zero.
        /// </summary>
        internal _DCObreriaStatusBarActiveXControlEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_WM_COBRERIA_REALTIME_DATADelegate = null;
            this.m_WM_COBRERIA_STYLUSBTN_DATADelegate = null;
        }
    }
    
    /// <summary>
    /// FControl marks the class as an ActiveX control and FCanCreate lets it be instantiated; the
    /// source string names one events interface and ends with the double null that closes the list.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComSourceInterfacesAttribute("CObreriaStatusBarActiveXControlLib._DCObreriaStatusBarActiveXControlEvents\0" +
        "\0")]
    [GuidAttribute("C1671AC2-2A6A-4F75-B2F9-DFBFEAA8AD7F")]
    [ComImport()]
    public class CObreriaStatusBarActiveXControlClass : _DCObreriaStatusBarActiveXControl, CObreriaStatusBarActiveXControl, _DCObreriaStatusBarActiveXControlEvents_Event {
        /// <summary>
        /// -552 is the standard AboutBox dispatch id; PreserveSig keeps a failing HRESULT from
        /// being thrown.
        /// </summary>
        [DispId(-552)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AboutBox();

        /// <summary>
        /// Without PreserveSig, a failing HRESULT becomes a COMException; each ref carries the
        /// caller's value in and comes back with what the control wrote.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetStylusPosition([In, Out] ref float _x, [In, Out] ref float _y, [In, Out] ref float _z);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DisconnectObreria();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ConnectObreria();

        /// <summary>
        /// The runtime handles adding and removing handlers through the event provider named on the
        /// events interface.
        /// </summary>
        public virtual extern event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler WM_COBRERIA_STYLUSBTN_DATA;

        public virtual extern event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler WM_COBRERIA_REALTIME_DATA;
    }
    
    /// <summary>
    /// The coclass interface: the control's methods and its events, created as
    /// CObreriaStatusBarActiveXControlClass.
    /// </summary>
    [CoClass(typeof(CObreriaStatusBarActiveXControlClass))]
    [GuidAttribute("E72E5855-CE84-4E97-B369-0463C0326FA4")]
    [ComImport()]
    public interface CObreriaStatusBarActiveXControl : _DCObreriaStatusBarActiveXControl, _DCObreriaStatusBarActiveXControlEvents_Event {
    }
    
    /// <summary>
    /// The control's events as .NET events; the runtime hands adding and removing a handler to
    /// the event provider, which advises a sink helper on the control's connection point.
    /// </summary>
    [ComEventInterface(typeof(_DCObreriaStatusBarActiveXControlEvents), typeof(_DCObreriaStatusBarActiveXControlEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _DCObreriaStatusBarActiveXControlEvents_Event {
        event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler WM_COBRERIA_STYLUSBTN_DATA;

        event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler WM_COBRERIA_REALTIME_DATA;
    }
    
    internal sealed partial class _DCObreriaStatusBarActiveXControlEvents_EventProvider {
        /// <summary>
        /// Explicit implementation of the event interface that sends each add or remove to the
        /// provider's own method for this event.
        /// </summary>
        event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler _DCObreriaStatusBarActiveXControlEvents_Event.WM_COBRERIA_STYLUSBTN_DATA {
            add { add_WM_COBRERIA_STYLUSBTN_DATA(value); }
            remove { remove_WM_COBRERIA_STYLUSBTN_DATA(value); }
        }

        event _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler _DCObreriaStatusBarActiveXControlEvents_Event.WM_COBRERIA_REALTIME_DATA {
            add { add_WM_COBRERIA_REALTIME_DATA(value); }
            remove { remove_WM_COBRERIA_REALTIME_DATA(value); }
        }

        /// <summary>
        /// Unadvises every sink helper and releases the connection point; Dispose calls this.
        /// </summary>
        public void Finalize() {
            // Locking the provider instance keeps two callers from unadvising and releasing the
            // same connection point at once.
            lock (this) {
                // A null connection point makes a repeated call do nothing.
                if (m_ConnectionPoint != null) {
                    foreach (_DCObreriaStatusBarActiveXControlEvents_SinkHelper helper in m_aEventSinkHelpers) {
                        // Every helper is unadvised while the connection point is still held,
                        // because Unadvise needs the live point.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    // Clearing both fields marks the provider as released for the null check
                    // above.
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }
    }
    
    /// <summary>
    /// Calls go through IDispatch using the DispIds below rather than through a vtable.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [GuidAttribute("E72E5855-CE84-4E97-B369-0463C0326FA4")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DCObreriaStatusBarActiveXControl {
        [DispId(-552)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AboutBox();

        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetStylusPosition([In, Out] ref float _x, [In, Out] ref float _y, [In, Out] ref float _z);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DisconnectObreria();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ConnectObreria();
    }
    
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [GuidAttribute("1A1062CC-91D2-45B7-A145-DECA7EDE0E16")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DCObreriaStatusBarActiveXControlEvents {
        /// <summary>
        /// The control raises events by DispId, so the stylus-button event is 1 and realtime is 2,
        /// whatever order the sink helper declares them in.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WM_COBRERIA_STYLUSBTN_DATA(float x, float y, float z);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WM_COBRERIA_REALTIME_DATA(float x, float y, float z);
    }
    
    /// <summary>
    /// Hidden from COM; its three floats match the event method the sink helper forwards from.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler(float x, float y, float z);
    
    [ComVisible(false)]
    public delegate void _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler(float x, float y, float z);
}
