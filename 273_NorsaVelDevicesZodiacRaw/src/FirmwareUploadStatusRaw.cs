/*
 * Seven upload states, implicitly numbered 0 to 6 in the order listed.
 */
namespace NorsaVel.Devices.ZodiacRaw
{
    public enum FirmwareUploadStatusRaw
    {
        Started,
        Progress,
        Rebooting,
        StartingUp,
        Failed,
        Success,
        Unknown,
    }
}
