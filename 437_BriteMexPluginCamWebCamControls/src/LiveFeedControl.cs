using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DirectShowLib;
using BriteMex.Diagnostics;
using BriteMex.Drivers.OTOcamJalvetro;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    // WPF's Visibility, not BriteMex.Plugin.Visibility of the enclosing namespace
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// The live picture of the video otoscope. Show looks for the camera among the video capture
    /// devices (the OTOcam first, else the first one) and runs its capture graph, whose sample
    /// grabber hands each frame to the picture until the stream is torn down. Freezing keeps the
    /// current frame; a capture is a copy of the frame shown.
    /// </summary>
    public sealed class LiveFeedControl : UserControl, ISampleGrabberCB
    {
        private IMediaControl liveStream;
        private int frameWidth;
        private int frameHeight;

        private readonly Image picture = new Image {Stretch = Stretch.Uniform};
        private readonly TextBlock noCameraText = new TextBlock
            {
                Text = StringResources.NoCamera,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Gray
            };

        public LiveFeedControl()
        {
            var grid = new Grid {Background = Brushes.Black};
            grid.Children.Add(picture);
            grid.Children.Add(noCameraText);
            Content = grid;

            var fullScreenItem = new MenuItem {Header = StringResources.FullScreen};
            fullScreenItem.Click += (sender, e) =>
                {
                    if (RequestFullScreen != null)
                        RequestFullScreen(this, EventArgs.Empty);
                };
            ContextMenu = new ContextMenu {Items = {fullScreenItem}};
        }

        /// <summary>Raised when full screen is chosen from the context menu.</summary>
        public event EventHandler RequestFullScreen;

        public bool Frozen { get; private set; }

        /// <summary>The name of the video device the live picture comes from; null without one.</summary>
        public string CurrentVideoDevice { get; private set; }

        /// <summary>
        /// Starts the live picture from the camera, unfrozen. Without a video capture device the
        /// control says that no camera is connected.
        /// </summary>
        public void Show(bool restart)
        {
            if (restart || CurrentVideoDevice == null)
            {
                DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
                DsDevice device = devices.FirstOrDefault(DeviceUtil.IsOTOcam) ?? devices.FirstOrDefault();
                StopStream();
                CurrentVideoDevice = device == null ? null : device.Name;
                OdsTrace.Instance.WriteVerbose("LiveFeedControl.Show says: video device = " + CurrentVideoDevice);
                if (device != null)
                    StartStream(device);
            }
            Frozen = false;
            noCameraText.Visibility = CurrentVideoDevice == null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Stops the live picture and forgets the device, so the next Show looks for it again.
        /// </summary>
        public void TearDownLiveStream(bool showNoCamera)
        {
            StopStream();
            picture.Source = null;
            CurrentVideoDevice = null;
            Frozen = false;
            noCameraText.Visibility = showNoCamera ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ToggleFreeze()
        {
            Frozen = !Frozen;
        }

        /// <summary>A frame of the camera is shown (live or frozen).</summary>
        public bool IsCapturePossible()
        {
            return CurrentVideoDevice != null && picture.Source is BitmapSource;
        }

        /// <summary>A copy of the frame shown, as a picture of its own.</summary>
        public Image CaptureImage()
        {
            var frame = ((BitmapSource) picture.Source).Clone();
            frame.Freeze();
            return new Image {Source = frame};
        }

        /// <summary>
        /// The camera's capture graph: its video goes as 24-bit RGB frames through a sample
        /// grabber, which calls BufferCB with each, to a renderer that shows nothing.
        /// </summary>
        private void StartStream(DsDevice device)
        {
            var graph = (IFilterGraph2) new FilterGraph();
            var builder = (ICaptureGraphBuilder2) new CaptureGraphBuilder2();
            builder.SetFiltergraph(graph);
            IBaseFilter source;
            graph.AddSourceFilterForMoniker(device.Mon, null, device.Name, out source);
            var grabber = (ISampleGrabber) new SampleGrabber();
            grabber.SetMediaType(new AMMediaType {majorType = MediaType.Video, subType = MediaSubType.RGB24, formatType = FormatType.VideoInfo});
            graph.AddFilter((IBaseFilter) grabber, "Frames");
            var renderer = (IBaseFilter) new NullRenderer();
            graph.AddFilter(renderer, "Null renderer");
            builder.RenderStream(PinCategory.Capture, MediaType.Video, source, (IBaseFilter) grabber, renderer);

            var connected = new AMMediaType();
            grabber.GetConnectedMediaType(connected);
            var format = (VideoInfoHeader) Marshal.PtrToStructure(connected.formatPtr, typeof (VideoInfoHeader));
            DsUtils.FreeAMMediaType(connected);
            frameWidth = format.BmiHeader.Width;
            frameHeight = format.BmiHeader.Height;
            grabber.SetBufferSamples(false);
            grabber.SetCallback(this, 1);
            liveStream = (IMediaControl) graph;
            liveStream.Run();
        }

        private void StopStream()
        {
            if (liveStream == null)
                return;
            liveStream.Stop();
            Marshal.ReleaseComObject(liveStream);
            liveStream = null;
        }

        int ISampleGrabberCB.SampleCB(double sampleTime, IMediaSample sample)
        {
            return 0;
        }

        /// <summary>
        /// A frame of the stream (a bottom-up bitmap), shown on the control's thread.
        /// </summary>
        int ISampleGrabberCB.BufferCB(double sampleTime, IntPtr buffer, int bufferLength)
        {
            int stride = frameWidth * 3;
            var pixels = new byte[stride * frameHeight];
            for (int row = 0; row < frameHeight; row++)
                Marshal.Copy(buffer + (frameHeight - 1 - row) * stride, pixels, row * stride, stride);
            var frame = BitmapSource.Create(frameWidth, frameHeight, 96, 96, PixelFormats.Bgr24, null, pixels, stride);
            frame.Freeze();
            Dispatcher.BeginInvoke(new System.Action(() => ShowFrame(frame)));
            return 0;
        }

        /// <summary>
        /// Shows a frame of the camera, unless the picture is frozen.
        /// </summary>
        public void ShowFrame(BitmapSource frame)
        {
            if (Frozen)
                return;
            picture.Source = frame;
        }
    }
}
