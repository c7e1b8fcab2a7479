/*
 * Declares COM interop contracts for a settings component: a dual interface that lists, loads,
 * saves and removes named measurement setups; dispinterfaces through which that component raises
 * parameterless change events, each with a matching delegate; and two sequential structs for
 * marshaling device records and rectangles. A caller typically reads the setup count, fetches each
 * name by index, then loads or saves a setup by that name. Member order, DispIds and parameter
 * order must match the COM type library, because dual-interface calls bind by vtable slot and
 * dispatch calls bind by DispId.
 */
namespace Interop.Settings
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    ///   Represents the COM type <c>Interop.Settings.IMeasurementSetup</c>.
    /// </summary>
    [ComImport, Guid("E93E8D48-E66C-4D2A-B97E-A3E93B5D9260"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMeasurementSetup
    {
        /// <summary>
        /// Returns the number of setups as an unsigned 16-bit value, which matches the width of the
        /// index taken by GetSetupName.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ushort GetCount();
        /// <summary>
        /// The two out parameters come before the index because the COM signature declares them in
        /// that order, and reordering them would pass arguments to the wrong slots; the name comes
        /// back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void GetSetupName([Out, MarshalAs(UnmanagedType.BStr)] out string SetupName, out bool pvbReadOnly, [In] ushort Index);
        /// <summary>
        /// The result is marshaled as a VARIANT, so the runtime type of the returned object depends
        /// on the COM side.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object LoadSetup([In, MarshalAs(UnmanagedType.BStr)] string SetupName);
        /// <summary>
        /// The setup object is passed as a VARIANT under the given name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SaveSetup([In, MarshalAs(UnmanagedType.BStr)] string SetupName, [In, MarshalAs(UnmanagedType.Struct)] object Setup);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void RemoveSetup([In, MarshalAs(UnmanagedType.BStr)] string SetupName);
    }

    /// <summary>
    ///   Represents the COM type <c>Interop.Settings.TInstalledDevice</c>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct TInstalledDevice
    {
        /// <summary>
        /// Each string field is marshaled as a BSTR within a 4-byte packed sequential layout.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string PortDescription;
        [MarshalAs(UnmanagedType.BStr)]
        public string FriendlyName;
        [MarshalAs(UnmanagedType.BStr)]
        public string SerialNo;
    }

    /// <summary>
    /// Each parameterless delegate mirrors one method of the events dispinterface below.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ILocalSettingsEvents_DecaySettingsChangedEventHandler();
    [ComVisible(false)]
    public delegate void _ILocalSettingsEvents_ETFPSettingsChangedEventHandler();
    [ComVisible(false)]
    public delegate void _ILocalSettingsEvents_ThresholdSettingsChangedEventHandler();
    [ComVisible(false)]
    public delegate void _ILocalSettingsEvents_TympSettingsChangedEventHandler();

    /// <summary>
    ///   Represents the COM type <c>Interop.Settings._ILocalSettingsEvents</c>.
    /// </summary>
    [ComImport, Guid("7259D5B6-D2D0-4F70-8D5D-E1835EE579E6"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ILocalSettingsEvents
    {
        /// <summary>
        /// Because this is an IDispatch-only interface, the component invokes these members by
        /// DispId, not by vtable position.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TympSettingsChanged();
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DecaySettingsChanged();
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ThresholdSettingsChanged();
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ETFPSettingsChanged();
    }

    [ComVisible(false)]
    public delegate void _IMeasurementSetupEvents_DataUpdatedEventHandler();

    /// <summary>
    ///   Represents the COM type <c>Interop.Settings._IMeasurementSetupEvents</c>.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("C403510D-2F82-464E-A28F-3A5A0A668008"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMeasurementSetupEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataUpdated();
    }

    /// <summary>
    ///   Represents the COM type <c>Interop.Settings.tagRECT</c>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagRECT
    {
        /// <summary>
        /// Four 32-bit edge coordinates in the order left, top, right, bottom, matching the native
        /// layout.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
