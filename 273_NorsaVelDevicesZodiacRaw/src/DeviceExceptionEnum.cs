/*
 * Four device-present failure cases, with implicit values 0 through 3 in the order listed.
 */
namespace NorsaVel.Devices.ZodiacRaw
{
    public enum DeviceExceptionEnum
    {
        DeviceIsPresentButInUse,
        DeviceIsPresentButInvalid,
        DeviceIsPresentButFailedUnknown,
        DeviceIsPresentButInvalidUsbDescriptor,
    }
}
