using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Used for Changing SNR, StimSource, SpeechMeasureType and Free Field Status
    /// </summary>
    internal abstract class SpeechMeasurementTypeBase<T> : CPCommandBase<T>
    {
        protected internal SpeechMeasurementTypeBase(IAudioDevice audiometer, T theNewValue, VirtualChannel? channel = null, IConfiguration config = null)
            : base(audiometer, theNewValue, channel, config)
        {
        }

        // Devices that cannot be controlled, such as printers, still need to sense the
        // speech measurement type, so a SetSpeechMeasurementType command is sent to them.
        protected internal override void Execute()
        {
            // Controllable devices take the full settings path; a device that is only connected
            // gets just the speech measurement type.
            if (Audiometer.DeviceCapabilities.CanBeControlled)
            {
                base.Execute();
            }
            else if (((IMeasurementDevice)Audiometer).Connected)
            {
                // the printer device is monitoring another device - audiometer or console - and
                // track the values of this device locally.
                // So we must allow for a Set() command here - else the printer would not sense the local change

                var mSettings = PrivateGetMeasurementSettings();

                Audiometer.SetSpeechMeasurementType(new SpeechTypeMeasurementSettings
                    (mSettings.MeasCond.SpeechMeasurementType,
                    mSettings.MeasCond.SpeechMeasurementSNRinDB,
                    mSettings.MeasCond.SpeechMeasurementSnrMode,
                    mSettings.MeasCond.Condition1, mSettings.MeasCond.Index, mSettings.MeasCond.SpeechStimulusSourceSelection));
            }
        }

        private MeasurementSettings PrivateGetMeasurementSettings()
        {
            // A null result becomes an empty settings object, so the fields read below are never
            // dereferenced on null.
            return GetMeasurementSettings() ?? new MeasurementSettings(false);
        }

        protected internal override bool CanExecute
        {
            get
            {
                //devices such as printers do not typically offer the full capabilities of a device,
                //so setting the speech measurement type is allowed on its own
                return base.CanExecute || Audiometer.DeviceCapabilities.CanSetSpeechMeasurementType;
            }
        }
    }
}
