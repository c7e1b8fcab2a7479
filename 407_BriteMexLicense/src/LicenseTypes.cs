namespace BriteMex.License
{
    /// <summary>
    /// Kinds of license that AddEncryptedLicense and Clear accept.
    /// </summary>
    public enum LicenseType
    {
        Software,
        Device,
        Mask
    }

    /// <summary>
    /// Selects which driver features a license applies to, used when the license is added before
    /// the software license.
    /// </summary>
    public enum LicenseFeatureGroup
    {
        AudiometerFeatures,
        PmmFeatures,
    }
}
