/*
 * Base for the commands that start a new audiogram action. Execute records the feature use and
 * calls CreateNewAudiogramAction with two flags fixed by the subclass constructor: whether to
 * build on the existing audiogram and whether to clear the device.
 */
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    internal abstract class NewAudiogramActionCommand : ServiceCommand
    {
        private readonly bool basedOnExistingAudiogram;
        private readonly bool clearDevice;

        protected NewAudiogramActionCommand(Logic.AudService service, bool basedOnExistingAudiogram, bool clearDevice)
            : base(service)
        {
            this.basedOnExistingAudiogram = basedOnExistingAudiogram;
            this.clearDevice = clearDevice;
        }

        public override void Execute()
        {
            TrackingAnalyst.Instance.TrackFeature("AudCmd.New Audiogram");

            service.CreateNewAudiogramAction(basedOnExistingAudiogram, clearDevice);
        }
    }
}
