/*
 * Declares the settings for two special tests, DLI and MLD. Each has a channel-settings interface
 * that builds on the Inverse flag of ISpecialTestChannel.
 */
using System;

using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public interface IDLIChannelSettings : ISpecialTestChannel
	{
		TransducerSelection Transducer { get; set; }
		RoutingSelection Routing { get; set; }

		/// <summary>
		/// DLI steps use DLIModSize, not the StepSize used by SISI and MLD.
		/// </summary>
		DLIModSize StepSizeSpecialTest { get; set; }
	}

	public interface IDLIMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		IDLIChannelSettings Channel1 { get; }
		IDLIChannelSettings Channel2 { get; }
	}

	public interface IMLDChannelSettings : ISpecialTestChannel
	{
		TransducerSelection Transducer { get; set; }
	}

	public interface IMLDMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		MldPresentationMode MldPresentationMode { get; set; }

		/// <summary>
		/// Get-only for MLD, while DLI channels each carry a settable Routing.
		/// </summary>
		RoutingSelection Routing { get; }

		StepSize StepSizeSpecialTest { get; set; }

		bool Pulsed { get; set; }

		IMLDChannelSettings Channel1 { get; }
		IMLDChannelSettings Channel2 { get; }
	}
}
