/*
 * Holds the tinnitus measurement settings singleton: level step size, frequency resolution, pulsed
 * mode and the signal type, with each setter reporting its own AudNotificationID. The Signal
 * setter accepts only values in LegalSignalValues, a list filled in the constructor, and throws
 * for anything else.
 */
using System;
using System.Collections;
using System.ComponentModel;

using BriteMex.Data.Audiogram; 
using BriteMex.Plugin.Aud.Data; 
using BriteMex.Utility; 


namespace BriteMex.Plugin.Aud.Data.Configuration		
{
    public class TinnitusMeasurementSettings: BaseOptionsSingleton<AudNotificationID, TinnitusMeasurementSettings>, ITinnitusMeasurementSettings
    {
        /// <summary>
        /// Allowed values for the Signal setter; being protected internal, it can be extended by
        /// code in this assembly or by derived classes. Field initializers run before the
        /// constructor body, so the list exists by the time it is filled.
        /// </summary>
        protected internal ArrayList LegalSignalValues = new ArrayList();
        public TinnitusMeasurementSettings()
            : base()
        {
            // Five noise colours plus SignalDefault (None) are accepted; including None lets the
            // property be set back to its default without being rejected.
            LegalSignalValues.Add(Signal.White);
            LegalSignalValues.Add(Signal.Green);
            LegalSignalValues.Add(Signal.Brown);
            LegalSignalValues.Add(Signal.Blue);
            LegalSignalValues.Add(Signal.Gray);
            // the default tone, which the audiometer reports back
            LegalSignalValues.Add(SignalDefault);
        }

        private const StepSize levelStepSizeDefault = StepSize.Five;
        private StepSize levelStepSize = levelStepSizeDefault;
        [DefaultValue(levelStepSizeDefault)]
        [GlobalizedProperty("StepSize", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public StepSize LevelStepSize
        {
            get
            {
                return levelStepSize;
            }
            set
            {
                SetAndNotify(ref levelStepSize, value, AudNotificationID._ID_TINNITUS_LEVEL_STEP_SIZE);
            }
        }

        private const FrequencyResolution frequencyResolutionDefault = FrequencyResolution.OneThird;
        private FrequencyResolution frequencyResolution = frequencyResolutionDefault;
        [TypeConverter(typeof(FrequencyResolutionEnumConverter))]
        [DefaultValue(frequencyResolutionDefault)]
        [GlobalizedProperty("FrequencyResolution", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyResolution FrequencyResolution
        {
            get
            {
                return frequencyResolution;
            }
            set
            {
                SetAndNotify(ref frequencyResolution, value, AudNotificationID._ID_TINNITUS_FREQUENCY_RESOLUTION);
            }
        }

        private const bool PulsedDefault = false;
        private bool pulsed = PulsedDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(PulsedDefault)]
        [GlobalizedProperty("Pulsed", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Pulsed
        {
            get
            {
                return pulsed;
            }
            set
            {
                SetAndNotify(ref pulsed, value, AudNotificationID._ID_TINNITUS_PULSED);
            }
        }

        private const Signal SignalDefault = Signal.None;
        /// <summary>
        /// The field starts at None directly, not through the setter, so no legality check runs at
        /// construction.
        /// </summary>
        private Signal signal = SignalDefault;

        /// <summary>
        /// The property is virtual, so a derived class can replace this getter and setter,
        /// including the check.
        /// </summary>
        [TypeConverter(typeof(TinnitusSignalEnumTypeConverter))]
		[DefaultValue(SignalDefault)]
		[GlobalizedProperty("TinnitusSignal", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public virtual Signal Signal
		{
			get
			{
				return signal;
			}
			set
			{
                // ArrayList.Contains compares the boxed enum values with Equals, so matching is by
                // value: Signal.Green passes, while a Signal value not added in the constructor
                // does not.
                if (LegalSignalValues.Contains(value))
                {
                    SetAndNotify(ref signal, value, AudNotificationID._ID_TINNITUS_SIGNAL_TYPE);
                }
                else
                {
                    // The rejected value is turned into text through the enum converter and placed
                    // into the localized IllegalValueString message; the exception's parameter
                    // name is left null.
                    string msg = string.Format(StringResource.IllegalValueString, ((NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString((Signal)(value)))));
                    throw new System.ArgumentOutOfRangeException(null, msg);
                }
            }
		}

        public override string ToString()
        {
            // Reports only the Pulsed setting, for example "Pulsed = False".
            return string.Format("Pulsed = {0}", Pulsed);
        }
    }
}
