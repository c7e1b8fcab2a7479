using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Base of every options group: copied from another instance with Initialize, cloned with Clone.
	/// </summary>
	public interface IBaseOptions : ICloneable
	{
		event EventHandler OptionsChanged;

		void Initialize(object initialObject);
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
	}

	public interface IAmtasMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		bool IncludeBoneConduction { get; set; }
	}

	public interface IBekesyMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		bool Pulsed { get; set; }

		FixedFrequencySteadyPulsed AvgHlAudiogram { get; set; }

		BekesyFreqControl FreqControl { get; set; }

		bool SwitchEarsAutomatically { get; set; }

		int Reversals { get; set; }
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
