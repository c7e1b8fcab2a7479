// The DirectShow interfaces and types of the MSVidCtl type library that the sound graphs use (their members as the graphs call them).
using System;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    public enum _PinDirection
    {
        PINDIR_INPUT = 0,
        PINDIR_OUTPUT = 1
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct _FilterInfo
    {
        /// <summary>
        /// Exactly 128 UTF-16 code units are copied; the name ends at the first zero element, so
        /// convert only up to it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[] achName;

        [MarshalAs(UnmanagedType.Interface)]
        public IFilterGraph pGraph;
    }

    [ComImport, Guid("56A86891-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPin
    {
        void Disconnect();

        /// <summary>
        /// Not PreserveSig, so the failure HRESULT of an unconnected pin surfaces as a
        /// COMException.
        /// </summary>
        void ConnectedTo([MarshalAs(UnmanagedType.Interface)] out IPin pPin);

        void QueryDirection(out _PinDirection pPinDir);

        /// <summary>
        /// The pin allocates pbFormat and pUnk in the result; in DirectShow the caller frees the
        /// format block with CoTaskMemFree and releases pUnk.
        /// </summary>
        void ConnectionMediaType(out _AMMediaType pmt);

        void QueryPinInfo(out _PinInfo pInfo);
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct _PinInfo
    {
        [MarshalAs(UnmanagedType.Interface)]
        public IBaseFilter pFilter;

        public _PinDirection dir;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[] achName;
    }

    [ComImport, Guid("56A86892-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumPins
    {
        /// <summary>
        /// ppPins holds one pin, so cPins must be 1. At the end Next returns S_FALSE, a success
        /// code that throws nothing, and pcFetched is 0.
        /// </summary>
        void Next(uint cPins, [MarshalAs(UnmanagedType.Interface)] out IPin ppPins, out uint pcFetched);
    }

    [ComImport, Guid("56A86895-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilter
    {
        void EnumPins([MarshalAs(UnmanagedType.Interface)] out IEnumPins ppEnum);

        void QueryFilterInfo(out _FilterInfo pInfo);
    }

    [ComImport, Guid("56A86893-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumFilters
    {
        void Next(uint cFilters, [MarshalAs(UnmanagedType.Interface)] out IBaseFilter ppFilter, out uint pcFetched);
    }

    [ComImport, Guid("56A8689F-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilterGraph
    {
    }

    [ComImport, Guid("56A868A9-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilder : IFilterGraph
    {
        /// <summary>
        /// A null pName lets the graph make up a name; a duplicate name is altered rather than
        /// rejected.
        /// </summary>
        void AddFilter([MarshalAs(UnmanagedType.Interface)] IBaseFilter pFilter, [MarshalAs(UnmanagedType.LPWStr)] string pName);

        void RemoveFilter([MarshalAs(UnmanagedType.Interface)] IBaseFilter pFilter);

        void EnumFilters([MarshalAs(UnmanagedType.Interface)] out IEnumFilters ppEnum);

        // The IFilterGraph look-up the REM speech-link output graph (490) calls
        void FindFilterByName([MarshalAs(UnmanagedType.LPWStr)] string pName, [MarshalAs(UnmanagedType.Interface)] out IBaseFilter ppFilter);

        void Disconnect([MarshalAs(UnmanagedType.Interface)] IPin ppin);

        void Connect([MarshalAs(UnmanagedType.Interface)] IPin ppinOut, [MarshalAs(UnmanagedType.Interface)] IPin ppinIn);

        /// <summary>
        /// Creates a source filter for the file, adds it to the graph and returns it;
        /// lpcwstrFilterName becomes its name in the graph.
        /// </summary>
        void AddSourceFilter([MarshalAs(UnmanagedType.LPWStr)] string lpcwstrFileName, [MarshalAs(UnmanagedType.LPWStr)] string lpcwstrFilterName, [MarshalAs(UnmanagedType.Interface)] out IBaseFilter ppFilter);
    }

    [ComImport, Guid("56A868B1-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaControl
    {
        void Run();

        void Pause();

        void Stop();
    }

    [ComImport, Guid("56A868B3-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IBasicAudio
    {
        // Each property's accessors in COM order: put, then get.
        int Volume { set; get; }

        /// <summary>
        /// Balance runs from -10000 (left only) through 0 to 10000 (right only); Volume is in
        /// hundredths of a decibel from -10000 to 0, so -600 is 6 dB down.
        /// </summary>
        int Balance { set; get; }
    }

    /// <summary>
    /// Positions are in 100 ns units.
    /// </summary>
    [ComImport, Guid("36B73880-C2C8-11CF-8B46-00805F6CEF60"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaSeeking
    {
        /// <summary>
        /// A 30-second stream reports 300000000.
        /// </summary>
        void GetDuration(out long pDuration);

        void GetCurrentPosition(out long pCurrent);

        /// <summary>
        /// Both positions are ref because the graph can write the actual times back; flag value 1
        /// means absolute positioning, and 0 leaves that position unchanged.
        /// </summary>
        void SetPositions(ref long pCurrent, uint dwCurrentFlags, ref long pStop, uint dwStopFlags);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _AMMediaType
    {
        public Guid majortype;
        public Guid subtype;
        public int bFixedSizeSamples;
        public int bTemporalCompression;
        public uint lSampleSize;
        public Guid formattype;
        public IntPtr pUnk;
        public uint cbFormat;
        /// <summary>
        /// pbFormat points to cbFormat bytes laid out as formattype says; for wave audio they read
        /// as WaveFormatEx, or as WaveFormatExtensible when cbSize is 22.
        /// </summary>
        public IntPtr pbFormat;
    }

    /// <summary>
    /// WAVEFORMATEX.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class WaveFormatEx
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        /// <summary>
        /// nBlockAlign is nChannels * wBitsPerSample / 8 and nAvgBytesPerSec is nSamplesPerSec *
        /// nBlockAlign: 2 channels of 16 bits at 44100 Hz give 4 and 176400.
        /// </summary>
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        /// <summary>
        /// Pack = 2 ends the class after this field at the native 18 bytes; default packing would
        /// pad it to 20.
        /// </summary>
        public ushort cbSize;
    }

    /// <summary>
    /// WAVEFORMATEXTENSIBLE: the format, the valid bits, the speaker channel mask and the sub
    /// format.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class WaveFormatExtensible
    {
        /// <summary>
        /// 40 bytes: the 18-byte WaveFormatEx head followed by the 22 bytes that cbSize counts.
        /// </summary>
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;
        public ushort wValidBitsPerSample;
        /// <summary>
        /// One bit per speaker; front left 0x1 plus front right 0x2 gives 0x3 for stereo.
        /// </summary>
        public uint dwChannelMask;
        public Guid SubFormat;
    }

    [ComImport, Guid("56A868C0-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaEventEx
    {
        /// <summary>
        /// The handle is signalled while events are queued; wait on it, then drain the queue with
        /// GetEvent.
        /// </summary>
        void GetEventHandle(out int hEvent);

        /// <summary>
        /// The HRESULT comes back instead of an exception, so a poll loop can stop on a non-zero
        /// result such as E_ABORT at timeout. Each event taken goes back to FreeEventParams with
        /// the same three values.
        /// </summary>
        [PreserveSig]
        int GetEvent(out int lEventCode, out int lParam1, out int lParam2, int msTimeout);

        void FreeEventParams(int lEvCode, int lParam1, int lParam2);
    }
}
