/*
 * Maps a segment name to a list of capabilities. Quick Check and Diagnostic get fixed lists,
 * Clinical gets every value of the Capability enum, and any other string gets an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.FeatureLicense.Util;

namespace IxbeVel.Immittance.Zodiac.Interface
{
	public static class DemoCapabilities
	{
		// Supported capability segmentation
		public const string DeviceQuickCheckKey = "Quick Check";
		public const string DeviceDiagnosticKey = "Diagnostic";
		public const string DeviceClinicalKey = "Clinical";

		/// <summary>
		/// Matching is exact and case-sensitive, so "quick check" falls to the default branch. Each
		/// call builds a new list, so callers may change it freely.
		/// </summary>
		public static IList<Capability> GetCapabilities(string segment)
		{
			switch (segment)
			{
				case DeviceQuickCheckKey:
					return new List<Capability>{
						Capability.Tymp_Peak, 
						Capability.Reflex_Ipsi, 
						Capability.Tymp_RefData, 
						Capability.Tymp_Diagnostic, 
						Capability.Tymp_Tymp226, 
						Capability.Patient_Data, 
						Capability.ETF_Patient_Type
					};
				case DeviceDiagnosticKey:
					return new List<Capability>{
						Capability.Tymp_Peak, 
						Capability.Tymp_Rate,
						Capability.Reflex_Ipsi, 
						Capability.Reflex_Contra_JmpStart_0, 
						Capability.Reflex_Contra_JmpStart_25, 
						Capability.Reflex_Contra_JmpStart_50, 
						Capability.Reflex_Contra_JmpStart_75, 
						Capability.Tymp_RefData, 
						Capability.Tymp_Diagnostic, 
						Capability.Tymp_Tymp226, 
						Capability.Tymp_RefDataWithPressure, 
						Capability.Tymp_AllFrequencies, 
						Capability.Patient_Data,
						Capability.ETF_Tones,
						Capability.ETF_Eartip_Detection,
						Capability.ETF_Recording,
						Capability.ETF_Patient_Type,
						Capability.Reflex_TypePatterns
					};
				case DeviceClinicalKey:
					// Built from the enum at run time, so any member added to Capability is
					// included here without further change.
					return Enum.GetValues(typeof(Capability)).Cast<Capability>().ToList();
				default:
					return new List<Capability>();
			}
		}
	}
}
