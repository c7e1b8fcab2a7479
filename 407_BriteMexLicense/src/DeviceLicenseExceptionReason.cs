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
    }

    #endregion   // Licensing device exceptions

}
