// Stand-in for the native GfxAudiogramLib type library: the event interface of the Jalvetro audiogram graph control (no event of it is handled).
namespace GfxAudiogramLib
{
    public interface _IJalvetroAudiogramEvents
    {
    }
}
