using System;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;

// All the interfaces and class used for options and configurations saving and loading
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public interface IPediatricChannel
	{
		bool Inverse { get; set; }
		Signal Signal { get; set; }
	}

	/// <summary>
	/// Pediatric test settings, including the VRA configuration.
	/// </summary>
	public interface IPediatricMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		IPediatricChannel Channel1 { get; }
		IPediatricChannel Channel2 { get; }

		Boolean Pulsed { get; set; }

		AidedCondition AidedCondition { get; set; }

		IVraConfiguration VraConfiguration { get; }
	}
}
