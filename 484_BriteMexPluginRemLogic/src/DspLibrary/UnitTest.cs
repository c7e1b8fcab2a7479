/*
 * NUnit tests for the vocal effort correction. One checks fixed offsets at level 70 on 21- and
 * 161-point curves, and an explicit one writes the 21-point correction table for levels 50 to 90
 * dB to a text file.
 */
using System;
using System.IO;
using NUnit.Framework;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class UnitTest
	{
		[Test]
		public void TestVocalEffort()
		{
			Curve inputCurveR21 = new Curve(CurveTypes.Resolution.R21);
			Curve resultCurveR21 = new Curve(CurveTypes.Resolution.R21);
			inputCurveR21.cB[CurveTypes.R21.R21_12] = 700;
			inputCurveR21.cB[CurveTypes.R21.R21_13] = 500;
			// At level 70 the test expects +48 at R21_12 and +41 at R21_13; these depend on the
			// reference curves VocalEffortCalc reads.
			VocalEffortCalc.ApplyVocalEffort(inputCurveR21, resultCurveR21, 70);
			Assert.AreEqual(748, resultCurveR21.cB[CurveTypes.R21.R21_12]);
			Assert.AreEqual(541, resultCurveR21.cB[CurveTypes.R21.R21_13]);

			Curve inputCurveR161 = new Curve(CurveTypes.Resolution.R161);
			Curve resultCurveR161 = new Curve(CurveTypes.Resolution.R161);
			inputCurveR161.cB[CurveTypes.R161.R161_96] = 700;
			inputCurveR161.cB[CurveTypes.R161.R161_100] = 600;
			inputCurveR161.cB[CurveTypes.R161.R161_104] = 500;
			VocalEffortCalc.ApplyVocalEffort(inputCurveR161, resultCurveR161, 70);
			Assert.AreEqual(748, resultCurveR161.cB[CurveTypes.R161.R161_96]);
			// The 161-point expectations repeat the 21-point offsets at R161_96 and R161_104 and
			// expect +45 at R161_100 between them.
			Assert.AreEqual(645, resultCurveR161.cB[CurveTypes.R161.R161_100]);
			Assert.AreEqual(541, resultCurveR161.cB[CurveTypes.R161.R161_104]);
		
		}

		[Test]
		[Explicit]
		public void CreateVocalEffortCurvesAndWriteThemToFile()
		{
			StreamWriter outFile = File.CreateText(@"c:\Vocal Effort values.txt");

			string outputString = string.Format("Frequency:     ");
			foreach (CurveTypes.R21 point in (CurveTypes.R21[])Enum.GetValues(typeof(CurveTypes.R21)))
			{
				string tempString = string.Format("\t{0,5}", CurveTypes.R21toFrequency(point));
				outputString += tempString;
			}
			outFile.WriteLine(outputString);

			// Levels 50, 55, 60 and 90 lie outside the 61 to 85 range, so those rows are all
			// zeros.
			outFile.WriteLine(CreateCurveString(50));
			outFile.WriteLine(CreateCurveString(55));
			outFile.WriteLine(CreateCurveString(60));
			outFile.WriteLine(CreateCurveString(65));
			outFile.WriteLine(CreateCurveString(70));
			outFile.WriteLine(CreateCurveString(75));
			outFile.WriteLine(CreateCurveString(80));
			outFile.WriteLine(CreateCurveString(85));
			outFile.WriteLine(CreateCurveString(90));

			outFile.Close();
		}

		private string CreateCurveString(int level)
		{
			string tempString;
			IntVector21 vec = VocalEffortCalc.CalcVocalEffortCorrection(level);
			string result = string.Format("Level {0} dB: ", level);
			for (int i = 0; i < vec.Count; i++)
			{
				// Right-aligns each value in a five-character column after a tab, matching the
				// header row.
				tempString = string.Format("\t{0,5}", vec[i]);
				result += tempString;
			}
			return result;
		}
	}
}
