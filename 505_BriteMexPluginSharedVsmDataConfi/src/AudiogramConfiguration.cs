/*
 * Holds the audiogram limit check level, which is 1 until it is set.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public class AudiogramConfiguration : IAudiogramConfiguration
    {
        private int limitCheckLevel = 1;

        public int LimitCheckLevel { get => this.limitCheckLevel; set => this.limitCheckLevel = value; }
    }
}
