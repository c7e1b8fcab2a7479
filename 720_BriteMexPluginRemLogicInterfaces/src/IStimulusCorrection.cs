using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The stimulus correction of the service interface, as its data handler (489) reads it.
    /// </summary>
    public interface IStimulusCorrection
    {
        StimulusCorrection GetStimulusCorrection();
    }
}
