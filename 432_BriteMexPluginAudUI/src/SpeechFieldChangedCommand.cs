/*
 * Turns new speech field settings into a partial settings object. That object holds the index, the
 * speech measurement type and the transducer routing derived from the ear.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class SpeechFieldChangedCommand : CPCommandBase<FieldSettings>
    {
        #region constructors

        internal SpeechFieldChangedCommand(Logic.IAudioDevice audiometer, FieldSettings fieldSettings, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, fieldSettings, channel, config)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var newFieldSettings = this.TheNewValue;

            // Binaural and Right map to their own routing; every other ear state, Left included,
            // becomes Left routing.
            var selectedRouting = newFieldSettings.Ear
                == EarStates.Binaural ? RoutingSelection.Binaural :
                    newFieldSettings.Ear == EarStates.Right
                        ? RoutingSelection.Right
                        : RoutingSelection.Left;

            var ms = new MeasurementSettings(false)
            {
                MeasCond =
                {
                    Index = newFieldSettings.Index,
                }
            };

            Logic.MeasurementSettingsHelper.SetDeviceSpeechMeasurementTypeChanged(ms, newFieldSettings.MeasurementType,
                this.Config);

            // Routing is always applied to channel 1 in speech mode with no transducer given,
            // using the license control from the service instance.
            Logic.MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(ms, null, selectedRouting,
                Channel.Ch1, TM.Speech, this.Config,
                Logic.AudService.Instance.FeatureLicenseCntrl);

            return ms;
        }
    }
}
