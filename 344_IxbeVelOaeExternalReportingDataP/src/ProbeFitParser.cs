/*
 * Converts the plugin's meatal response into the OAE interface type. It maps the probe-fit status
 * enum case by case and passes every other field through in constructor order.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

public static class ProbeFitParser
{
	public static IxbeVel.Oae.Interface.MeatalResponse ParseMeatalResponse(BriteMex.Plugin.Oae.Common.Types.MeatalResponse meatalResponse)
	{
		// A null input yields null, so callers can pass an absent probe-fit straight through.
		if (meatalResponse != null)
		{
			// Arguments are positional, so their order must match the constructor's parameters;
			// several share a type and would not be flagged if swapped.
			var mr = new IxbeVel.Oae.Interface.MeatalResponse(ParseProbeFitStatus(meatalResponse.ProbeFitStatus), meatalResponse.EarCanalVolume,
				meatalResponse.Stimuluslevel, meatalResponse.TimeSpectrum, meatalResponse.TimeResolution,
				meatalResponse.FrequencyResolution, meatalResponse.FrequencySpectrum, meatalResponse.StartFrequency, meatalResponse.TimeSpectrumEndLive, meatalResponse.FrequencySpectrumEndLive);

			return mr;
		}
		
		return null;
	}
	
	/// <summary>
	/// NotAttempted, Successful and Failed map by name, and any other value maps to Unknown.
	/// </summary>
	private static IxbeVel.Oae.Interface.ProbeFitStatus ParseProbeFitStatus(BriteMex.Plugin.Oae.Common.Types.ProbeFitStatus probeFitStatus)
	{
		switch (probeFitStatus)
		{
			case BriteMex.Plugin.Oae.Common.Types.ProbeFitStatus.NotAttempted:
				return IxbeVel.Oae.Interface.ProbeFitStatus.NotAttempted;
			case BriteMex.Plugin.Oae.Common.Types.ProbeFitStatus.Successful:
				return IxbeVel.Oae.Interface.ProbeFitStatus.Successful;
			case BriteMex.Plugin.Oae.Common.Types.ProbeFitStatus.Failed:
				return IxbeVel.Oae.Interface.ProbeFitStatus.Failed;
		}
		
		return IxbeVel.Oae.Interface.ProbeFitStatus.Unknown;
	}
}
