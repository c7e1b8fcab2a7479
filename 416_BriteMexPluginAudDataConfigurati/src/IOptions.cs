using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Can take over the values of another instance.
	/// </summary>
	public interface IInitializeable
	{
		void Initialize(object initialObject);
	}

	/// <summary>
	/// Base of every options group: copied from another instance with Initialize, cloned with Clone.
	/// </summary>
	public interface IBaseOptions : IInitializeable, ICloneable
	{
		event EventHandler OptionsChanged;
	}

	/// <summary>
	/// Measurement settings report which setting changed with an AudNotificationID.
	/// </summary>
	public interface IBaseMeasurementOptions : IBaseOptions
	{
		event EventHandler<EventArgs<AudNotificationID>> IdentifiedOptionChanged;
	}

	/// <summary>
	/// View options of one test view.
	/// </summary>
	public interface IBaseViewOptions : IBaseOptions
	{
	}

	public interface IAmtasViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
		bool ShowInstructionVideo { get; set; }
	}

	public interface IBekesyViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
		bool ShowFixedTest { get; set; }
	}

	public interface IPediatricViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
	}

	public interface ILoudnessScalingViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
		string NormDataFile { get; set; }
	}

	public interface IANLViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
	}

	public interface IABLBMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		ISpecialTestChannelSettings Channel1 { get; }
	}

	public interface IAmtasMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		bool IncludeBoneConduction { get; set; }

		IInteroctaveFrequencies InteroctaveFrequencies { get; }
	}

	public interface IBekesyMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		bool Pulsed { get; set; }

		FixedFrequencySteadyPulsed AvgHlAudiogram { get; set; }

		BekesyFreqControl FreqControl { get; set; }

		bool SwitchEarsAutomatically { get; set; }

		int Reversals { get; set; }

		IBekesyChannel Channel1 { get; }

		IBekesyChannel Channel2 { get; }

		IRange FrequencyRangeSelection { get; }

		IBekesyFreqSelections FreqSelections { get; }
	}

	public interface IBekesyChannel
	{
		bool Inverse { get; set; }

		TransducerSelection Transducer { get; set; }
	}

	/// <summary>
	/// The fixed frequencies the Bekesy test runs at, one flag per frequency.
	/// </summary>
	public interface IBekesyFreqSelections
	{
		int[] GetFrequencies();
	}

	public interface IANLMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		ANLMeasurementType MeasurementType { get; set; }

		int PresentationTime { get; set; }
	}

	/// <summary>
	/// Which insert phones, bone conductor and patient responder the audiometer has.
	/// </summary>
	public interface IAdvancedTransducerSetup
	{
		InsertPhoneSelection InsertPhone { get; set; }

		BoneConductorSelection BoneConductor { get; set; }

		PatientResponderSelection PatientResponder { get; set; }
	}
}
