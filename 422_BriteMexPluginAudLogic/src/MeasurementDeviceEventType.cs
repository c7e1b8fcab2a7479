namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The names of the audiometer's (IMeasurementDevice and its device scan) events, as 432's connect and scan
    /// commands attach to them by name.
    /// </summary>
    public enum MeasurementDeviceEventType
    {
        ConnectCompleted,
        FirmwareUpgradeAvailable,
        RequestLicenseKey,
        ScanCompleted,
        ScanProgressChanged
    }
}
