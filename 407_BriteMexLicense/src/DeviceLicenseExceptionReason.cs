using BriteMex.LowLevelUtility;

namespace BriteMex.License
{
    #region ************************ Licensing device exceptions **********************************

    /// <summary>
    /// Reasons a device license could not be used, including the user cancelling key entry.
    /// </summary>
    public enum DeviceLicenseExceptionReason
    {
	    NoKeyInLicenseFile,
	    EnteredKeyNotValid,
	    UserCancel,
	    // rem-489: the REM service interface's (489) names (no counterpart)
	    UnknownDevice = 53248,
    }

    #endregion   // Licensing device exceptions

}
