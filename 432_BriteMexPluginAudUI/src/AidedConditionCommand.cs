/*
 * Pushes a new aided condition to the audiometer by building a partial settings object through the
 * shared helper. The active test mode decides whether the command may run. For controllable
 * devices Execute defers to the base command. For connected devices that cannot be controlled, it
 * sends only the speech measurement type part of the same settings.
 */
using System;

namespace BriteMex.Plugin.Aud.UI
{
    internal class AidedConditionCommand : CPCommandBase<AidedCondition>
    {
        #region constructors

        internal AidedConditionCommand(Logic.IAudioDevice audiometer, AidedCondition aidedCondition, VirtualChannel? channel, Data.Configuration.IConfiguration config, TM activeTM)
            : base(audiometer, aidedCondition, channel, config)
        {
            this.activeTM = activeTM;
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceAidedConditionChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion

        protected internal override bool CanExecute
        {
            get
            {
                // BekesyNoise, Sisi and ULL fall back to the base rule, and Speech may also run
                // when the device can set a speech measurement type; every other mode returns
                // false.
                if (activeTM == TM.BekesyNoise || activeTM == TM.Sisi || activeTM == TM.ULL)
                {
                    return base.CanExecute;
                }

                if (activeTM == TM.Speech)
                {
                    return base.CanExecute || this.Audiometer.DeviceCapabilities.CanSetSpeechMeasurementType;
                }

                return false;
            }
        }

        protected internal override void Execute()
        {
            if (Audiometer.DeviceCapabilities.CanBeControlled)
            {
                base.Execute();
            }
            else
            {
                // The cast throws InvalidCastException if the device does not implement
                // IMeasurementDevice; when the device is not connected nothing is sent.
                var device = (Logic.IMeasurementDevice)Audiometer;

                if (device.Connected)
                {
                    var measSettings = this.GetMeasurementSettings();
                    Audiometer.SetSpeechMeasurementType(new SpeechTypeMeasurementSettings(measSettings.MeasCond.SpeechMeasurementType,
                        measSettings.MeasCond.SpeechMeasurementSNRinDB,
                        measSettings.MeasCond.SpeechMeasurementSnrMode,
                        measSettings.MeasCond.Condition1,
                        measSettings.MeasCond.Index,
                        measSettings.MeasCond.SpeechStimulusSourceSelection));
                }
            }
        }

        #region private fields

        private TM activeTM;

        #endregion
    }
}
