/*
 * Binds the service to the native immittance logic object. The private constructor creates the two
 * end-of-measurement wait handles, takes the logic from the factory and subscribes the service's
 * handlers to its events through one event container. MyDispose undoes this: it drops the
 * subscriptions, disposes the current measurement and closes the handles.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BriteMex.Utility;
using Interop.TMImpLogic;

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>
    /// The service's link to the native immittance logic: the logic object comes from the ImpLogicFactory,
    /// its events go to the tmImpLogic_ handlers; the end-of-measurement conditions are the finished and
    /// the disconnected events.
    /// </summary>
    public sealed partial class Service
    {
        private Service()
        {
            // Both handles start unsignalled; an AutoResetEvent returns to unsignalled after
            // releasing a single waiter, so each Set ends one wait.
            this.measurementFinishedAutoResetEvent = new AutoResetEvent(false);
            this.deviceDisConnectedAutoResetEvent = new AutoResetEvent(false);
            // The list holds the same two handle objects, not copies, so a Set on either field's
            // event is seen through the list.
            this.endMeasurementConditions = new List<AutoResetEvent>
                {
                    this.measurementFinishedAutoResetEvent,
                    this.deviceDisConnectedAutoResetEvent
                };

            // When the factory gives no logic, ListenToNativeData returns at once, no handlers are
            // attached and the flag stays false.
            this.tmImpLogic = ImpLogicFactory.Instance().ImpLogic;
            ListenToNativeData();
        }

        /// <summary>Subscribes the handlers to the native logic's events (once).</summary>
        private void ListenToNativeData()
        {
            // The flag keeps a second call from adding a second set of handlers, which would run
            // each handler twice for every native event.
            if (this.alreadyListeningToNativeData || this.tmImpLogic == null)
            {
                return;
            }

            this.onlineEventsContainer = new EventContainer();
            object source = this.tmImpLogic;
            this.onlineEventsContainer.Add(source, "OnSwitchTM", new _IImpLogicEvents_OnSwitchTMEventHandler(tmImpLogic_OnSwitchTM));
            this.onlineEventsContainer.Add(source, "OnEarSelect", new _IImpLogicEvents_OnEarSelectEventHandler(tmImpLogic_OnEarSelect));
            // The native handler has granted (by ref), ear and localOnly parameters; this adapter
            // ignores all three and leaves granted as the caller passed it.
            this.onlineEventsContainer.Add(source, "OnRequestNewAction", new _IImpLogicEvents_OnRequestNewActionEventHandler(
                delegate(ref bool granted, uint ear, bool localOnly) { tmImpLogic_OnRequestNewAction(); }));
            this.onlineEventsContainer.Add(source, "OnMeasurementOngoing", new _IImpLogicEvents_OnMeasurementOngoingEventHandler(tmImpLogic_OnMeasurementOngoing));
            this.onlineEventsContainer.Add(source, "OnBatteryStatusChanged", new _IImpLogicEvents_OnBatteryStatusChangedEventHandler(tmImpLogic_OnBatteryStatusChanged));
            this.onlineEventsContainer.Add(source, "OnPrintReportRequested", new _IImpLogicEvents_OnPrintReportRequestedEventHandler(tmImpLogic_OnPrintReportRequested));
            this.onlineEventsContainer.Add(source, "OnDeviceConnected2", new _IImpLogicEvents_OnDeviceConnected2EventHandler(tmImpLogic_OnDeviceConnected2));
            this.onlineEventsContainer.Add(source, "OnDataChanged", new _IImpLogicEvents_OnDataChangedEventHandler(tmImpLogic_OnDataChanged));
            this.onlineEventsContainer.Add(source, "OnMeasSettingsChanged", new _IImpLogicEvents_OnMeasSettingsChangedEventHandler(tmImpLogic_OnMeasSettingsChanged));
            this.alreadyListeningToNativeData = true;
        }

        /// <summary>Unsubscribes from the native logic and releases the wait handles.</summary>
        private void MyDispose()
        {
            if (this.onlineEventsContainer != null)
            {
                this.onlineEventsContainer.Dispose();
                this.onlineEventsContainer = null;
            }
            // Cleared so that ListenToNativeData would subscribe again on a later call.
            this.alreadyListeningToNativeData = false;

            if (this._immittanceMeasurement != null)
            {
                this._immittanceMeasurement.Dispose();
            }

            // The handles are closed last, after the native events have been detached above.
            this.measurementFinishedAutoResetEvent.Close();
            this.deviceDisConnectedAutoResetEvent.Close();
        }
    }
}
