using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Oae.Common.Types;

namespace IxbeVel.Oae.ExternalReportingDataProvider;

public static class ProbeFitParser
{
	/// <summary>
	/// Null in gives null out, so a measurement without a matched probe fit can still be reported.
	/// </summary>
	public static Modules.Oae.Interface.MeatalResponse ParseMeatalResponse(Suite.Plugin.Oae.Common.Types.MeatalResponse meatalResponse)
	{
		if (meatalResponse != null)
		{
			var mr = new Modules.Oae.Interface.MeatalResponse(ParseProbeFitStatus(meatalResponse.ProbeFitStatus), meatalResponse.EarCanalVolume,
				meatalResponse.Stimuluslevel, meatalResponse.TimeSpectrum, meatalResponse.TimeResolution,
				meatalResponse.FrequencyResolution, meatalResponse.FrequencySpectrum, meatalResponse.StartFrequency, meatalResponse.TimeSpectrumEndLive, meatalResponse.FrequencySpectrumEndLive);

			return mr;
		}
		
		return null;
	}
	
	/// <summary>
	/// Any status not listed, including values added later, maps to Unknown instead of throwing.
	/// </summary>
	private static Modules.Oae.Interface.ProbeFitStatus ParseProbeFitStatus(Suite.Plugin.Oae.Common.Types.ProbeFitStatus probeFitStatus)
	{
		switch (probeFitStatus)
		{
			case Suite.Plugin.Oae.Common.Types.ProbeFitStatus.NotAttempted:
				return Modules.Oae.Interface.ProbeFitStatus.NotAttempted;
			case Suite.Plugin.Oae.Common.Types.ProbeFitStatus.Successful:
				return Modules.Oae.Interface.ProbeFitStatus.Successful;
			case Suite.Plugin.Oae.Common.Types.ProbeFitStatus.Failed:
				return Modules.Oae.Interface.ProbeFitStatus.Failed;
		}
		
		return Modules.Oae.Interface.ProbeFitStatus.Unknown;
	}
}
