/*
 * Uploads a five-point probe pressure calibration: the probe code, the five pressures in ascending
 * order, then each point's ADC reading divided by the main-unit ADC value.
 */
using System;
using System.Collections.Generic;

using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.Devices.ZodiacRaw;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PRESSURECAL_Command

	internal class PRESSURECAL_Command : AckReplyCommand
	{
		public PRESSURECAL_Command(ProbeType probeType, SortedDictionary<double, PressureData> pDataDict, double mainunitADC, int selectADC)
		{
			var cmdlist = new List<string>();
			cmdlist.Add("PRESSURECAL");                 // command name
			cmdlist.Add(probeType.ToFwString());

			if (pDataDict.Count != 5)
			{
				throw new ArgumentException("PRESSURECAL_Command called with wrong number of pressure");
			}
			foreach (var pData in pDataDict)
			{
				cmdlist.Add(pData.Key.ToFwString());
			}
			foreach (var pData in pDataDict)
			{
				double adc;
				// A selectADC of 1 picks ADC1 and any other value picks ADC2. ADC1 1200 over
				// mainunitADC 1000 sends 1.2, and a zero divisor gives Infinity or NaN.
				if (selectADC == 1)
				{
					adc = pData.Value.ADC1;
				}
				else
				{
					adc = pData.Value.ADC2;
				}
				cmdlist.Add((adc / mainunitADC).ToFwString());

			}
			BuildFwCommand(cmdlist);
		}
	}

	#endregion
}
