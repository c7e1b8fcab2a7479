/*
 * Two toggle commands that derive new settings from the device's current ones: one flips the aided
 * condition on both channels, and the other flips pulsed presentation through a helper.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ToggleAided : ToggleCommandBase
    {
        internal ToggleAided(IAudioDevice audiometer) : base(audiometer, null) { }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            var measSettings = new MeasurementSettings(false);
            // Only channel 1's condition is read. Aided becomes UnaidedEar on both channels, and
            // any other value becomes Aided on both.
            if (currentMeasSettings.MeasCond.Condition1 == THICondition.Aided)
            {
                measSettings.MeasCond.Condition1 = measSettings.MeasCond.Condition2 = THICondition.UnaidedEar;
            }
            else
            {
                measSettings.MeasCond.Condition1 = measSettings.MeasCond.Condition2 = THICondition.Aided;
            }
            return measSettings;
        }
    }

    internal class TogglePulse : ToggleCommandBase
    {
        TM activeTM;
        internal TogglePulse(IAudioDevice audiometer, VirtualChannel? channel, IConfiguration config, TM activeTM) :base(audiometer, channel)
        {
            // The base constructor passes no configuration, so it is set here before any execution
            // reads it.
            this.Config = config;
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            // Both channels receive the same flag, taken from channel 1's present type (true when
            // it is not Continuous), whatever channel was given to the constructor.
            Logic.MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings, currentMeasSettings.MeasCond.PresentType1 != TPresentType.Continuous, this.activeTM, Channel.Ch1, Config);
            Logic.MeasurementSettingsHelper.SetDevicePulsedChanged(measSettings, currentMeasSettings.MeasCond.PresentType1 != TPresentType.Continuous, this.activeTM, Channel.Ch2, Config);
            return measSettings;
        }
    }
}
