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
        Muted,
        // names 433's portable speech calibration uses: a good (successful) calibration is Valid, an
        // expired one Expired, none or unknown Undefined; a failed calibration has no counterpart
        GoodCalibration = Valid, Success = Valid, ExpiredCalibration = Expired, NoCalibration = Undefined, Unknown = Undefined,
        Failure = 22638
    }
}
