/*
 * Smooths successive FFT curves with a first-order recursive filter: each of the 161 points
 * becomes p times the kept value plus (1 - p) times the new input level, where p is the averaging
 * level's integer value divided by 1000. The first valid input, or the first after the kept curve
 * turns invalid, only seeds the kept curve. Invalid input leaves the state unchanged and returns
 * the kept curve as it is, which is null before any valid input. The fixture feeds constant curves
 * through the filter and logs how many 64-unit steps the output needs to fall from 820 to within 1
 * of 600.
 */
using System;
using System.Linq;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
	public class Averaging
	{
		private AveragingLevel averagingLevel;

		/// <summary>
		/// Converts an AveragingLevel to its weight of the previous output in 1/1000
		/// </summary>
		private static int ToInt(AveragingLevel enumValue)
		{
			// Each listed level maps to its own enum integer; any other value throws, so the
			// setter never stores an unlisted level.
			switch (enumValue)
			{
				case AveragingLevel.NoAveraging:
					return (int)AveragingLevel.NoAveraging;
				case AveragingLevel.MediumAveraging:
					return (int)AveragingLevel.MediumAveraging;
				case AveragingLevel.HighAveraging:
					return (int)AveragingLevel.HighAveraging;
				default:
					throw new ArgumentOutOfRangeException("Value is not an AveragingLevel");
			}
		}

		public AveragingLevel AveragingLevel
		{
			set
			{
				int av;
				av = ToInt(value);
				// Keeping the weight within 0..1000 keeps p within 0..1, so every output point
				// lies between the previous output and the input.
				if (av < 0 || av > 1000)
				{
					throw new ArgumentOutOfRangeException();
				}
				else
				{
					averagingLevel = value;
				}
			}

			get
			{
				return averagingLevel;
			}
		}

		private FftCurve FftAveragingCurve;

		public Averaging()
		{
			averagingLevel = AveragingLevel.NoAveraging;
		}

		public IFftCurve Filter(IFftCurve Input)
		{
			if (Input == null)
			{
				throw new ArgumentOutOfRangeException();
			}
			else
			{
				// An invalid input is skipped without touching the kept curve.
				if (Input.Valid == false)
				{
					return FftAveragingCurve;
				}
				// Seeding copies the input, so the first output equals the input whatever the
				// averaging level.
				if (FftAveragingCurve == null ||
					FftAveragingCurve.Valid == false)
				{
					FftAveragingCurve = new FftCurve();
					FftAveragingCurve.InitializeCurve(Input);
					return FftAveragingCurve;
				}
				// Example: the test expects 710 from a kept 820 and an input of 600 at
				// MediumAveraging, so p there is about one half.
				double p = ((double)ToInt(averagingLevel)/1000);
				int point;
				//Filter weight of the previous output is given in 1/1000
				for (point = 0; point < 161; point++)
				{
					// The cast truncates toward zero, and the input must provide all 161 points.
					FftAveragingCurve[point] = (int)(p * FftAveragingCurve[point] +
												 (1 - p) * Input[point].Level);
				}
			}
			return FftAveragingCurve;
		}
	}
		/// <summary>
		/// Unit test of the Averaging class.
		/// </summary>
		[NUnit.Framework.TestFixture]
		public class AveragingUnitTest
		{
			/// <summary>
			/// Function to test that the fft data for a given input equals the input value
			/// </summary>
			/// <param name="Curve">An input fft data structure</param>
			/// <param name="value">The value that output shall be equal to</param>
			private void TestFftEqualValue(IFftCurve Curve, int value)
			{
				int i;
				for (i = 0; i < 161; i++)
				{
					if (Curve[i].Level != value)
					{
						throw new Exception("Wrong output from averaging filter output should be "+value.ToString());
					}
				}
			}

			[NUnit.Framework.Test]
			public void TestAveraging()
			{
				OdsTrace.Instance.WriteInfo("Averaging Test running");
				Averaging AveragingObject = new Averaging();
				AveragingObject.AveragingLevel = AveragingLevel.NoAveraging;
				FftCurve TestCurve = new FftCurve();
				IFftCurve AveragedCurve = new FftCurve();
				int point;
				for (point = 0; point < 161; point++)
				{
					TestCurve[point] = 600; //Stim->FrInf dB SPL
				}

				// The first call seeds, so 600 comes back unchanged.
				AveragedCurve = AveragingObject.Filter(TestCurve);

				TestFftEqualValue(AveragedCurve, 600);
				for (point = 0; point < 161; point++)
				{
					TestCurve[point] = 820; //Stim->FrInf dB SPL
				}

				AveragedCurve = AveragingObject.Filter(TestCurve);

				TestFftEqualValue(AveragedCurve, 820);
				// The kept curve now holds 820.
				AveragingObject.AveragingLevel = AveragingLevel.MediumAveraging;
				for (point = 0; point < 161; point++)
				{
					TestCurve[point] = 600; //Stim->FrInf dB SPL
				}

				AveragedCurve = AveragingObject.Filter(TestCurve);

				TestFftEqualValue(AveragedCurve, 710);

				int loop;
				for (loop = 0; loop < 2; loop++)
				{
					int t;
					AveragingObject.AveragingLevel = AveragingLevel.NoAveraging;

					//Startup using 82 dB step input
					for (point = 0; point < 161; point++)
					{
						TestCurve[point] = 820; //Stim->FrInf dB SPL
					}

					AveragedCurve = AveragingObject.Filter(TestCurve);
					if (loop == 0)
					{
						AveragingObject.AveragingLevel = AveragingLevel.MediumAveraging;
					}
					else
					{
						AveragingObject.AveragingLevel = AveragingLevel.HighAveraging;
					}
					for (point = 0; point < 161; point++)
					{
						TestCurve[point] = 600; //Stim->FrInf dB SPL
					}

					t = 0;
					// Every loop iteration adds 64 to t, so t is 64 times the number of filter
					// calls needed to get within 1 of 600.
					while (AveragedCurve[0].Level > 600 + 1)
					{
						t = t + 64;
						AveragedCurve = AveragingObject.Filter(TestCurve);
					}

					if (loop == 0)
					{
						OdsTrace.Instance.WriteInfo("Setting time 12 dB fall at medium averaging: " + t.ToString());
					}
					else
					{
						OdsTrace.Instance.WriteInfo("Setting time 12 dB fall at high averaging: " + t.ToString());
					}
				}
				Console.WriteLine("Averaging test OK");
				OdsTrace.Instance.WriteInfo("Averaging Test OK");
			}
	}
}
