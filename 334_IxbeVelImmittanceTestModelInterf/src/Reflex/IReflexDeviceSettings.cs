using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using System.Collections.Generic;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    /// <summary>
    /// Settings for one reflex run, covering the threshold, decay and screening modes.
    /// </summary>
    public interface IReflexDeviceSettings : IDeviceSettings
    {
        /// <summary>
        /// The Ear used in the measurement
        /// </summary>
        Ear Ear { get; }

        /// <summary>
        /// Probe Tone Frequency
        /// </summary>
        int ProbeToneFrequency { get; }
        /// <summary>
        /// 0 - Contra insert
        /// 1 - Contra TDH
        /// 2 - Ipsi
        /// </summary>
        ReflexType ReflexType { get; }
        /// <summary>
        /// The timing phases of each stimulus presentation, in order: before, during, after, then
        /// the pause between presentations.
        /// </summary>
        double PreTime { get; }
        double StimTime { get; }
        double PostTime { get; }
        double PauseTime { get; }
        /// <summary>
        /// An array of actual signal types
        /// </summary>
        ReflexSignalType[] SignalTypes { get; }
        /// <summary>
        /// An array of device stimulus output configurations
        /// </summary>
        StimulusOutput[] DeviceStimulusOutputs { get; }

	    /// <summary>
	    /// The start level in dB SPL to use in threshold test
	    /// </summary>
	    double ThresholdStimulusStartLevel { get; }

        /// <summary>
        /// The start level in dB SPL to use in threshold test when noise is present
        /// </summary>
        double ThresholdStimulusStartLevelNoise { get; }

        /// <summary>
        /// The maximum level in dB SPL to use in threshold test
        /// </summary>
        double ThresholdStimulusMaxLevel { get; }

	    /// <summary>
	    /// The level in dB SPL to use in decay test
	    /// </summary>
	    double ManualDecayStimulusLevel { get; }

	    /// <summary>
	    /// The increment in dB from stimulus start level to max level in threshold test
	    /// </summary>
	    double StimulusIncrementLevel { get; }

	    /// <summary>
	    /// The criterion to define what step size deflection is used in threshold test (Mhos)
	    /// </summary>
	    double ReflexCriterion { get; }

        /// <summary>
        /// The screening start level for each signal type; a type with no entry has no start level
        /// here.
        /// </summary>
        Dictionary<ReflexSignalType, double> ReflexScreeningStartLevels { get; }
        
        /// <summary>
        /// The upper limit of screening presentations for each stimulus.
        /// </summary>
        int MaxNumberOfScreeningPresentations { get; }
        
        /// <summary>
        /// Clone this instance to an IReflexDeviceSettings
        /// </summary>
        /// <returns></returns>
        IReflexDeviceSettings TypedClone();
        /// <summary>
        /// The Threshold Verification type that should be made with this measurement
        /// </summary>
        ThresholdVerification DeviceThresholdVerification { get; }

        /// <summary>
        /// Selects the manual values such as ManualDecayStimulusLevel in place of the threshold
        /// stepping.
        /// </summary>
        bool UseManualSettings { get; }
        
        /// <summary>
        /// Builds the measuring conditions for the curve at the given index, with its own level and
        /// signal type.
        /// </summary>
        ReflexMeasCond ToReflexMeasCond(int index, double stimulusLevel, ReflexSignalType reflexSignalType);
        double TargetPressure { get; }
        bool UseThresholdContraPulsing { get; }
        /// <summary>
        /// The count comes from the start level given, so it changes when the noise start level is
        /// used in place of the plain one.
        /// </summary>
        int GetNumberOfStimulusLevels(double thresholdStimulusStartLevel);
        /// <summary>
        /// The decay level can change with how many measurements came before.
        /// </summary>
        double GetStimulusLevelForDecay(int numberOfPreviousMeasurements);
    }
}
