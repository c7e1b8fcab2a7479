namespace BriteMex.Drivers
{
    /// <summary>
    /// The driver base's error texts, from AlligatorDeviceBaseErrors.resx.
    /// </summary>
    internal class AlligatorDeviceBaseErrors
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Drivers.AlligatorDeviceBaseErrors", typeof(AlligatorDeviceBaseErrors).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ConnectError
        {
            get { return ResourceManager.GetString("ConnectError", Culture); }
        }

        /// <summary>
        /// Format with the error code and its text.
        /// </summary>
        internal static string DeviceError
        {
            get { return ResourceManager.GetString("DeviceError", Culture); }
        }

        internal static string DeviceReplyTimeout
        {
            get { return ResourceManager.GetString("DeviceReplyTimeout", Culture); }
        }

        internal static string ErrorProcessingDeviceData
        {
            get { return ResourceManager.GetString("ErrorProcessingDeviceData", Culture); }
        }

        internal static string PortException
        {
            get { return ResourceManager.GetString("PortException", Culture); }
        }

        internal static string PortNotAvailable
        {
            get { return ResourceManager.GetString("PortNotAvailable", Culture); }
        }
    }
}
