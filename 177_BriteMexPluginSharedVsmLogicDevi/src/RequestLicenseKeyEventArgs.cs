/*
 * Event arguments asking a handler to supply a license key for a device serial number; the serial
 * number is fixed, while LicenseKey and Cancel stay writable so a handler can answer.
 */
using System;
using System.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    /// <summary>
    /// Serializable covers the handler's answer fields too, and DebuggerStepThrough keeps the
    /// debugger from stepping into these accessors.
    /// </summary>
    [Serializable]
    public class RequestLicenseKeyEventArgs : EventArgs
    {
        private readonly long serialNumber;
        private string licenseKey;
        /// <summary>
        /// Until a handler sets them, licenseKey stays null and cancel stays false.
        /// </summary>
        private bool cancel;

        [DebuggerStepThrough]
        public RequestLicenseKeyEventArgs(long serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public long SerialNumber
        {
            [DebuggerStepThrough]
            get { return serialNumber; }
        }


        public string LicenseKey
        {
            [DebuggerStepThrough]
            get { return licenseKey; }
            [DebuggerStepThrough]
            set { licenseKey = value; }
        }

        public bool Cancel
        {
            [DebuggerStepThrough]
            get { return cancel; }
            [DebuggerStepThrough]
            set { cancel = value; }
        }
    }
}
