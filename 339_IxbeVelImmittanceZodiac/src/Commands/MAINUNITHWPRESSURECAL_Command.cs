/*
 * Uploads a main-unit pressure calibration of exactly five points: the five pressures, then the
 * five ADC0 readings, the quoted operator id and the date.
 */
using System;
using System.Collections.Generic;
using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.Devices.ZodiacRaw;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region MAINUNITHWPRESSURECAL_Command

	internal class MAINUNITHWPRESSURECAL_Command : AckReplyCommand
	{
		public MAINUNITHWPRESSURECAL_Command(SortedDictionary<double, PressureData> pDataDict, string operatorId, DateTime date)
		{
			var cmdlist = new List<string>();
			cmdlist.Add("MAINUNITHWPRESSURECAL");                   // command name
			if (pDataDict.Count != 5)
			{
				throw new ArgumentException("MAINUNITHWPRESSURECAL_Command called with wrong number of pressure");
			}

			// SortedDictionary enumerates its keys in ascending order, so both loops emit the
			// pressures and their readings in matching order.
			foreach (var pData in pDataDict)
			{
				cmdlist.Add(pData.Key.ToFwString());
			}
			foreach (var pData in pDataDict)
			{
				// Convert.ToUInt16 rounds to the nearest integer and throws OverflowException
				// outside 0 to 65535.
				cmdlist.Add(Convert.ToUInt16(pData.Value.ADC0).ToString());
			}
			cmdlist.Add("\"" + operatorId + "\"");
			cmdlist.Add(date.ToFwDateString());
			BuildFwCommand(cmdlist);
		}
	}
	#endregion
}
