namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// WMF SDK Error Codes (1)
    /// </summary>
    enum LicenseErrorCode : uint
    {
        /// <summary>
        /// HRESULT value, so the enum is uint to hold the high bit.
        /// </summary>
        E_LICENSE_REQUIRED = 0xC00D0BBE,
    }
}
