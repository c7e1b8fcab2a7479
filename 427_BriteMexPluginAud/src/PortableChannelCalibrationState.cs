namespace BriteMex.Plugin.Aud
{
    /// <summary>Portable speech channel calibration state.</summary>
    public enum PortableChannelCalibrationState
    {
        /// <summary>The two values are not filled in.</summary>
        Undefined,
        /// <summary>Channel values are valid.</summary>
        Valid,
        /// <summary>Channel values are expired.</summary>
        Expired,
        /// <summary>One of the channels has been muted.</summary>
        Muted
    }
}
