// Stands in for DirectShowLib (the managed DirectShow library): the capture device entry whose device path the OTOcam driver checks, and the capture graph the live picture is built of (no DirectShow runtime exists here: no device is listed, and a graph cannot be made).
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    /// <summary>
    /// A DirectShow device (e.g. a video capture device): its device path names the USB vendor
    /// and product ids ("...vid_0c33&amp;pid_0300...").
    /// </summary>
    public class DsDevice
    {
        public DsDevice(string devicePath)
            : this(devicePath, devicePath)
        {
        }

        public DsDevice(string devicePath, string name)
        {
            DevicePath = devicePath;
            Name = name;
        }

        public string DevicePath { get; private set; }

        /// <summary>The device's friendly name.</summary>
        public string Name { get; private set; }

        /// <summary>The device's moniker, from which the graph makes its source filter.</summary>
        public System.Runtime.InteropServices.ComTypes.IMoniker Mon { get; private set; }

        /// <summary>
        /// The devices of a filter category. Without the DirectShow runtime no device is
        /// registered, so the list is empty.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            return new DsDevice[0];
        }
    }

    /// <summary>
    /// DirectShow filter categories (the ids DirectShow registers them under).
    /// </summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    /// <summary>DirectShow media types, subtypes, formats and pin categories (the ids DirectShow gives them).</summary>
    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    /// <summary>A media type: the kind of stream, its subtype and the format block that describes it.</summary>
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
    }

    /// <summary>The format block of a video stream; its bitmap header gives the frame size.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public int SourceLeft, SourceTop, SourceRight, SourceBottom;
        public int TargetLeft, TargetTop, TargetRight, TargetBottom;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public interface IBaseFilter
    {
    }

    public interface IFilterGraph2
    {
        int AddFilter(IBaseFilter filter, string name);
        int AddSourceFilterForMoniker(System.Runtime.InteropServices.ComTypes.IMoniker moniker, object bindContext, string name, out IBaseFilter filter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IFilterGraph2 graph);
        int RenderStream(Guid category, Guid mediaType, object source, IBaseFilter compressor, IBaseFilter renderer);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface IMediaSample
    {
    }

    /// <summary>Called with each sample of the stream that passes the sample grabber.</summary>
    public interface ISampleGrabberCB
    {
        int SampleCB(double sampleTime, IMediaSample sample);
        int BufferCB(double sampleTime, IntPtr buffer, int bufferLength);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType mediaType);
        int GetConnectedMediaType(AMMediaType mediaType);
        int SetBufferSamples(bool bufferThem);
        int SetCallback(ISampleGrabberCB callback, int whichMethodToCallback);
    }

    /// <summary>
    /// The filters and graphs DirectShow makes. Without the DirectShow runtime none can be made.
    /// </summary>
    public class FilterGraph
    {
        public FilterGraph()
        {
            throw new COMException("No DirectShow runtime.");
        }
    }

    public class CaptureGraphBuilder2 : FilterGraph
    {
    }

    public class SampleGrabber : FilterGraph
    {
    }

    public class NullRenderer : FilterGraph
    {
    }

    public static class DsUtils
    {
        /// <summary>Frees the format block of a media type.</summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType.formatPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
        }
    }
}
