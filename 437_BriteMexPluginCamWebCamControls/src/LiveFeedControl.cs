using System;
using System.Linq;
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
    /// devices (the OTOcam first, else the first one); the live frames are shown in the picture
    /// until the stream is torn down. Freezing keeps the current frame; a capture is a copy of the
    /// frame shown.
    /// </summary>
    public sealed class LiveFeedControl : UserControl
    {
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
                CurrentVideoDevice = device == null ? null : device.Name;
                OdsTrace.Instance.WriteVerbose("LiveFeedControl.Show says: video device = " + CurrentVideoDevice);
            }
            Frozen = false;
            noCameraText.Visibility = CurrentVideoDevice == null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Stops the live picture and forgets the device, so the next Show looks for it again.
        /// </summary>
        public void TearDownLiveStream(bool showNoCamera)
        {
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
