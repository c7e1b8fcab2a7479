namespace BriteMex.License
{
    /// <summary>
    /// Kinds of license that AddEncryptedLicense and Clear accept.
    /// </summary>
    public enum LicenseType
    {
        Software,
        Device,
        Mask,
        // Names 508 SparcRemDevice uses: the device's own licences, and the masking licences.
        Dongle = Device,
        Operation = Mask,
        // aud-logic: names 423 uses (other version)
        ENTITLEMENT = 12288, FEATURE = 12289,
        // aud-remote-calibration: the AURICAL's own licence, read from the device (546)
        AURICAL = Device,
        // aud-remote: the software licence kinds the remote audiometer (402) adds and clears
        Permanence = Software, Trial = Software, Temporary = Software
    }

    /// <summary>
    /// Selects which driver features a license applies to, used when the license is added before
    /// the software license.
    /// </summary>
    public enum LicenseFeatureGroup
    {
        AudiometerFeatures,
        PmmFeatures,
        // Named by 508 SparcRemDevice; it has no mask here, so a licence of this group is refused.
        Paid,
        // aud-logic: names 423 uses (other version)
        AudFeatureGroup = AudiometerFeatures,
        // aud-remote-calibration: the AURICAL audiometer's features (546)
        AURICAL = AudiometerFeatures,
        // aud-remote: the group the remote audiometer (402) adds its software licences with (no mask: a device licence of it is refused)
        NoChangeNeeded = 22760
    }
}
