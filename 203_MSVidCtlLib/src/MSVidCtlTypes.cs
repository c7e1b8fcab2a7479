/*
 * Supplies, as plain managed interfaces and enums without GUID or ComImport attributes, the
 * MSVidCtl type-library names that this assembly's signatures need. Only three interfaces carry
 * members: the two closed-captioning ones and the stream-buffer sink share the same device
 * members, and each adds its own. Every other interface is empty and serves only as a type name.
 * The enums have no named values, so their only ready value is the default 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    // The rest of the MSVidCtl type library that this assembly's classes and interfaces name:
    // each interface holds the members the classes implement for it; the coclass, event and
    // segment interfaces nothing calls are declared without members.

    public interface IMSVidDevice
    {
    }

    public interface IMSVidInputDevice
    {
    }

    public interface IMSVidOutputDevice
    {
    }

    public interface IMSVidGraphSegment
    {
    }

    public interface IMSVidCompositionSegment
    {
    }

    public interface IEnumMSVidGraphSegment
    {
    }

    public interface IMSVidGraphSegmentContainer
    {
    }

    public interface IMSVidFilePlayback
    {
    }

    public interface IMSVidFilePlaybackEvent
    {
    }

    public interface IMSVidInputDeviceEvent
    {
    }

    public interface IMSVidOutputDeviceEvent
    {
    }

    public interface IMSVidOutputDevices
    {
    }

    public interface IMSVidRect
    {
    }

    public interface IMSVidEncoder
    {
    }

    public interface IMSVidDataServices
    {
    }

    public interface IMSVidCtl
    {
    }

    public interface IMSVidStreamBufferSink2
    {
    }

    public interface IMSVidClosedCaptioning3
    {
    }

    public interface IMSVidClosedCaptioning
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        int Status { get; }
        bool Power { get; [param: In] set; }
        /// <summary>
        /// Category and ClassID come back as BSTR-marshalled strings, _Category and _ClassID as
        /// Guid values.
        /// </summary>
        string Category { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string ClassID { [return: MarshalAs(UnmanagedType.BStr)] get; }
        Guid _Category { get; }
        Guid _ClassID { get; }
        /// <summary>
        /// Its parameter is the memberless MSVidDevice, so an implementation can only compare
        /// references or cast the argument to another interface.
        /// </summary>
        bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
        bool Enable { get; [param: In] set; }
    }

    /// <summary>
    /// Repeats IMSVidClosedCaptioning instead of deriving from it; a class implementing both can
    /// satisfy the shared members with one set of public members.
    /// </summary>
    public interface IMSVidClosedCaptioning2
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        int Status { get; }
        bool Power { get; [param: In] set; }
        string Category { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string ClassID { [return: MarshalAs(UnmanagedType.BStr)] get; }
        Guid _Category { get; }
        Guid _ClassID { get; }
        bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
        bool Enable { get; [param: In] set; }
        /// <summary>
        /// Values are cast integers, since MSVidCCService names none; ComAliasName only records the
        /// type-library alias.
        /// </summary>
        [ComAliasName("MSVidCtlLib.MSVidCCService")]
        MSVidCCService Service { [return: ComAliasName("MSVidCtlLib.MSVidCCService")] get; [param: In, ComAliasName("MSVidCtlLib.MSVidCCService")] set; }
    }

    public interface IMSVidStreamBufferSink
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        int Status { get; }
        bool Power { get; [param: In] set; }
        string Category { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string ClassID { [return: MarshalAs(UnmanagedType.BStr)] get; }
        Guid _Category { get; }
        Guid _ClassID { get; }
        bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
        /// <summary>
        /// A parameterized property, which implementing classes write as an indexer taking a file
        /// name. It returns the empty MSVidStreamBufferRecordingControl, so callers must cast the
        /// result to use it.
        /// </summary>
        MSVidStreamBufferRecordingControl this[[In, MarshalAs(UnmanagedType.BStr)] string pszFilename] { [return: MarshalAs(UnmanagedType.Interface)] get; }
        string SinkName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void NameSetLock();
        /// <summary>
        /// Typed object and marshalled as IUnknown, so the caller decides which interface to query.
        /// </summary>
        object SBESink { [return: MarshalAs(UnmanagedType.IUnknown)] get; }
    }

    // Coclass interfaces.

    public interface MSVidDevice
    {
    }

    public interface MSVidVideoPlaybackDevice
    {
    }

    public interface MSVidBDATunerDevice
    {
    }

    public interface MSVidInputDevices
    {
    }

    public interface MSVidOutputDevices
    {
    }

    public interface MSVidOutput
    {
    }

    public interface MSVidRect
    {
    }

    public interface MSVidEncoder
    {
    }

    public interface MSVidDataServices
    {
    }

    public interface MSVidDataServicesToXDS
    {
    }

    public interface MSVidDataServicesToStreamBufferSink
    {
    }

    public interface MSVidDigitalCaptureToStreamBufferSink
    {
    }

    public interface MSVidMPEG2DecoderToClosedCaptioning
    {
    }

    public interface MSVidSBESourceToCC
    {
    }

    public interface MSVidStreamBufferSink
    {
    }

    public interface MSVidStreamBufferSource
    {
    }

    public interface MSVidStreamBufferSourceToVideoRenderer
    {
    }

    public interface MSVidStreamBufferRecordingControl
    {
    }

    public interface MSVidClosedCaptioning
    {
    }

    public interface MSVidCtl
    {
    }

    // Event interfaces of the coclasses' event sources.

    public interface _IMSVidCtlEvents_Event
    {
    }

    public interface IMSVidStreamBufferSinkEvent_Event
    {
    }

    public interface IMSVidStreamBufferSinkEvent2_Event
    {
    }

    public interface IMSVidStreamBufferSourceEvent_Event
    {
    }

    public interface IMSVidStreamBufferSourceEvent2_Event
    {
    }

    /// <summary>
    /// With no members, default(MSVidCCService) is 0, and any int value can be cast to it and keeps
    /// its number.
    /// </summary>
    public enum MSVidCCService
    {
    }

    public enum EnTvRat_System
    {
    }

    public enum EnTvRat_GenericLevel
    {
    }

    /// <summary>
    /// Pack = 4 caps alignment, so u sits at offset 4 on every platform: the struct is 8 bytes on
    /// 32-bit and 12 on 64-bit, where default layout would put u at 8 and make it 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _RemotableHandle
    {
        public int fContext;
        public IntPtr u;
    }
}
