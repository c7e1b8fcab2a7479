namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    using BriteMex.Plugin.Immittance2.Configuration.Converters;

    /// <summary>
    /// An enumeration type converter of ReflexSignalType that offers the threshold stimuli: the
    /// tones and noises the reflex auto stimulus options have (250 Hz, 3 kHz and 6 kHz are hidden,
    /// as in the presentation order).
    /// </summary>
    internal class ThresholdStimulusTypeConverter : LocalEnumTypeConverter
    {
        public ThresholdStimulusTypeConverter()
        {
            Hide(ReflexSignalType.Freq250Hz);
            Hide(ReflexSignalType.Freq3kHz);
            Hide(ReflexSignalType.Freq6kHz);
        }
    }
}
