// Stand-in for the native GfxThreshold type library: the event interface of the Jalvetro threshold graph control (no event of it is handled).
namespace GfxThreshold
{
    public interface _IJalvetroThresholdEvents
    {
    }
}
