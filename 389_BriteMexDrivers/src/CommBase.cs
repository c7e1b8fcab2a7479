namespace BriteMex.Drivers
{
    /// <summary>
    /// Base of the serial-port protocol drivers; holds the port settings that a protocol's
    /// settings class (e.g. VSMPacketSettings) derives from.
    /// </summary>
    public abstract class CommBase
    {
        /// <summary>Serial-port settings common to all protocols.</summary>
        public class CommBaseSettings
        {
        }
    }
}
