/*
 * Two nullable BSA presentation flags, set once through the constructor and read-only afterwards,
 * so an update needs a new instance.
 */
namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public class BSAConfiguration
    {
        public BSAConfiguration(bool? presentInBsaMode, bool? presentBsaMaskingThresholds)
        {
            PresentInBsaMode = presentInBsaMode;
            PresentBsaMaskingThresholds = presentBsaMaskingThresholds;
        }

        public bool? PresentInBsaMode { get; }

        public bool? PresentBsaMaskingThresholds { get; }
    }
}
