/*
 * Base for toggle commands. It passes a dummy value of 0 and no configuration to the base class,
 * and its sealed GetMeasurementSettings reads the device's current settings and lets the subclass
 * build the toggled settings from them.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Used for toggling commands, like toggle Intensity 1
    /// </summary>
    internal abstract class ToggleCommandBase : CPCommandBase<int>
    {
        protected abstract MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings);

        internal ToggleCommandBase(IAudioDevice audiometer, VirtualChannel? channel = null) : base(audiometer, 0, channel, null) { }

        protected sealed override MeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings currentMeasSettings;
            Audiometer.GetMeasurementSettings(out currentMeasSettings);

            return GetMeasurementSettings(currentMeasSettings);
        }
    }
}
