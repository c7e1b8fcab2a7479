/*
 * Builds the TeSe model from an SE OAE curve container and an optional probe-fit by delegating to
 * TeSeParserBase with ParseMeasurementSetup as the setup converter. That converter casts the
 * shared setup to the plugin's SE setup and copies its fields into the interface SE setup. Along
 * the way it translates the stimulus correction and measurement mode enums through local switch
 * maps.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

/// <summary>
/// TModelId sets the aggregate id type of the resulting TeSe, so one parser serves any id type.
/// </summary>
public static class SeOaeParser<TModelId> where TModelId : AggregateId
{
	public static TeSe<TModelId> ParseSeOae(CurveContainer<TeSeOaeData> measurementContent, MeatalResponseData probefitContent)
	{
		// ParseMeasurementSetup is passed as a method group so the base can convert the setup
		// without knowing the SE type.
		return TeSeParserBase<TModelId>.ParseTeSe(measurementContent, probefitContent, ParseMeasurementSetup);
	}
	
	public static TeSeMeasurementSetup ParseMeasurementSetup(TeSeMeasurementSetupCommon measurementSetup)
	{
		// This is a direct cast, so a setup that is not an SE setup throws InvalidCastException.
		// The converter therefore fits SE data only.
		var se = (BriteMex.Plugin.Oae.Common.Types.SeMeasurementSetup)measurementSetup;
		
		// Arguments are positional and must follow the SeMeasurementSetup constructor's parameter
		// order.
		return new IxbeVel.Oae.TeSeModel.Interface.SeMeasurementSetup(
			se.Title,
			se.DeviceSerialNo,
			ParseStimulusCorrection(se.StimulusCorrection),
			se.MaxLevelCorrection,
			se.CalibrationDate,
			se.ArtifactRejectLevel,
			se.StimulusLevel,
			se.NoOfAcceptedSweeps,
			se.TimeoutEnabled,
			se.Timeout,
			se.SweepRate,
			se.StimulusDuration,
			ParseSpontaneousMeasurementMode(se.MeasurementMode)
		);
	}

	/// <summary>
	/// ECE, DS and SL map by name. Unknown, and any value not listed, becomes Unknown.
	/// </summary>
	private static IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection ParseStimulusCorrection(BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection teSeStimulusCorrection)
	{
		switch (teSeStimulusCorrection)
		{
			case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.ECE:
				return IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection.ECE;
			case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.DS:
				return IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection.DS;
			case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.SL:
				return IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection.SL;
			case BriteMex.Plugin.Oae.Common.Types.TeSeStimulusCorrection.Unknown:
			default:
				return IxbeVel.Oae.TeSeModel.Interface.TeSeStimulusCorrection.Unknown;
		}
	}
	
	/// <summary>
	/// Analog and Digital map across by name, and every other value becomes Unknown.
	/// </summary>
	private static IxbeVel.Oae.TeSeModel.Interface.SpontaneousMeasurementMode ParseSpontaneousMeasurementMode(BriteMex.Plugin.Oae.Common.Types.SpontaneousMeasurementMode spontaneousMode)
	{
		switch (spontaneousMode)
		{
			case BriteMex.Plugin.Oae.Common.Types.SpontaneousMeasurementMode.Analog:
				return IxbeVel.Oae.TeSeModel.Interface.SpontaneousMeasurementMode.Analog;
			case BriteMex.Plugin.Oae.Common.Types.SpontaneousMeasurementMode.Digital:
				return IxbeVel.Oae.TeSeModel.Interface.SpontaneousMeasurementMode.Digital;
			case BriteMex.Plugin.Oae.Common.Types.SpontaneousMeasurementMode.Unknown:
			default:
				return IxbeVel.Oae.TeSeModel.Interface.SpontaneousMeasurementMode.Unknown;
		}
	}
}
