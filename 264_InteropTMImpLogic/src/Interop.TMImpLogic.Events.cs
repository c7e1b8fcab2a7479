/*
 * Declares the managed view of the native ImpLogic's COM event interface and its coclass.
 * _IImpLogicEvents is the dispinterface the native side calls through IDispatch, and
 * _IImpLogicEvents_Event restates its eighteen methods as C# events with matching delegate types.
 * CImpLogic joins IImpLogic with those events, so one reference both drives the object and
 * subscribes to it. A subscription travels from _IImpLogicEvents_Event through the provider to a
 * sink implementing _IImpLogicEvents, and native calls come back along the same path as delegate
 * invocations. Interface ids, DispIds and parameter order must match the native type library
 * exactly.
 */
namespace Interop.TMImpLogic
{
    using System;
    using System.Runtime.InteropServices;
    using MSSCommon;

    /// <summary>
    /// Outgoing (event) interface of the native ImpLogic; the connection point the event provider
    /// looks up has this interface id, and _IImpLogicEvents_SinkHelper implements it.
    /// </summary>
    [ComImport]
    [Guid("D67C5390-FFF9-4C50-87DF-82D49E060016")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IImpLogicEvents
    {
        /// <summary>
        /// The native source invokes each method by this DispId, not by name or position.
        /// Renumbering or reusing an id sends calls to the wrong handler.
        /// </summary>
        [DispId(1)]
        void OnSwitchTM(t_TMOrderID a);
        [DispId(2)]
        void OnEarSelect(TEarSelection a);
        /// <summary>
        /// ref makes the bool a by-reference argument, so a value set on the managed side is
        /// visible to the native caller after the call returns.
        /// </summary>
        [DispId(3)]
        void OnRequestNewAction(ref bool a, uint b, bool c);
        [DispId(4)]
        void OnError(int a, string b, string c);
        [DispId(5)]
        void OnMeasurementOngoing(bool a);
        /// <summary>
        /// Shares its three leading bools with OnDeviceConnected2. Where that event passes four
        /// strings, this one passes a TDeviceInfo by reference.
        /// </summary>
        [DispId(6)]
        void OnDeviceConnected(bool a, bool b, bool c, ref TDeviceInfo d);
        [DispId(7)]
        void OnShowDlg(uint a, uint b, uint c, string d, string e, bool f);
        [DispId(8)]
        void OnDlgResponse(uint a);
        [DispId(9)]
        void OnBatteryStatusChanged(e_BatteryState a, e_ChargerState b);
        [DispId(10)]
        void OnSetActionReadOnly(bool a);
        [DispId(11)]
        void OnShowInfo(uint a, bool b);
        /// <summary>
        /// The two TActionInfo structs are passed by reference, so the native side supplies their
        /// storage and sees any changes made to them.
        /// </summary>
        [DispId(12)]
        void OnRequestActionSync(ref bool a, ref TActionInfo b, ref TActionInfo c, bool d);
        [DispId(13)]
        void OnPrintReportRequested();
        [DispId(14)]
        void OnDeviceFound(string a, string b, int c, int d, string e, string f, bool g);
        [DispId(15)]
        void OnDeviceConnected2(bool a, bool b, bool c, string d, string e, string f, string g);
        /// <summary>
        /// Parameters b to m and n to y repeat one sequence of types: an action id, three strings,
        /// a gender, a date, a string, a date, two strings and two bools. Two records of the same
        /// shape therefore arrive side by side, followed by the bool z, while a is passed by
        /// reference.
        /// </summary>
        [DispId(16)]
        void OnRequestActionSync2(ref bool a, TActionID b, string c, string d, string e, enumGender f, DateTime g, string h, DateTime i, string j, string k, bool l, bool m, TActionID n, string o, string p, string q, enumGender r, DateTime s, string t, DateTime u, string v, string w, bool x, bool y, bool z);
        [DispId(17)]
        void OnDataChanged(bool a);
        /// <summary>
        /// Takes no arguments; like OnPrintReportRequested, it only signals that something
        /// happened.
        /// </summary>
        [DispId(18)]
        void OnMeasSettingsChanged();
    }

    /// <summary>
    /// The event source of CImpLogic. Subscribing goes through _IImpLogicEvents_EventProvider, whose
    /// add_/remove_ methods advise a _IImpLogicEvents_SinkHelper on the native connection point.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IImpLogicEvents), typeof(_IImpLogicEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IImpLogicEvents_Event
    {
        /// <summary>
        /// Each event's delegate takes exactly the parameters of the same-named _IImpLogicEvents
        /// method, so a sink can pass the native arguments on unchanged.
        /// </summary>
        event _IImpLogicEvents_OnSwitchTMEventHandler OnSwitchTM;
        event _IImpLogicEvents_OnEarSelectEventHandler OnEarSelect;
        event _IImpLogicEvents_OnRequestNewActionEventHandler OnRequestNewAction;
        event _IImpLogicEvents_OnErrorEventHandler OnError;
        event _IImpLogicEvents_OnMeasurementOngoingEventHandler OnMeasurementOngoing;
        event _IImpLogicEvents_OnDeviceConnectedEventHandler OnDeviceConnected;
        event _IImpLogicEvents_OnShowDlgEventHandler OnShowDlg;
        event _IImpLogicEvents_OnDlgResponseEventHandler OnDlgResponse;
        event _IImpLogicEvents_OnBatteryStatusChangedEventHandler OnBatteryStatusChanged;
        event _IImpLogicEvents_OnSetActionReadOnlyEventHandler OnSetActionReadOnly;
        event _IImpLogicEvents_OnShowInfoEventHandler OnShowInfo;
        event _IImpLogicEvents_OnRequestActionSyncEventHandler OnRequestActionSync;
        event _IImpLogicEvents_OnPrintReportRequestedEventHandler OnPrintReportRequested;
        event _IImpLogicEvents_OnDeviceFoundEventHandler OnDeviceFound;
        event _IImpLogicEvents_OnDeviceConnected2EventHandler OnDeviceConnected2;
        event _IImpLogicEvents_OnRequestActionSync2EventHandler OnRequestActionSync2;
        event _IImpLogicEvents_OnDataChangedEventHandler OnDataChanged;
        event _IImpLogicEvents_OnMeasSettingsChangedEventHandler OnMeasSettingsChanged;
    }

    /// <summary>
    /// Coclass interface of the native ImpLogic: new CImpLogic() makes a CImpLogicClass.
    /// </summary>
    [ComImport]
    [Guid("ECE589E7-7BED-4AE9-954A-D3ABEB443BED")]
    [CoClass(typeof(CImpLogicClass))]
    public interface CImpLogic : IImpLogic, _IImpLogicEvents_Event
    {
    }

    /// <summary>
    /// Action details the native logic passes with OnRequestActionSync.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TActionInfo
    {
    }

    /// <summary>
    /// ComVisible(false) leaves these delegate types out of what COM sees from this assembly; they
    /// serve only managed subscribers.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnSwitchTMEventHandler(t_TMOrderID a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnEarSelectEventHandler(TEarSelection a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnRequestNewActionEventHandler(ref bool a, uint b, bool c);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnErrorEventHandler(int a, string b, string c);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnMeasurementOngoingEventHandler(bool a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnDeviceConnectedEventHandler(bool a, bool b, bool c, ref TDeviceInfo d);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnShowDlgEventHandler(uint a, uint b, uint c, string d, string e, bool f);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnDlgResponseEventHandler(uint a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnBatteryStatusChangedEventHandler(e_BatteryState a, e_ChargerState b);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnSetActionReadOnlyEventHandler(bool a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnShowInfoEventHandler(uint a, bool b);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnRequestActionSyncEventHandler(ref bool a, ref TActionInfo b, ref TActionInfo c, bool d);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnPrintReportRequestedEventHandler();

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnDeviceFoundEventHandler(string a, string b, int c, int d, string e, string f, bool g);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnDeviceConnected2EventHandler(bool a, bool b, bool c, string d, string e, string f, string g);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnRequestActionSync2EventHandler(ref bool a, TActionID b, string c, string d, string e, enumGender f, DateTime g, string h, DateTime i, string j, string k, bool l, bool m, TActionID n, string o, string p, string q, enumGender r, DateTime s, string t, DateTime u, string v, string w, bool x, bool y, bool z);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnDataChangedEventHandler(bool a);

    [ComVisible(false)]
    public delegate void _IImpLogicEvents_OnMeasSettingsChangedEventHandler();

}
