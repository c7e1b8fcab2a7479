namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// The Bluetooth driver reports its own scan error codes; the platform interface has its own
    /// set. No error is success there, and any driver error is the platform's unknown error.
    /// </summary>
    internal static class ScanErrorCodes
    {
        internal static ValdaVan.Modules.Common.BtSerial.Interface.ScanErrorCode ToPlatform(BriteMex.Drivers.ScanErrorCode code)
        {
            return code == BriteMex.Drivers.ScanErrorCode.NO_ERROR
                ? ValdaVan.Modules.Common.BtSerial.Interface.ScanErrorCode.NoFail
                : ValdaVan.Modules.Common.BtSerial.Interface.ScanErrorCode.UnknownError;
        }
    }
}
