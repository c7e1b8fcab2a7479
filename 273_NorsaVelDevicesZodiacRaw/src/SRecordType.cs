/*
 * Four S-record kinds plus NotSRecord, numbered 0 to 4 in the order listed.
 */
namespace NorsaVel.Devices.ZodiacRaw
{
    public enum SRecordType
    {
        Header,
        Data,
        Count,
        Termination,
        NotSRecord,
    }
}
