using System;

namespace BriteMex.Data.License {
    /// <summary>
    /// Asks a listener for the licence key of one device serial number; the handler fills in
    /// LicenseKey or sets Cancel.
    /// </summary>
    [Serializable]
    public class RequestLicenseKeyEventArgs : EventArgs {
        public RequestLicenseKeyEventArgs(long serialNumber) {
            SerialNumber = serialNumber;
        }

        public long SerialNumber { get; private set; }
        public string LicenseKey { get; set; }
        public bool Cancel { get; set; }
    }
}
