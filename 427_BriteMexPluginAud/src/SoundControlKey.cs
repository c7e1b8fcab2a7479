namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Constants to define sound control keys
    /// </summary>
    public static class SoundControlKey
    {
        /// <summary>Portable calibration</summary>
        public const string PortableCalibration = "PortableCalibration";

        /// <summary>Lip read</summary>
        public const string LipRead = "LIPread";

        /// <summary>QuickSin</summary>
        public const string QuickSin = "QuickSin";

        /// <summary>Driver stream 1</summary>
        public const string DriverStream1 = "DriverStream1";

        /// <summary>Driver stream 2</summary>
        public const string DriverStream2 = "DriverStream2";

        /// <summary>Device</summary>
        public const string Device = "Device";
    }
}
