/*
 * Turns stored measurement setups into per-stimulus processor setups. DP-gram setups yield one
 * DpOaeSetup per f2 frequency, and DP-IO setups yield one per level pair at a single test
 * frequency. In both, f1 is f2 divided by F2F1Ratio, so 2000 / 1.22 gives about 1639.3. TE and
 * SOAE setups each become a single processor setup.
 */
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public static class MeasurementSetupInterpreter
	{
		public static List<DpOaeSetup> GetDpOaeSetups(DpGramMeasurementSetup setup)
		{
			List<DpOaeSetup> dpOaeSetups = new List<DpOaeSetup>();

			if (setup.UseAdvandedFrequencySelection)
			{
				foreach (double frequency in setup.AdvancedFrequencySelection)
				{
					// Zero and NaN entries are skipped, so the list can be shorter than the
					// selection.
					if (frequency != 0 && !double.IsNaN(frequency))
					{
						var dpOaeSetup = new DpOaeSetup(frequency / setup.F2F1Ratio, frequency, setup.L1, setup.L2, setup.MaxLevelCorrection, 80);
						dpOaeSetups.Add(dpOaeSetup);        
					}
				}
			}
			else
			{
				List<double> f2Frequencies = FrequencyCalculator.GetF2Frequencies(setup.LowerFrequency, setup.UpperFrequency, setup.PointsPerOctave).ToList();
				foreach (double f2 in f2Frequencies)
				{
					var dpOaeSetup = new DpOaeSetup(f2 / setup.F2F1Ratio, f2, setup.L1, setup.L2, setup.MaxLevelCorrection, 80);
					dpOaeSetups.Add(dpOaeSetup);
				}

			}

			// Reversing after building keeps the same points but orders them from the highest f2
			// down.
			if (setup.SweepDirection == SweepDirection.HighToLow)
			{
				dpOaeSetups.Reverse();
			}

			return dpOaeSetups;
		}

		public static TeOaeClickSetup GetTeOaeSetup(TeMeasurementSetup teMeasurementSetup)
		{
			// StimulusDuration is scaled by 1e-6, so 80 becomes 0.00008. The period is the
			// reciprocal of SweepRate, so 50 gives 0.02.
			var processorTESetup = new TeOaeClickSetup()
			{
				Level_dB_peSPL = teMeasurementSetup.StimulusLevel,
				ClickLength_s = teMeasurementSetup.StimulusDuration * 1e-6,
				Period_s = 1.0 / teMeasurementSetup.SweepRate
			};

			return processorTESetup;
		}

		internal static SOAESetup GetSOAESetup(SeMeasurementSetup seMeasurementSetup)
		{
			// Period_s is always 1.0 here.
			var processorSeSetup = new SOAESetup()
			{
				Period_s = 1.0
			};

			return processorSeSetup;
		}

		public static List<DpOaeSetup> GetDpOaeSetups(DpIoMeasurementSetup setup)
		{
			List<DpOaeSetup> dpOaeSetups = new List<DpOaeSetup>();

			if (setup.SweepDirection == SweepDirection.LowToHigh)
			{
				int numberOfPoints = 0;

				// L1 and L2 step together, and the loop ends when either passes its maximum. With
				// L1 65–75 and L2 55–65, both in steps of 5, the pairs are (65,55), (70,60) and
				// (75,65).
				for (double l1 = setup.L1Minimum, l2 =  setup.L2Minimum; l1 <= setup.L1Maximum && l2 <= setup.L2Maximum;l1+=setup.L1Step, l2+=setup.L2Step)
				{
					var dpOaeSetup = new DpOaeSetup(setup.TestFrequency / setup.F2F1Ratio, setup.TestFrequency, l1, l2, setup.MaxLevelCorrection, 80);
					dpOaeSetups.Add(dpOaeSetup);

					numberOfPoints++;
				}
			}
			else
			{
				int numberOfPoints = 0;

				// Any direction other than LowToHigh walks down from the maxima with the same
				// steps.
				for (double l1 = setup.L1Maximum, l2 = setup.L2Maximum; l1 >= setup.L1Minimum && l2 >= setup.L2Minimum; l1 -=setup.L1Step, l2-=setup.L2Step)
				{
					var dpOaeSetup = new DpOaeSetup(setup.TestFrequency / setup.F2F1Ratio, setup.TestFrequency, l1, l2, setup.MaxLevelCorrection, 80);
					dpOaeSetups.Add(dpOaeSetup);

					numberOfPoints++;
				}
			}

			return dpOaeSetups;
		}
	}
}
