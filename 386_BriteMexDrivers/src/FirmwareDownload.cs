using System;
using System.IO;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Downloads the signal processor's program (the DSP image next to the program, e.g.
    /// Firmware\t1audB.bin) into the device over its port. The layout of that image and the
    /// device's download commands are not known to this code base, so the download and the
    /// reading of the image's version refuse with NotSupportedException; the driver treats that
    /// as a failed connect.
    /// </summary>
    public class FirmwareDownload
    {
        private readonly string firmwareFilePath;
        private readonly IAudPort<SilabsPortOptions> port;
        private readonly SilabsDeviceType deviceType;

        public FirmwareDownload(string firmwareFilePath, IAudPort<SilabsPortOptions> port, SilabsDeviceType deviceType)
        {
            this.firmwareFilePath = firmwareFilePath;
            this.port = port;
            this.deviceType = deviceType;
        }

        /// <summary>
        /// Set for the Sparc family, whose image is downloaded in that device's way.
        /// </summary>
        public bool SparcMode { get; set; }

        /// <summary>
        /// The program version written in the image's header, as "major.minor.build".
        /// </summary>
        public string GetFileHeaderVersion()
        {
            CheckFile();
            throw new NotSupportedException("The layout of the DSP image " + firmwareFilePath + " is not known here.");
        }

        public void DownloadDSPProgram()
        {
            CheckFile();
            throw new NotSupportedException("Downloading the DSP image to a " + deviceType + " device is not supported here.");
        }

        private void CheckFile()
        {
            if (!File.Exists(firmwareFilePath))
                throw new FileNotFoundException("DSP image not found", firmwareFilePath);
        }
    }
}
