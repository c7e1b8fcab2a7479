// Stands in for DirectShowLib (the managed DirectShow library): the capture device entry whose device path the OTOcam driver checks (no DirectShow runtime exists here).
namespace DirectShowLib
{
    /// <summary>
    /// A DirectShow device (e.g. a video capture device): its device path names the USB vendor
    /// and product ids ("...vid_0c33&amp;pid_0300...").
    /// </summary>
    public class DsDevice
    {
        public DsDevice(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; private set; }
    }
}
