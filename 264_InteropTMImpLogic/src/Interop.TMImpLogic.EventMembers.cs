/*
 * Wires the ImpLogic event source into C#. Each of the eighteen events on the provider is an
 * explicit implementation of _IImpLogicEvents_Event, and its add and remove accessors pass the
 * delegate straight to the matching add_ or remove_ method. CImpLogicClass declares the same
 * eighteen events as extern members, and the runtime routes a subscription on it to the provider
 * and from there to the native connection point. No event here holds its own delegate field, so
 * the subscribers are kept behind those methods. A new event needs a delegate type, a member here,
 * one on CImpLogicClass and one on _IImpLogicEvents_Event.
 */
namespace Interop.TMImpLogic
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The events of the ImpLogic event source as C# events: the event provider (explicitly, as its add_/remove_ names are taken) hands each one on to its
    /// add_/remove_ methods (which advise the connection point); the coclass declares them as tlbimp does.
    /// </summary>
    internal sealed partial class _IImpLogicEvents_EventProvider
    {
        /// <summary>
        /// The C# compiler names an event's accessors add_Name and remove_Name. The explicit form
        /// gives them interface-qualified names instead, so they do not collide with the
        /// hand-written add_OnSwitchTM and remove_OnSwitchTM they call.
        /// </summary>
        event _IImpLogicEvents_OnSwitchTMEventHandler _IImpLogicEvents_Event.OnSwitchTM
        {
            add { add_OnSwitchTM(value); }
            remove { remove_OnSwitchTM(value); }
        }

        event _IImpLogicEvents_OnEarSelectEventHandler _IImpLogicEvents_Event.OnEarSelect
        {
            add { add_OnEarSelect(value); }
            remove { remove_OnEarSelect(value); }
        }

        /// <summary>
        /// Handlers of this event get a ref bool, so a value a handler assigns is returned to the
        /// native caller.
        /// </summary>
        event _IImpLogicEvents_OnRequestNewActionEventHandler _IImpLogicEvents_Event.OnRequestNewAction
        {
            add { add_OnRequestNewAction(value); }
            remove { remove_OnRequestNewAction(value); }
        }

        event _IImpLogicEvents_OnErrorEventHandler _IImpLogicEvents_Event.OnError
        {
            add { add_OnError(value); }
            remove { remove_OnError(value); }
        }

        event _IImpLogicEvents_OnMeasurementOngoingEventHandler _IImpLogicEvents_Event.OnMeasurementOngoing
        {
            add { add_OnMeasurementOngoing(value); }
            remove { remove_OnMeasurementOngoing(value); }
        }

        event _IImpLogicEvents_OnDeviceConnectedEventHandler _IImpLogicEvents_Event.OnDeviceConnected
        {
            add { add_OnDeviceConnected(value); }
            remove { remove_OnDeviceConnected(value); }
        }

        event _IImpLogicEvents_OnShowDlgEventHandler _IImpLogicEvents_Event.OnShowDlg
        {
            add { add_OnShowDlg(value); }
            remove { remove_OnShowDlg(value); }
        }

        event _IImpLogicEvents_OnDlgResponseEventHandler _IImpLogicEvents_Event.OnDlgResponse
        {
            add { add_OnDlgResponse(value); }
            remove { remove_OnDlgResponse(value); }
        }

        event _IImpLogicEvents_OnBatteryStatusChangedEventHandler _IImpLogicEvents_Event.OnBatteryStatusChanged
        {
            add { add_OnBatteryStatusChanged(value); }
            remove { remove_OnBatteryStatusChanged(value); }
        }

        event _IImpLogicEvents_OnSetActionReadOnlyEventHandler _IImpLogicEvents_Event.OnSetActionReadOnly
        {
            add { add_OnSetActionReadOnly(value); }
            remove { remove_OnSetActionReadOnly(value); }
        }

        event _IImpLogicEvents_OnShowInfoEventHandler _IImpLogicEvents_Event.OnShowInfo
        {
            add { add_OnShowInfo(value); }
            remove { remove_OnShowInfo(value); }
        }

        /// <summary>
        /// Both TActionInfo arguments and the first bool are passed by reference, so handlers can
        /// change them in place.
        /// </summary>
        event _IImpLogicEvents_OnRequestActionSyncEventHandler _IImpLogicEvents_Event.OnRequestActionSync
        {
            add { add_OnRequestActionSync(value); }
            remove { remove_OnRequestActionSync(value); }
        }

        event _IImpLogicEvents_OnPrintReportRequestedEventHandler _IImpLogicEvents_Event.OnPrintReportRequested
        {
            add { add_OnPrintReportRequested(value); }
            remove { remove_OnPrintReportRequested(value); }
        }

        event _IImpLogicEvents_OnDeviceFoundEventHandler _IImpLogicEvents_Event.OnDeviceFound
        {
            add { add_OnDeviceFound(value); }
            remove { remove_OnDeviceFound(value); }
        }

        event _IImpLogicEvents_OnDeviceConnected2EventHandler _IImpLogicEvents_Event.OnDeviceConnected2
        {
            add { add_OnDeviceConnected2(value); }
            remove { remove_OnDeviceConnected2(value); }
        }

        /// <summary>
        /// The handler receives twenty-six arguments in the order the native source sends them. The
        /// delegate signature must stay identical to the OnRequestActionSync2 method of
        /// _IImpLogicEvents.
        /// </summary>
        event _IImpLogicEvents_OnRequestActionSync2EventHandler _IImpLogicEvents_Event.OnRequestActionSync2
        {
            add { add_OnRequestActionSync2(value); }
            remove { remove_OnRequestActionSync2(value); }
        }

        event _IImpLogicEvents_OnDataChangedEventHandler _IImpLogicEvents_Event.OnDataChanged
        {
            add { add_OnDataChanged(value); }
            remove { remove_OnDataChanged(value); }
        }

        event _IImpLogicEvents_OnMeasSettingsChangedEventHandler _IImpLogicEvents_Event.OnMeasSettingsChanged
        {
            add { add_OnMeasSettingsChanged(value); }
            remove { remove_OnMeasSettingsChanged(value); }
        }
    }

    public partial class CImpLogicClass
    {
        /// <summary>
        /// These events are extern and have no body. The runtime supplies their accessors and
        /// forwards them to the provider type named in the ComEventInterface attribute of
        /// _IImpLogicEvents_Event.
        /// </summary>
        public virtual extern event _IImpLogicEvents_OnSwitchTMEventHandler OnSwitchTM;

        public virtual extern event _IImpLogicEvents_OnEarSelectEventHandler OnEarSelect;

        public virtual extern event _IImpLogicEvents_OnRequestNewActionEventHandler OnRequestNewAction;

        public virtual extern event _IImpLogicEvents_OnErrorEventHandler OnError;

        public virtual extern event _IImpLogicEvents_OnMeasurementOngoingEventHandler OnMeasurementOngoing;

        public virtual extern event _IImpLogicEvents_OnDeviceConnectedEventHandler OnDeviceConnected;

        public virtual extern event _IImpLogicEvents_OnShowDlgEventHandler OnShowDlg;

        public virtual extern event _IImpLogicEvents_OnDlgResponseEventHandler OnDlgResponse;

        public virtual extern event _IImpLogicEvents_OnBatteryStatusChangedEventHandler OnBatteryStatusChanged;

        public virtual extern event _IImpLogicEvents_OnSetActionReadOnlyEventHandler OnSetActionReadOnly;

        public virtual extern event _IImpLogicEvents_OnShowInfoEventHandler OnShowInfo;

        public virtual extern event _IImpLogicEvents_OnRequestActionSyncEventHandler OnRequestActionSync;

        public virtual extern event _IImpLogicEvents_OnPrintReportRequestedEventHandler OnPrintReportRequested;

        public virtual extern event _IImpLogicEvents_OnDeviceFoundEventHandler OnDeviceFound;

        public virtual extern event _IImpLogicEvents_OnDeviceConnected2EventHandler OnDeviceConnected2;

        public virtual extern event _IImpLogicEvents_OnRequestActionSync2EventHandler OnRequestActionSync2;

        public virtual extern event _IImpLogicEvents_OnDataChangedEventHandler OnDataChanged;

        public virtual extern event _IImpLogicEvents_OnMeasSettingsChangedEventHandler OnMeasSettingsChanged;
    }
}
