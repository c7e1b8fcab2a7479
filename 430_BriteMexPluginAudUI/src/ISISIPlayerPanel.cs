using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The SISI player panel (SISIPlayerPanel): its device, the count and score it shows, the
    /// player buttons and the commands it raises.
    /// </summary>
    public interface ISISIPlayerPanel
    {
        event CommandEventHandler Command;

        IAudioDevice Device { set; }

        string TotalCount { get; set; }

        string TotalScore { get; set; }

        void PlayerCommandRequest(PlayerButtonID button);

        void UpdateControls(IMeasurementSettings meas, IDeltaMeasurementSettings delta);
    }
}
