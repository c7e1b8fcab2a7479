/*
 * NUnit round-trip tests for the IMC wire format. Each test builds an object, serializes it with
 * IMCCommandHandler.Serialize, reads it back with DeSerializeObject using the same flag, and
 * checks that the fields survived.
 */
namespace BriteMex.Plugin.Rem.Logic.IMC
{
	using System;
	using NUnit.Framework;

	[TestFixture]
	public class TestIMCTypes
	{
		[Test]
		public void TestImcCurve()
		{
			BriteMex.Plugin.Rem.ImcCurve inCurve = new BriteMex.Plugin.Rem.ImcCurve();

			inCurve.CurveCount = 2;
			inCurve.CurveResolution = BriteMex.Plugin.Rem.ImcCurveResolution.OneThird;
			for (int curveIdx = 0; curveIdx < inCurve.CurveLength; curveIdx++)
			{
				// The second curve is offset by 100, so swapped or misaligned curves give
				// different samples and fail the check.
				inCurve[0][curveIdx] = (Int16)curveIdx;
				inCurve[1][curveIdx] = (Int16)(curveIdx + 100);
			}

			// Serialize and DeSerializeObject must get the same flag value, or the round trip is
			// not comparing like with like.
			byte[] bytes = IMCCommandHandler.Serialize<BriteMex.Plugin.Rem.ImcCurve>(inCurve, false);

			BriteMex.Plugin.Rem.ImcCurve outCurve = IMCCommandHandler.DeSerializeObject<BriteMex.Plugin.Rem.ImcCurve>(bytes, false);

			// Resolution and length are compared first, then every sample of every curve is
			// compared one index at a time.
			Assert.AreEqual(inCurve.CurveLength, outCurve.CurveLength);
			Assert.AreEqual(inCurve.CurveResolution, outCurve.CurveResolution);
			for (int curveIdx = 0; curveIdx < inCurve.CurveCount; curveIdx++)
			{
				for (int curveSampIdx = 0; curveSampIdx < inCurve.CurveLength; curveSampIdx++)
				{
					Assert.AreEqual(inCurve[curveIdx][curveSampIdx], outCurve[curveIdx][curveSampIdx]);
				}
			}
		}

		[Test]
		public void TestImcSoundPresenterId()
		{
			BriteMex.Plugin.Rem.ImcSoundPresenterId soundPresenterIdOut = new BriteMex.Plugin.Rem.ImcSoundPresenterId();
			// Uses two different IDs for the A and B sides, so swapping the fields during
			// serialization would fail the checks. The strings are compared through ToString.
			BriteMex.Plugin.Rem.ImcSoundPresenterId soundPresenterIdSent = new BriteMex.Plugin.Rem.ImcSoundPresenterId
			{
				ActionSide = BriteMex.Plugin.Rem.ActionSide.Binaural,
				PresenterIdA = new BriteMex.Plugin.Rem.StringClass160("gedl", BriteMex.Plugin.Rem.EncodingCode.Windows1252),
				PresenterIdB = new BriteMex.Plugin.Rem.StringClass160("gedr", BriteMex.Plugin.Rem.EncodingCode.Windows1252),
			};

			// Do it
			byte[] bytes = IMCCommandHandler.Serialize<BriteMex.Plugin.Rem.ImcSoundPresenterId>(soundPresenterIdSent, false);
			BriteMex.Plugin.Rem.ImcSoundPresenterId soundPresenterIdReceived = IMCCommandHandler.DeSerializeObject<BriteMex.Plugin.Rem.ImcSoundPresenterId>(bytes, false);

			// Verify
			Assert.AreEqual(soundPresenterIdSent.ActionSide, soundPresenterIdReceived.ActionSide);
			Assert.AreEqual(soundPresenterIdSent.PresenterIdA.ToString(), soundPresenterIdReceived.PresenterIdA.ToString());
			Assert.AreEqual(soundPresenterIdSent.PresenterIdB.ToString(), soundPresenterIdReceived.PresenterIdB.ToString());
		}

	}
}
