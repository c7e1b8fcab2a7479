/*
 * Receives the events of the _IImpLogicEvents interface and relays each one to a handler stored in
 * a public delegate field. Each event method checks its own field and, when a handler is set,
 * calls it with the same arguments in the same order. When the field is null, the event is
 * dropped. Apart from clearing the fields in the constructor, nothing in this class assigns them,
 * so code that wants events must set the delegates on an instance. Handlers run synchronously on
 * whatever thread calls the interface method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using MSSCommon;

namespace Interop.TMImpLogic
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients see
    /// this object only through the interfaces it implements; FHidden marks the type as hidden in
    /// the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IImpLogicEvents_SinkHelper : _IImpLogicEvents
    {
        /// <summary>
        /// There is one field per event method below. A field may hold a multicast delegate, in
        /// which case every combined handler runs in order on each event.
        /// </summary>
        public _IImpLogicEvents_OnSwitchTMEventHandler m_OnSwitchTMDelegate;
        public _IImpLogicEvents_OnEarSelectEventHandler m_OnEarSelectDelegate;
        public _IImpLogicEvents_OnRequestNewActionEventHandler m_OnRequestNewActionDelegate;
        public _IImpLogicEvents_OnErrorEventHandler m_OnErrorDelegate;
        public _IImpLogicEvents_OnMeasurementOngoingEventHandler m_OnMeasurementOngoingDelegate;
        public _IImpLogicEvents_OnDeviceConnectedEventHandler m_OnDeviceConnectedDelegate;
        public _IImpLogicEvents_OnShowDlgEventHandler m_OnShowDlgDelegate;
        public _IImpLogicEvents_OnDlgResponseEventHandler m_OnDlgResponseDelegate;
        public _IImpLogicEvents_OnBatteryStatusChangedEventHandler m_OnBatteryStatusChangedDelegate;
        public _IImpLogicEvents_OnSetActionReadOnlyEventHandler m_OnSetActionReadOnlyDelegate;
        public _IImpLogicEvents_OnShowInfoEventHandler m_OnShowInfoDelegate;
        public _IImpLogicEvents_OnRequestActionSyncEventHandler m_OnRequestActionSyncDelegate;
        public _IImpLogicEvents_OnPrintReportRequestedEventHandler m_OnPrintReportRequestedDelegate;
        public _IImpLogicEvents_OnDeviceFoundEventHandler m_OnDeviceFoundDelegate;
        public _IImpLogicEvents_OnDeviceConnected2EventHandler m_OnDeviceConnected2Delegate;
        public _IImpLogicEvents_OnRequestActionSync2EventHandler m_OnRequestActionSync2Delegate;
        public _IImpLogicEvents_OnDataChangedEventHandler m_OnDataChangedDelegate;
        public _IImpLogicEvents_OnMeasSettingsChangedEventHandler m_OnMeasSettingsChangedDelegate;
        /// <summary>
        /// The constructor sets this to 0, and no method here reads or changes it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Being internal, this constructor lets only code in this assembly create a sink. Every
        /// delegate starts cleared, so each event is a no-op until its field is assigned.
        /// </summary>
        internal _IImpLogicEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSwitchTMDelegate = null;
            this.m_OnEarSelectDelegate = null;
            this.m_OnRequestNewActionDelegate = null;
            this.m_OnErrorDelegate = null;
            this.m_OnMeasurementOngoingDelegate = null;
            this.m_OnDeviceConnectedDelegate = null;
            this.m_OnShowDlgDelegate = null;
            this.m_OnDlgResponseDelegate = null;
            this.m_OnBatteryStatusChangedDelegate = null;
            this.m_OnSetActionReadOnlyDelegate = null;
            this.m_OnShowInfoDelegate = null;
            this.m_OnRequestActionSyncDelegate = null;
            this.m_OnPrintReportRequestedDelegate = null;
            this.m_OnDeviceFoundDelegate = null;
            this.m_OnDeviceConnected2Delegate = null;
            this.m_OnRequestActionSync2Delegate = null;
            this.m_OnDataChangedDelegate = null;
            this.m_OnMeasSettingsChangedDelegate = null;
        }

        public void OnSwitchTM(t_TMOrderID a)
        {
            if (this.m_OnSwitchTMDelegate != null)
            {
                this.m_OnSwitchTMDelegate(a);
            }
        }

        public void OnEarSelect(TEarSelection a)
        {
            if (this.m_OnEarSelectDelegate != null)
            {
                this.m_OnEarSelectDelegate(a);
            }
        }

        /// <summary>
        /// The flag a is passed by reference, so a value a handler writes to it is what the caller
        /// sees afterwards; with no handler, a comes back unchanged. With several combined
        /// handlers, each sees the value left by the one before, and the last write wins.
        /// </summary>
        public void OnRequestNewAction(ref bool a, uint b, bool c)
        {
            if (this.m_OnRequestNewActionDelegate != null)
            {
                this.m_OnRequestNewActionDelegate(ref a, b, c);
            }
        }

        public void OnError(int a, string b, string c)
        {
            if (this.m_OnErrorDelegate != null)
            {
                this.m_OnErrorDelegate(a, b, c);
            }
        }

        public void OnMeasurementOngoing(bool a)
        {
            if (this.m_OnMeasurementOngoingDelegate != null)
            {
                this.m_OnMeasurementOngoingDelegate(a);
            }
        }

        /// <summary>
        /// The argument d is forwarded by reference, so a handler may replace it and the new value
        /// reaches the caller; the three flags go by value.
        /// </summary>
        public void OnDeviceConnected(bool a, bool b, bool c, ref TDeviceInfo d)
        {
            if (this.m_OnDeviceConnectedDelegate != null)
            {
                this.m_OnDeviceConnectedDelegate(a, b, c, ref d);
            }
        }

        public void OnShowDlg(uint a, uint b, uint c, string d, string e, bool f)
        {
            if (this.m_OnShowDlgDelegate != null)
            {
                this.m_OnShowDlgDelegate(a, b, c, d, e, f);
            }
        }

        public void OnDlgResponse(uint a)
        {
            if (this.m_OnDlgResponseDelegate != null)
            {
                this.m_OnDlgResponseDelegate(a);
            }
        }

        public void OnBatteryStatusChanged(e_BatteryState a, e_ChargerState b)
        {
            if (this.m_OnBatteryStatusChangedDelegate != null)
            {
                this.m_OnBatteryStatusChangedDelegate(a, b);
            }
        }

        public void OnSetActionReadOnly(bool a)
        {
            if (this.m_OnSetActionReadOnlyDelegate != null)
            {
                this.m_OnSetActionReadOnlyDelegate(a);
            }
        }

        public void OnShowInfo(uint a, bool b)
        {
            if (this.m_OnShowInfoDelegate != null)
            {
                this.m_OnShowInfoDelegate(a, b);
            }
        }

        /// <summary>
        /// The arguments a, b and c are all forwarded by reference, so a handler can write back
        /// both the flag and the two action records; only d is passed by value.
        /// </summary>
        public void OnRequestActionSync(ref bool a, ref TActionInfo b, ref TActionInfo c, bool d)
        {
            if (this.m_OnRequestActionSyncDelegate != null)
            {
                this.m_OnRequestActionSyncDelegate(ref a, ref b, ref c, d);
            }
        }

        /// <summary>
        /// This event takes no arguments, so the handler is called with none and nothing flows back
        /// to the caller.
        /// </summary>
        public void OnPrintReportRequested()
        {
            if (this.m_OnPrintReportRequestedDelegate != null)
            {
                this.m_OnPrintReportRequestedDelegate();
            }
        }

        public void OnDeviceFound(string a, string b, int c, int d, string e, string f, bool g)
        {
            if (this.m_OnDeviceFoundDelegate != null)
            {
                this.m_OnDeviceFoundDelegate(a, b, c, d, e, f, g);
            }
        }

        public void OnDeviceConnected2(bool a, bool b, bool c, string d, string e, string f, string g)
        {
            if (this.m_OnDeviceConnected2Delegate != null)
            {
                this.m_OnDeviceConnected2Delegate(a, b, c, d, e, f, g);
            }
        }

        /// <summary>
        /// Only a is passed by reference. The other twenty-five arguments, including the two
        /// TActionID values and the four DateTime values, are passed by value, so assigning to them
        /// inside a handler does not reach the caller.
        /// </summary>
        public void OnRequestActionSync2(ref bool a, TActionID b, string c, string d, string e, enumGender f, DateTime g, string h, DateTime i, string j, string k, bool l, bool m, TActionID n, string o, string p, string q, enumGender r, DateTime s, string t, DateTime u, string v, string w, bool x, bool y, bool z)
        {
            if (this.m_OnRequestActionSync2Delegate != null)
            {
                this.m_OnRequestActionSync2Delegate(ref a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s, t, u, v, w, x, y, z);
            }
        }

        public void OnDataChanged(bool a)
        {
            if (this.m_OnDataChangedDelegate != null)
            {
                this.m_OnDataChangedDelegate(a);
            }
        }

        /// <summary>
        /// Like OnPrintReportRequested, this is a parameterless notification, and a null field
        /// simply drops it.
        /// </summary>
        public void OnMeasSettingsChanged()
        {
            if (this.m_OnMeasSettingsChangedDelegate != null)
            {
                this.m_OnMeasSettingsChangedDelegate();
            }
        }
    }
}
