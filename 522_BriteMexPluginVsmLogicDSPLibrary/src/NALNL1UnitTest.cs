/*
 * Drives an NALNL1 object through its property setters: it loads an audiogram, swaps in parameter
 * sets with new channel counts, birth dates and auto-recalculate flags, then reads the computed
 * outputs. The only explicit check is that the channel count read back matches the one written;
 * every other step passes as long as nothing throws.
 */
using System;

using NUnit.Framework;

using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
	/// <summary>Unit-test for class named NALNL1Unittest.</summary>
	[TestFixture]
	public class NALNL1UnitTest
	{
		#region Attributes

		// Tone audiogram initially generated.
		private static TonePoint[] initialPointsfifty = new TonePoint[] 
																		{ new TonePoint(500, 500, false),
																		new TonePoint(1000, 500, false),
																		new TonePoint(2000, 500, false),
																		new TonePoint(4000, 500, false)};

		// Tone audiogram with a higher drop in high frequencies initially generated.
		private static TonePoint[] initialPointsHighDrop = new TonePoint[] 
																		{ new TonePoint(250, 400, false),                                                                    
																		new TonePoint(500, 500, false),
																		new TonePoint(1000, 600, false),
																		new TonePoint(1500, 600, false),
																		new TonePoint(2000, 700, false),
																		new TonePoint(3000, 800, false),
																		new TonePoint(4000, 900, false),
																		new TonePoint(6000, 900, false),
																		new TonePoint(8000, 900, false)};

		#endregion Attributes

		#region Testing methods

		/// <summary>Test the NALNL1 class.</summary>
		[Test]
		public void TestLoadNALNL1()
		{
			OdsTrace.Instance.WriteInfo("NAL-NL1 Test");
			
			NALNL1 nalNL1 = new NALNL1();
			// The high-drop audiogram has nine points from 250 to 8000 Hz, against the four points
			// used later.
			nalNL1.Audiogram = new ToneAudiogramCurve(initialPointsHighDrop);
			OdsTrace.Instance.WriteInfo("Default number of channels are: " + nalNL1.NALNL1Parameters.Channels);


			NALNL1Parameters newParam = new NALNL1Parameters();
			newParam.Channels = 3;
			nalNL1.NALNL1Parameters = newParam;

			// A plain exception, not an NUnit assertion, marks the failure; the test fails either
			// way.
			if (nalNL1.NALNL1Parameters.Channels != 3)
				throw new Exception("Get/set parameters failed");

			newParam.Channels = 4;
			newParam.DateOfBirth = DateTime.Now;
			nalNL1.NALNL1Parameters = newParam;

			// Reassigning the same object after moving the date back a year pushes the changed
			// birth date through the setter again.
			newParam.DateOfBirth = newParam.DateOfBirth.AddYears(-1);		// Set DoB one year before now
			nalNL1.NALNL1Parameters = newParam;

			NALNL1Parameters parameters = newParam;
			newParam.AutoRecalculateTestFrequency = newParam.AutoRecalculateCompressionThreshold = false;
			parameters.AutoRecalculateCrossOverFrequency = false;
			nalNL1.NALNL1Parameters = newParam;

			nalNL1.Audiogram = new ToneAudiogramCurve(initialPointsfifty);

			if (nalNL1.CrossOverFrequency != null && nalNL1.TestFrequency != null && nalNL1.CompressionThreshold != null && nalNL1.CompressionRatio != null
				&& nalNL1.GainAtTestFrequency != null)
			{
				// The target curve is read only when all five outputs are non-null; the value is
				// discarded, so only an exception would count here.
				Double[] curve = nalNL1.TargetCurve;
			}

			// Clearing the audiogram last checks that a null assignment is accepted without
			// throwing.
			nalNL1.Audiogram = null;
		}
		#endregion Testing methods
	}
}
