
/*
 * Declares a setter taking an optional on/off flag for each of two channels.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    internal interface ISetChannelOn
    {
        void SetChannelOn(bool? channel1On, bool? channel2On);
    }
}
