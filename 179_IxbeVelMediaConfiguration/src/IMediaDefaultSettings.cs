/*
 * Declares a read-only contract for supplying a default sound path.
 */
using IxbeVel.MediaConfiguration;

namespace IxbeVel.MediaConfiguration
{
    public interface IMediaDefaultSettings
    {
        string GetDefaultSoundPath { get; }
    }
}
