/*
 * Computes NAL-NL2 target curves for each ear by calling an external native library through thin
 * wrappers over dllImports. Apply turns audiogram thresholds into 11-, 9- and 19-point arrays in
 * dB and corrects them to adult-equivalent values. It then loads measured or predicted REUG and
 * RECD values into the library and asks it for insertion, aided, coupler or MPO curves over 19
 * bands. StoreNalCurves converts those curves back to tenths of dB, writes them into the storage
 * record and stamps the record's public fitting details. Settings made through the setter wrappers
 * (gender, experience, adult/child, individual REUG and RECD) are not passed again to the gain
 * calls, so the order of calls in Apply and GetAdultEquivalentAudiogram matters. The value 999
 * (NalUndefined) and FftCurve1D.NO_INPUT both mark missing points and are passed through the
 * conversion helpers unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Modules.FftCurve.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using HlSplConverter = ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;

namespace BriteMex.Plugin.Rem.Logic
{
	//--------------------------------------------------------
	//					NAL_NL2 Target
	//--------------------------------------------------------
	public class NALNL2TargetRule : TargetRule
	{
		string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().ToString();

		#region Private constants

		private const string rspMissingAc = "NalMissingAc";
		private const string rspMissingBc = "NalMissingBc";
		private const string rspMissingRECD = "NalMissingRecd";
		private const string rspMissingREDD = "NalMissingRedd";
		private const string rspMissingREUG = "NalMissingReug";
		private const string rspUnsupportedMold = "NalUnsupportedMold";
		private const string rspNalError = "NalNalError";
		#endregion

		private const uint MaxCompressionChannels = 18;

		#region General constants
		//NAL_NL2 return values and defines
		public const int NalUndefined = 999;
		/// <summary>
		/// Lengths of the 9-, 19- and 11-point arrays exchanged with the library. The small helpers
		/// loop to these bounds rather than to each array's own Length, so a shorter array throws
		/// and a longer one is only partly touched.
		/// </summary>
		private const uint NalCurveLength9 = 9;
		private const uint NalCurveLength19 = 19;
		private const uint NalCurveLength11 = 11;
		private const int NL2index = 1;
		#endregion

		#region Private Fields
		/// <summary>
		/// Set by GetBirthDate as a packed year-month-day integer. Apply reads it at the
		/// GetREURindiv call, which depends on GetBirthDate having run just before in the same
		/// branch.
		/// </summary>
		private uint birthDate;
		/// <summary>
		/// Holds the return value of the most recent library wrapper. Each wrapper overwrites it
		/// and also returns it, so it never reflects more than the last call.
		/// </summary>
		private int resultInt;
		private double resultDouble;
		#endregion

		double[] Sm = new double[] { 57.7, 56.8, 60.2, 60.3, 59, 62.1, 62.1, 60.5, 56.8, 53.7, 53, 52, 48.7, 48.1, 46.8, 45.6, 44.5, 44.3, 43.7 };
		/// <summary>
		/// Band frequencies in Hz, in the same order as every 19-point array in this class. Apply
		/// compares them with the crossover frequencies to count which compression channel each
		/// band falls into.
		/// </summary>
		int[] Freqs19 = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };

		/// <summary>
		/// Registers the rule name and the native library path with the base class, then reads the
		/// library version into libraryVersion, which GetTargetVersionNumber reports later.
		/// </summary>
		public NALNL2TargetRule(Storage storage)
				: base("NAL-NL-2", new string[] { @"NALDeliveries\NAL-NL2.dll" },storage)
        {
			// Any exception from the version query is logged with the ErrNoDll text and swallowed.
			// Construction therefore still succeeds, and libraryVersion keeps whatever value it
			// held before.
			try
			{
				int major = 0, minor = 0;
				dllVersion(ref major, ref minor);
				libraryVersion.major = (ushort)major;
				libraryVersion.minor = (ushort)minor;
			}
			catch (Exception ex)
			{
				string err = StringResource.ErrNoDll;
				OdsTrace.Instance.WriteError(err + ":\n" + ex.ToString());
			}
        }


		#region Private Interface

		/// <summary>
		/// Adds a 9-point correction in place to an 11-point audiogram in tenths of dB. Positions
		/// 1-2 take src9[0-1] and positions 4-10 take src9[2-8]; positions 0 and 3 have no partner
		/// and end as NalUndefined. A point stays untouched when either side is NalUndefined:
		/// dst11[5]=400 with src9[3]=999 stays 400, while src9[3]=30 gives 430.
		/// </summary>
		private void AudAddD9(int[] dst11, int[] src9)
		{
			// Sets 0Hz to 999
			dst11[0] = NalUndefined;

			if (dst11[1] != NalUndefined && src9[0] != NalUndefined)
			{
				dst11[1] += src9[0];
			}

			if (dst11[2] != NalUndefined && src9[1] != NalUndefined)
			{
				dst11[2] += src9[1];
			}

			//Interpolate over 3kHz point 
			dst11[3] = NalUndefined;

			if (dst11[4] != NalUndefined && src9[2] != NalUndefined)
			{
				dst11[4] += src9[2];
			}

			if (dst11[5] != NalUndefined && src9[3] != NalUndefined)
			{
				dst11[5] += src9[3];
			}

			if (dst11[6] != NalUndefined && src9[4] != NalUndefined)
			{
				dst11[6] += src9[4];
			}

			if (dst11[7] != NalUndefined && src9[5] != NalUndefined)
			{
				dst11[7] += src9[5];
			}

			if (dst11[8] != NalUndefined && src9[6] != NalUndefined)
			{
				dst11[8] += src9[6];
			}

			if (dst11[9] != NalUndefined && src9[7] != NalUndefined)
			{
				dst11[9] += src9[7];
			}

			if (dst11[10] != NalUndefined && src9[8] != NalUndefined)
			{
				dst11[10] += src9[8];
			}

		}
		/// <summary>
		/// Subtracting counterpart of AudAddD9, with the same index pairing and the same rule that
		/// an undefined value on either side leaves the destination as it was. For example 300
		/// minus 45 gives 255.
		/// </summary>
		private void AudSubD9(int[] dst11, int[] src9)
		{
			// Sets 0Hz to 999
			dst11[0] = NalUndefined;

			if (dst11[1] != NalUndefined && src9[0] != NalUndefined)
			{
				dst11[1] -= src9[0];
			}

			if (dst11[2] != NalUndefined && src9[1] != NalUndefined)
			{
				dst11[2] -= src9[1];
			}

			//Interpolate over 3kHz point 
			dst11[3] = NalUndefined;

			if (dst11[4] != NalUndefined && src9[2] != NalUndefined)
			{
				dst11[4] -= src9[2];
			}

			if (dst11[5] != NalUndefined && src9[3] != NalUndefined)
			{
				dst11[5] -= src9[3];
			}

			if (dst11[6] != NalUndefined && src9[4] != NalUndefined)
			{
				dst11[6] -= src9[4];
			}

			if (dst11[7] != NalUndefined && src9[5] != NalUndefined)
			{
				dst11[7] -= src9[5];
			}
				
			if (dst11[8] != NalUndefined && src9[6] != NalUndefined)
			{
				dst11[8] -= src9[6];
			}
				
			if (dst11[9] != NalUndefined && src9[7] != NalUndefined)
			{
				dst11[9] -= src9[7];
			}
				
			if (dst11[10] != NalUndefined && src9[8] != NalUndefined)
			{
				dst11[10] -= src9[8];
			}
				
		}
		/// <summary>
		/// Fills the first nine entries with InitVal and leaves any further entries alone.
		/// </summary>
		private void D9Init(ref double[] D9, double InitVal)
		{
			int i;
			for (i = 0; i < NalCurveLength9; i++)
			{
				D9[i] = InitVal;
			}
		}
		/// <summary>
		/// Unlike AudAddD9, an undefined value on either side makes the result NalUndefined rather
		/// than keeping dst. For example dst 20 plus src 999 becomes 999, while 20 plus 5 gives 25.
		/// </summary>
		private void D9AddD9(double[] src, ref double[] dst)
		{
			for (int i = 0; i < NalCurveLength9; i++)
			{
				if (dst[i] != NalUndefined && src[i] != NalUndefined)
				{
					dst[i] += src[i];
				}
				else
				{
					dst[i] = NalUndefined;
				}
			}
		}
		/// <summary>
		/// Same undefined rule as D9AddD9, but subtracting: dst 20 minus src 5 gives 15, and an
		/// undefined value on either side gives NalUndefined.
		/// </summary>
		private void D9SubD9(double[] src, ref double[] dst)
		{
			for (int i = 0; i < NalCurveLength9; i++)
			{
				if (dst[i] != NalUndefined && src[i] != NalUndefined)
				{
					dst[i] -= src[i];
				}
				else
				{
					dst[i] = NalUndefined;
				}
			}
		}
		/// <summary>
		/// Drops positions 0 and 3 of an 11-point audiogram to form the 9-point order the library
		/// takes. This uses the same pairing as AudAddD9, so l[2] comes from Aud[4].
		/// </summary>
		private void I9FromAud(double[] Aud, ref double[] l)
		{
			l[0] = Aud[1];
			l[1] = Aud[2];
			l[2] = Aud[4];
			l[3] = Aud[5];
			l[4] = Aud[6];
			l[5] = Aud[7];
			l[6] = Aud[8];
			l[7] = Aud[9];
			l[8] = Aud[10];

		}
		/// <summary>
		/// Returns false at the first of the 19 entries that differs from the marker. It returns
		/// true only when all 19 match.
		/// </summary>
		private bool D19Empty(double[] d, double Empty)
		{
			for (int i = 0; i < NalCurveLength19; i++)
			{
				if (d[i] != Empty)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Maps a 19-point band index to its 9-point index: 3-&gt;0, 6-&gt;1, 9-&gt;2, 11-&gt;3,
		/// 12-&gt;4, 14-&gt;5, 15-&gt;6, 17-&gt;7 and 18-&gt;8; any other band gives -1. Against
		/// Freqs19 this pairs 250, 500, 1000, 1600, 2000, 3150, 4000, 6300 and 8000 Hz with the
		/// nine points.
		/// </summary>
		private int D9Index(int i)
		{
			switch (i)
			{
				case 3: return 0;
				case 6: return 1;
				case 9: return 2;
				case 11: return 3;
				case 12: return 4;
				case 14: return 5;
				case 15: return 6;
				case 17: return 7;
				case 18: return 8;
				default: return -1;
			}

		}
		/// <summary>
		/// Widens the byte to int and writes it into each of the 19 entries.
		/// </summary>
		private void B19Init(ref int[] d, Byte Init)
		{
			for (int i = 0; i < NalCurveLength19; i++)
			{
				d[i] = (int)Init;
			}
		}
		/// <summary>
		/// Writes the same int into each of the 19 entries. Apply uses it to mark every band
		/// NalUndefined and later to start every band at channel 1.
		/// </summary>
		private void L19Init(ref int[] d, int Init)
		{
			for (int i = 0; i < NalCurveLength19; i++)
			{
				d[i] = Init;
			}
		}
		private void D19Init(ref double[] D19, double InitVal)
		{
			for (int i = 0; i < NalCurveLength19; i++)
			{
				D19[i] = InitVal;
			}
		}
		/// <summary>
		/// Rounds nine doubles into an 11-point int audiogram with Convert.ToInt32, which rounds
		/// halves to even, so 2.5 gives 2. Positions 0 and 3 receive -32767, the value
		/// FinalACArray11Fitting treats as missing.
		/// </summary>
		private void ConvertToAud11(ref int[] Aud11, double[] Aud9)
		{
			Aud11[0] = -32767; //0 Hz
			Aud11[1] = Convert.ToInt32(Aud9[0]); //250
			Aud11[2] = Convert.ToInt32(Aud9[1]); //500
			Aud11[3] = -32767; //3k
			Aud11[4] = Convert.ToInt32(Aud9[2]); //2k
			Aud11[5] = Convert.ToInt32(Aud9[3]); //3k
			Aud11[6] = Convert.ToInt32(Aud9[4]); //4k
			Aud11[7] = Convert.ToInt32(Aud9[5]); //~6k
			Aud11[8] = Convert.ToInt32(Aud9[6]); //8k
			Aud11[9] = Convert.ToInt32(Aud9[7]); //~11k
			Aud11[10] = Convert.ToInt32(Aud9[8]); //~16k
		}
		/// <summary>
		/// Fills the three 11-point arrays in place; the ref arguments only rebind local
		/// parameters. When bone conduction is not used, the BC array is built from the
		/// air-conduction thresholds, so both arrays then hold the same values.
		/// </summary>
		private void ConvertToLongAud(double[] AcThreshold, double[] BcThreshold, double[] AcOtherThreshold, 
			bool useBoneCond, int[] AClong, int[] BClong, int[] ACother)
		{
			ConvertToAud11(ref AClong, AcThreshold);

			if (useBoneCond)
			{
				ConvertToAud11(ref BClong, BcThreshold);
			}
			else
			{
				ConvertToAud11(ref BClong, AcThreshold);
			}
			ConvertToAud11(ref ACother, AcOtherThreshold);
		}

		/// <summary>
		/// Converts an 11-point array in place from tenths of dB to dB, so 455 becomes 45.5. The
		/// missing marker -32767 becomes 999 (NalUndefined).
		/// </summary>
		private void FinalACArray11Fitting(double[] inputArray)
		{
			for (int i = 0; i < inputArray.Length; i++)
			{
				if (inputArray[i] != -32767)
				{
					inputArray[i] = inputArray[i] / 10;
				}
				else
				{
					inputArray[i] = 999;
				}
			}
			// Position 0 is forced to 999 after the loop, whatever value it held.
			inputArray[0] = 999;
		}

		/// <summary>
		/// Boy maps to Male, Girl to Female and Unknown to Unknown; any other Gender value throws.
		/// Every method here that sets the library gender goes through this mapping, so an unmapped
		/// value aborts that whole call.
		/// </summary>
		private BriteMex.Plugin.Rem.DataTypes.NalNl2Gender GetNALNL2Gender(FittingDetailsSettings fittingDetails)
		{
			switch(fittingDetails.ClientGender)
			{
				case IxbeVel.MeasurementMetaData.Interface.Gender.Boy:
					return BriteMex.Plugin.Rem.DataTypes.NalNl2Gender.Male;
				case IxbeVel.MeasurementMetaData.Interface.Gender.Girl:
					return BriteMex.Plugin.Rem.DataTypes.NalNl2Gender.Female;				
				case IxbeVel.MeasurementMetaData.Interface.Gender.Unknown:
					return BriteMex.Plugin.Rem.DataTypes.NalNl2Gender.Unknown;
				default:
					throw new System.Exception("Unknown Gender value");
			}
		}
		#endregion

		/// <summary>
		/// Fills target curves in the storage records and always returns null. It first prepares
		/// thresholds and REUG/RECD arrays for both ears. Then, for each selected ear, it builds
		/// adult-equivalent 9-point audiograms, sets up channels and compression, and asks the
		/// library for target curves (TARGET_IL, TARGET and predicted REAR) or for MPO, depending
		/// on calculationType. level_dB_ is the input level in dB for each ear.
		/// </summary>
		public override string Apply(Dictionary<BriteMex.Plugin.Rem.DataTypes.Ear, int> level_dB_,
													IAudiogramCurveSetPair audiogramData, Storage.RecordEntry leftRecord,
													Storage.RecordEntry rightRecord,
													Dictionary<Ear, Curve> appliedReugCurves,
													Dictionary<Ear, Curve> appliedRecdCurves,
													CalculationType calculationType,
													ref ToneAudiogramCurve predictedUclLeft,
													ref ToneAudiogramCurve predictedUclRight,
													int curveId,
													FittingDetailsSettings fittingDetails,
													Dictionary<Ear, Curve> signalSpectrums,

													EarStates measurementEar,
													ILoudnessScalingDataSetPair loudnessScalingData)
		{
			// Per-ear working arrays: Ba and BaOther are 11-point air-conduction audiograms, Bb is
			// the 11-point bone-conduction audiogram, and REUG11 and RECD19 are sized to 19
			// points.
			Dictionary<Ear, double[]> _Audiogram_Bb = new Dictionary<Ear, double[]>();
			Dictionary<Ear, double[]> _Audiogram_Ba = new Dictionary<Ear, double[]>();
			Dictionary<Ear, double[]> _Audiogram_BaOther = new Dictionary<Ear, double[]>();
			Dictionary<Ear, double[]> REUG11 = new Dictionary<Ear, double[]>();
			Dictionary<Ear, double[]> REUG9 = new Dictionary<Ear, double[]>();
			// These flags hold the return value of MapCurve for the REUG and RECD curves. True
			// sends the later steps down the 9-point setter paths.
			Dictionary<Ear, bool> _HasBoneConductionReug = new Dictionary<Ear, bool>();
			Dictionary<Ear, bool> _HasAcReug = new Dictionary<Ear, bool>();
			Dictionary<Ear, bool> _HasAcThreshold = new Dictionary<Ear, bool>();
			Dictionary<Ear, double[]> RECD9 = new Dictionary<Ear, double[]>();
			Dictionary<Ear, double[]> RECD19 = new Dictionary<Ear, double[]>();
			double[] ac9 = new double[NalCurveLength9];
			double[] bc9 = new double[NalCurveLength9];
			double[] acOther9 = new double[NalCurveLength9];
			double[] results19 = new double[NalCurveLength19];
			int[] calcChannels19 = new int[NalCurveLength19];
			int[] centerFreq = new int[NalCurveLength19];
			double[] comp = new double[NalCurveLength19];
			// Output buffers for the library's input/output curve calls. Apply reads entry level
			// minus 40 of aidedThreshold, to match the start level of 40 passed to those calls.
			double[] aidedThreshold = new double[100];
			double[] aidedThresholdUnlimited = new double[100];
			double[] Speech_o_Gram = new double[20];
			// Both maps start true for each ear and are not changed in this method, so the mode
			// checks that read them always pass.
			Dictionary<Ear, bool> useMethodA = new Dictionary<Ear, bool>()
			{
				[Ear.LEFT] = true, 
				[Ear.RIGHT] = true
			};
			Dictionary<Ear, bool> useMethodB = new Dictionary<Ear, bool>()
			{
				[Ear.LEFT] = true, 
				[Ear.RIGHT] = true
			};
			// Defaults set before the ear loops. calcChannels19, centerFreq and comp are
			// reinitialised again inside the loop before the library reads them.
			for (int i = 0; i < NalCurveLength19; i++)
			{
				calcChannels19[i] = 0;
				centerFreq[i] = 1;
				comp[i] = 0.0;
			}
			// Each ear gets fresh arrays, so nothing carries over from an earlier Apply call.
			foreach (Ear e in Types.EarValues)
			{
				_Audiogram_Bb[e] = new double[11];
				_Audiogram_Ba[e] = new double[11];
				_Audiogram_BaOther[e] = new double[11];
				REUG9[e] = new double[NalCurveLength9];
				REUG11[e] = new double[NalCurveLength19];
				RECD9[e] = new double[NalCurveLength9];
				RECD19[e] = new double[NalCurveLength19];
			}

			// Library-wide settings are made once for both ears, before any REUG, RECD or gain
			// call. The adult/child argument is passed as 2 together with the client's packed
			// birth date.
			SetAdultChild(2, (int)GetBirthDate(fittingDetails));

			SetExperience((int)fittingDetails.NalNl2Experience);

			SetCompSpeed((int)fittingDetails.NalNl2CompSpeed);
			SetTonalLanguage((int)fittingDetails.NalNl2Language);

			SetGender((int)GetNALNL2Gender(fittingDetails));
			
			foreach (Ear ear in Types.EarValues)
			{
				BriteMex.Plugin.EarStates earState = (ear == Ear.LEFT) ? EarStates.Left : EarStates.Right;
				Ear oppositeEar = ear == Ear.LEFT ? Ear.RIGHT : Ear.LEFT;

				_HasBoneConductionReug[ear] = false;
				_HasAcReug[ear] = false;

				// InterpolateHtl2Array11HACK fills the 11-point array and reports whether
				// air-conduction thresholds exist. That flag later decides whether the LPP gain
				// paths and the predicted REAR run at all.
				_HasAcThreshold[ear] = TargetRule.InterpolateHtl2Array11HACK(audiogramData[earState][Shared.Vsm.Types.AudiogramCurveType.AirConductionThreshold], _Audiogram_Ba[ear], false);
				FinalACArray11Fitting(_Audiogram_Ba[ear]);

				// This ear's thresholds go into the opposite ear's BaOther slot. After the loop,
				// each ear's BaOther therefore holds the other ear's audiogram, which the library
				// receives as its ACother input.
				TargetRule.InterpolateHtl2Array11HACK(audiogramData[earState][Shared.Vsm.Types.AudiogramCurveType.AirConductionThreshold], _Audiogram_BaOther[oppositeEar], false);
				FinalACArray11Fitting(_Audiogram_BaOther[oppositeEar]);

				// With bone conduction enabled, FixupAirBoneGapForNal builds the BC audiogram and
				// FinalACArray11Fitting scales it to dB. Otherwise every BC point is NalUndefined.
				if(fittingDetails.NalNl2UseBoneConduction == true)
				{
					FixupAirBoneGapForNal(_Audiogram_Ba[ear], 
						audiogramData[earState][Shared.Vsm.Types.AudiogramCurveType.BoneConductionThreshold], 
						_Audiogram_Bb[ear], 
						false);
					FinalACArray11Fitting(_Audiogram_Bb[ear]);
				}
				else
				{
					for (int i = 0; i < NalCurveLength11; i++)
					{
						_Audiogram_Bb[ear][i] = NalUndefined;
					}
				}

				// MapCurve converts the applied REUG and RECD curves into 9- and 19-point arrays
				// in dB. Its result is true only for a 161-resolution curve laid out as 11 points.
				// A null curve dictionary passes null to MapCurve.
				_HasBoneConductionReug[ear] = MapCurve(appliedReugCurves == null? null : appliedReugCurves[ear], REUG9[ear], REUG11[ear]);

				_HasAcReug[ear] = MapCurve(appliedRecdCurves == null ? null : appliedRecdCurves[ear], RECD9[ear], RECD19[ear]);
			}

			// Second pass: computes and stores results only for ears that pass the filters below.
			foreach (Ear ear in Types.EarValues)
			{
				// Only the requested ear is processed, unless measurementEar is Current, in which
				// case both ears are.
				if (Types.ToEarStates(ear) != measurementEar && measurementEar != EarStates.Current)
				{
					continue;
				}

				// An ear with no visible air-conduction points is skipped, and its record keeps
				// its previous curves.
				if (!((IToneAudiogramCurve)audiogramData[Types.ToEarStates(ear)][Shared.Vsm.Types.AudiogramCurveType.AirConductionThreshold]).AnyVisiblePoints)
				{
					continue;
				}

				Storage.RecordEntry record = ear == Ear.LEFT ? leftRecord : rightRecord;

				// A missing record or a negative ID leaves nowhere to store results, so the ear is
				// skipped.
				if (record == null || record.ID < 0)
				{
					continue;
				}

				if (record != null)
				{
					// With a signal spectrum for this ear, a clone of the NAL-NL2 input settings
					// records the spectrum and the level in tenths of dB (65 dB becomes 650), so
					// the shared settings object is not changed. Otherwise the record is given the
					// shared settings object itself.
					if (signalSpectrums != null && signalSpectrums[ear] != null)
					{
						var fittingDetailsNL2 = (Data.FittingDetails_200_5.FittingDetailsNalNl2)fittingDetails.NalNl2InputParams.Clone();
						fittingDetailsNL2.SignalSpectrum.SetCurve((Curve)signalSpectrums[ear]);
						fittingDetailsNL2.PresentedLevelRms = (int)(level_dB_[ear] * 10);
						record.FittingDetails = fittingDetailsNL2;
					}
					else
					{
						record.FittingDetails = fittingDetails.NalNl2InputParams;
					}
				}

				// Copies of the REAR and TARGET curves are taken before ClearTargets, so the
				// spectrum fallback below reads the values the record held on entry.
				Curve measurementFttEl = (Curve)record.Measurement[Data.StateStore.StorageCurveType.REAR].Clone();
				Curve measurementCoupler = (Curve)record.Measurement[Data.StateStore.StorageCurveType.TARGET].Clone();

				TargetRule.ClearTargets(record);

				// Once the record holds a measured level, its own fitting mode replaces the
				// configured one.
				Types.FittingMode dispMode = fittingDetails.FittingMode;

				if ((record != null) && (record.MeasuredLevel != FftCurve1D.NO_INPUT))
				{
					dispMode = record.FittingMode;
				}

				if (dispMode != Types.FittingMode.RealEar || useMethodA[ear])
				{
					if (dispMode != Types.FittingMode.Coupler || useMethodB[ear])
					{
						// REUG goes into the library. A curve that MapCurve reported as 11-point
						// goes in through its 9-point form, which SetREURindiv9 interpolates to 19
						// points. Otherwise the 19-point form goes in. An empty or absent curve
						// falls back to the library's predicted 19-point REUG.
						if (_HasBoneConductionReug[ear])
						{
							if (appliedReugCurves != null && !CurveHelpers.IsCurveEmpty(REUG9[ear], NalUndefined))
							{
								SetREURindiv9(REUG9[ear], 1, (int)GetBirthDate(fittingDetails), (int)fittingDetails.NalNl2Orientation,
									(int)fittingDetails.NalNl2ReferencePosition);
							}
							else
							{
								OdsTrace.Instance.WriteVerbose("REUG: NALNl2TargetRule.Apply() defaulting to Predicted 9 point REUG.");
								SetREURindiv(GetPredictedReug19(fittingDetails), 1, (int)GetBirthDate(fittingDetails),
									(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);
							}
							// Reads the REUG now held by the library back into REUG11, so the
							// insertion and aided conversions below can use it band by band.
							GetREURindiv(REUG11[ear], 1, (int)this.birthDate, (int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);
						}
						else
						{
							if (appliedReugCurves != null && !CurveHelpers.IsCurveEmpty(REUG11[ear], NalUndefined))
							{
								SetREURindiv(REUG11[ear], 1, (int)GetBirthDate(fittingDetails), (int)fittingDetails.NalNl2Orientation,
									(int)fittingDetails.NalNl2ReferencePosition);
							}
							else
							{
								OdsTrace.Instance.WriteVerbose("REUG: NALNl2TargetRule.Apply() defaulting to Predicted 19 point REUG.");
								// The predicted REUG replaces REUG11, so the later subtractions
								// use the same values the library was given.
								REUG11[ear] = GetPredictedReug19(fittingDetails);
								SetREURindiv(REUG11[ear], 1, (int)GetBirthDate(fittingDetails),
									(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);
							}
						}

						// RECD follows the same pattern: the 9-point or 19-point setter is chosen
						// by the MapCurve result, and the predicted RECDh is used when the curve
						// is empty or absent.
						if (_HasAcReug[ear])
						{
							if (appliedRecdCurves != null && !CurveHelpers.IsCurveEmpty(RECD9[ear], NalUndefined))
							{
								SetRECDh_indiv9_NL2(RECD9[ear], fittingDetails);
							}
							else
							{
								OdsTrace.Instance.WriteVerbose("RECD: NALNl2TargetRule.Apply() defaulting to Predicted 9 point RECD.");
								SetRECDh_indiv_NL2(GetPredictedRecdh19(fittingDetails), fittingDetails);
							}
						}
						else
						{
							if (appliedRecdCurves != null && !CurveHelpers.IsCurveEmpty(RECD19[ear], NalUndefined))
							{
								SetRECDh_indiv_NL2(RECD19[ear], fittingDetails);
							}
							else
							{
								OdsTrace.Instance.WriteVerbose("RECD: NALNl2TargetRule.Apply() defaulting to Predicted 19 point RECD.");
								RECD19[ear] = GetPredictedRecdh19(fittingDetails);
								SetRECDh_indiv_NL2(RECD19[ear], fittingDetails);
							}
						}

						// With in-situ RECD, the measured RECD curve is withheld from the
						// adult-equivalent step. That step then loads the RECDt the library
						// returns for defValues 0.
						bool useInSitu = fittingDetails.AppliedRecd.AppliedRecd == BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.InSitu;
						

						//Order or next step calx is importance as is inplace modify
						_Audiogram_Bb[ear] = ToBb(GetAdultEquivalentAudiogram(ToCb(_Audiogram_Bb[ear]), fittingDetails, appliedReugCurves == null ? null : appliedReugCurves[ear], appliedRecdCurves == null || useInSitu ? null : appliedRecdCurves[ear]));
						_Audiogram_Ba[ear] = ToBb(GetAdultEquivalentAudiogram(ToCb(_Audiogram_Ba[ear]), fittingDetails, appliedReugCurves == null ? null : appliedReugCurves[ear], appliedRecdCurves == null || useInSitu ? null : appliedRecdCurves[ear]));
						_Audiogram_BaOther[ear] = ToBb(GetAdultEquivalentAudiogram(ToCb(_Audiogram_BaOther[ear]), fittingDetails, appliedReugCurves == null ? null : appliedReugCurves[ear], appliedRecdCurves == null || useInSitu ? null : appliedRecdCurves[ear]));

						// The 9-point forms drop positions 0 and 3 of each 11-point audiogram.
						I9FromAud(_Audiogram_Ba[ear], ref ac9);
						I9FromAud(_Audiogram_Bb[ear], ref bc9);
						I9FromAud(_Audiogram_BaOther[ear], ref acOther9);

						// calcChannels19 is handed to the crossover call filled with NalUndefined
						// and is rebuilt below from the crossover frequencies it returns.
						L19Init(ref calcChannels19, NalUndefined);

						// crossOver holds one more entry than there are channels. Entries 1 to
						// channels-1 are the boundaries that the channel count below reads.
						double[] crossOver = new double[fittingDetails.NalNl2NumberOfChannels + 1];
						CrossOverFrequencies_NL2(crossOver, (int)fittingDetails.NalNl2NumberOfChannels, ac9, bc9, calcChannels19);

						// Every band starts at the configured wideband compression threshold;
						// CompressionThreshold_NL2 later overwrites comp.
						D19Init(ref comp, fittingDetails.NalNl2CompressionThreshold);
						B19Init(ref centerFreq, 1);

						// Passes the channel count and crossover frequencies to the library before
						// any gain call.
						setBWC((int)fittingDetails.NalNl2NumberOfChannels, crossOver);

						int[] centreFnalNL2 = new int[fittingDetails.NalNl2NumberOfChannels + 1];
						CenterFrequencies(centreFnalNL2, crossOver, (int)fittingDetails.NalNl2NumberOfChannels);

						// Each band starts in channel 1 and moves up one channel for each
						// crossover at or below its frequency. With 3 channels and crossovers 1000
						// and 3000 Hz, 125-800 Hz stay in channel 1, 1000-2500 Hz go to 2, and
						// 3150-8000 Hz go to 3.
						L19Init(ref calcChannels19, 1);
						for (int k = 1; k < (int)fittingDetails.NalNl2NumberOfChannels; k++)
						{
							for (int m = 0; m < NalCurveLength19; m++)
							{
								if (Freqs19[m] >= crossOver[k])
								{
									calcChannels19[m]++;
								}
							}
						}

						int target;
						// In real-ear mode the target selection is 0 for NAL_R and 1 for NAL_NL2.
						// In other modes it is 2.
						if (dispMode == Types.FittingMode.RealEar)
						{
							target = (fittingDetails.NalNl2TargetType == NalNL2TargetType.NAL_R) ? 0 : 1;
						}
						else
						{
							target = 2; //Tcc gain and Ear Simulator gain are for NAL-R values only
						}

						switch (calculationType)
						{
							case CalculationType.Targets:
								{
									// NONE and the LPP signal types select the LPP bandwidth and
									// the gain-table paths. HPP, background noise, custom and any
									// unlisted signal keep NL2 and use the input/output-curve
									// paths.
									NalNl2BandWidth nal_nl2_bandwidth = NalNl2BandWidth.NL2;
									switch (record.SignalType)
									{
										case IxbeVel.MediaConfiguration.SignalType.NONE:
										case IxbeVel.MediaConfiguration.SignalType.LPP:
										case IxbeVel.MediaConfiguration.SignalType.LPP_PSITE:
										case IxbeVel.MediaConfiguration.SignalType.LPP_CSOUND:
										case IxbeVel.MediaConfiguration.SignalType.LPP_ARABIC:
										case IxbeVel.MediaConfiguration.SignalType.LPP_MALAY:
										case IxbeVel.MediaConfiguration.SignalType.LPP_CHINESE:
										case IxbeVel.MediaConfiguration.SignalType.LPP_MAN:
											nal_nl2_bandwidth = NalNl2BandWidth.LPP;
											break;
										case IxbeVel.MediaConfiguration.SignalType.HPP:
										case IxbeVel.MediaConfiguration.SignalType.BACKGROUND_NOISE:
										case IxbeVel.MediaConfiguration.SignalType.CUSTOM:
											nal_nl2_bandwidth = NalNl2BandWidth.NL2;
											break;
									}

									// Put the 21 point signal spectrum into an array
									int[] signalSpectrumFftPoints = new int[21] ;

									// Each of the 21 spectrum points is read at the 161-resolution
									// bin for the same frequency, in tenths of dB.
									foreach (CurveTypes.R21 CurveR21 in Enum.GetValues(typeof(CurveTypes.R21)))
									{
										CurveTypes.R161 CurveR161 = CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency(CurveR21));
										if (signalSpectrums != null && signalSpectrums[ear] != null)
										{
											signalSpectrumFftPoints[(int)CurveR21] = signalSpectrums[ear].cB[CurveR161];
										}
										else
										{
											// Without a supplied spectrum, each point is the REAR
											// copy minus the TARGET copy. A missing value in
											// either copy yields NO_INPUT.
											signalSpectrumFftPoints[(int)CurveR21] = measurementFttEl.cB[CurveR161] != FftCurve1D.NO_INPUT && measurementCoupler.cB[CurveR161] != FftCurve1D.NO_INPUT ?
																					  measurementFttEl.cB[CurveR161] - measurementCoupler.cB[CurveR161] :
																					  FftCurve1D.NO_INPUT;
										}
									}

									// Output buffer for the coupler calls.
									int[] lineType = new int[100];

									// Writes the per-band compression thresholds into comp, using
									// the bandwidth, the target selection, the wideband threshold
									// and the calcChannels19 band-to-channel map.
									CompressionThreshold_NL2(comp, (int)nal_nl2_bandwidth, target, (int)fittingDetails.NalNl2CompressionThreshold,
										(int)fittingDetails.NalNl2HearingAidType, (int)fittingDetails.NalNl2Orientation,
										(int)fittingDetails.NalNl2ReferencePosition, calcChannels19);
									// Writes the library's aided thresholds into the Speech_o_Gram
									// buffer.
									AidedThreshold_NL2(Speech_o_Gram, ac9, bc9, comp, 0, acOther9,
										(int)fittingDetails.NalNl2Fitting, (int)fittingDetails.NalNl2Limiting,
										(int)fittingDetails.NalNl2NumberOfChannels, (int)fittingDetails.NalNl2Orientation,
										(int)fittingDetails.NalNl2ReferencePosition);

									// results19 starts each pass as NO_INPUT. An LPP pass for an
									// ear without air-conduction thresholds therefore stores an
									// all-missing curve.
									ClearArray(results19);

									// The library's default REUG, requested with defValues 0 and a
									// fixed dateOfBirth argument. The real-ear LPP branches shift
									// their gains by the difference between this and the
									// individual REUG11.
									double[] REUG_ALT = new double[NalCurveLength19];
									//Attainable REUG
									GetREURindiv(REUG_ALT, 0, 19700101, (int)fittingDetails.NalNl2Orientation,
										(int)fittingDetails.NalNl2ReferencePosition);

									// First result, the insertion target stored as TARGET_IL. With
									// LPP it comes straight from the coupler-gain or
									// insertion-gain tables.
									if (nal_nl2_bandwidth == NalNl2BandWidth.LPP)
									{
										if (_HasAcThreshold[ear])
										{
											if (dispMode == Types.FittingMode.Coupler)
											{
												TccCouplerGain_NL2(results19, ac9, bc9, level_dB_[ear],
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2TargetType, (int)fittingDetails.NalNl2HearingAidType,
													acOther9, (int)fittingDetails.NalNl2Fitting, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType,
													1, lineType);
											}
											else if (dispMode == Types.FittingMode.RealEar)
											{
												RealEarInsertionGain_NL2(results19, ac9, bc9, level_dB_[ear],
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation,
													(int)fittingDetails.NalNl2ReferencePosition, acOther9, (int)fittingDetails.NalNl2Fitting);

												// For the NAL_NL2 target type, each defined band is
												// shifted by REUG_ALT minus REUG11. For example,
												// gain 20 with default 12 and individual 15 gives
												// 17.
												if (fittingDetails.NalNl2TargetType == NalNL2TargetType.NAL_NL2)
												{
													for (int j19 = 0; j19 < results19.Length; j19++)
													{
														if (results19[j19] != NalUndefined)
														{
															results19[j19] = results19[j19] + REUG_ALT[j19] - REUG11[ear][j19];
														}
													}
												}
											}
											// Undefined bands become NO_INPUT, the marker
											// StoreNalCurves skips.
											for (int j10 = 0; j10 < NalCurveLength19; j10++)
											{
												if (results19[j10] == NalUndefined)
												{
													results19[j10] = FftCurve1D.NO_INPUT;
												}
											}
										}
									}
									else
									{
										// For the NL2 bandwidth, each band is read from an
										// input/output curve computed for inputs from 40 to 90 dB.
										// Entry level minus 40 picks the output at the presented
										// level, so 65 dB reads entry 25.
										for (int a = 0; a < NalCurveLength19; a++)
										{
											if (dispMode == Types.FittingMode.Coupler)
											{
												TccInputOutputCurve_NL2(aidedThreshold, aidedThresholdUnlimited, ac9, bc9, a, 40, 90,
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2TargetType, (int)fittingDetails.NalNl2HearingAidType, acOther9,
													(int)fittingDetails.NalNl2Fitting, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType, 1, lineType);
											}
											else if (dispMode == Types.FittingMode.RealEar)
											{
												RealEarInputOutputCurve_NL2(aidedThreshold, aidedThresholdUnlimited, ac9, bc9, a, 40, 90,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2TargetType, acOther9, (int)fittingDetails.NalNl2Fitting);
											}

											results19[a] = aidedThreshold[(int)level_dB_[ear] - 40];
											// A zero or undefined output becomes NO_INPUT.
											// Otherwise, subtracting the level and the individual
											// REUG turns output into insertion gain: output 95 at
											// 65 dB with REUG 15 gives 15.
											if (results19[a] == 0 || results19[a] == NalUndefined)
											{
												results19[a] = FftCurve1D.NO_INPUT;
											}
											else
											{
												results19[a] -= (level_dB_[ear] + REUG11[ear][a]);
											}
										}
									}
									this.StoreNalCurves(Data.StateStore.StorageCurveType.TARGET_IL, results19, ear, record,
																fittingDetails);
									// Cleared so the second pass starts from NO_INPUT and does not
									// inherit insertion values.
									ClearArray(results19);

									// Second result, the aided target stored as TARGET, built by
									// the same bandwidth split but with aided-gain functions.
									if (nal_nl2_bandwidth == NalNl2BandWidth.LPP)
									{
										// LPP
										if (_HasAcThreshold[ear])
										{
											if (dispMode == Types.FittingMode.Coupler)
											{
												TccCouplerGain_NL2(results19, ac9, bc9, level_dB_[ear],
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2TargetType, (int)fittingDetails.NalNl2HearingAidType,
													acOther9, (int)fittingDetails.NalNl2Fitting, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType,
													1, lineType);
											}
											else if (dispMode == Types.FittingMode.RealEar)
											{
												RealEarAidedGain_NL2(results19, ac9, bc9, level_dB_[ear],
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation,
													(int)fittingDetails.NalNl2ReferencePosition, acOther9, (int)fittingDetails.NalNl2Fitting);

												// For NAL_R the shift is reversed: minus REUG_ALT
												// plus REUG11. For example, 30 with default 12 and
												// individual 15 gives 33.
												if (fittingDetails.NalNl2TargetType == NalNL2TargetType.NAL_R)
												{
													for (int j19 = 0; j19 < results19.Length; j19++)
													{
														if (results19[j19] != NalUndefined)
														{
															results19[j19] = results19[j19] - REUG_ALT[j19] + REUG11[ear][j19];
														}
													}
												}
											}

											// Undefined bands become NO_INPUT before storing.
											for (int j19 = 0; j19 < NalCurveLength19; j19++)
											{
												if (results19[j19] == NalUndefined)
												{
													results19[j19] = FftCurve1D.NO_INPUT;
												}
											}
										}
									}
									else
									{
										for (int a = 0; a < NalCurveLength19; a++)
										{
											if (dispMode == Types.FittingMode.Coupler)
											{
												TccInputOutputCurve_NL2(aidedThreshold, aidedThresholdUnlimited, ac9, bc9, a, 40, 90,
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2TargetType, (int)fittingDetails.NalNl2HearingAidType, acOther9,
													(int)fittingDetails.NalNl2Fitting, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType, 1, lineType);
											}
											else if (dispMode == Types.FittingMode.RealEar)
											{
												RealEarInputOutputCurve_NL2(aidedThreshold, aidedThresholdUnlimited, ac9, bc9, a, 40, 90,
													(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition,
													(int)fittingDetails.NalNl2Limiting, (int)fittingDetails.NalNl2NumberOfChannels,
													(int)fittingDetails.NalNl2TargetType, acOther9, (int)fittingDetails.NalNl2Fitting);
											}

											results19[a] = aidedThreshold[(int)level_dB_[ear] - 40];
											if (results19[a] == 0 || results19[a] == NalUndefined)
											{
												results19[a] = FftCurve1D.NO_INPUT;
											}
											else
											{
												// Only the input level is subtracted here, which
												// leaves aided gain: output 95 at 65 dB gives 30.
												results19[a] -= level_dB_[ear];
											}
										}
									}
									// The same results19 values are reused below to build the
									// predicted REAR.
									StoreNalCurves(Data.StateStore.StorageCurveType.TARGET, results19, ear, record,
																fittingDetails);

									// Predicted AGM
									if (_HasAcThreshold[ear])
									{
										// LPP
										if (nal_nl2_bandwidth == NalNl2BandWidth.LPP)
										{
											// The aided gain of each band gets the matching
											// spectrum level added, taken from spectrum index j+1
											// and divided by 10. Gain 25 with spectrum 550 gives
											// 80. A band whose spectrum point is NO_INPUT keeps
											// its gain value.
											for (int j = 0; j < results19.Length; j++)
											{
												if (signalSpectrumFftPoints[j + 1] != FftCurve1D.NO_INPUT)
												{
													if (results19[j] == NalUndefined || results19[j] == FftCurve1D.NO_INPUT)
													{
														results19[j] = FftCurve1D.NO_INPUT;
													}
													else
													{
														results19[j] += (signalSpectrumFftPoints[j + 1] / 10.0);
													}
												}
											}
										}
										else
										{
											//HPP
											for (int j = 0; j < results19.Length; j++)
											{
												// Each defined gain gets the input level added: 30
												// plus 65 gives 95.
												if (results19[j] == NalUndefined || results19[j] == FftCurve1D.NO_INPUT)
												{
													results19[j] = FftCurve1D.NO_INPUT;
												}
												else
												{
													results19[j] += level_dB_[ear];
												}
											}
										}
										// The predicted REAR is stored only when the ear has
										// air-conduction thresholds.
										StoreNalCurves(Data.StateStore.StorageCurveType.REAR, results19, ear, record,
																	fittingDetails);
									}

									break;
								}
							// The MPO path reads the configured FittingMode rather than dispMode
							// to choose the MPO type, and it stores the result as REAR.
							case CalculationType.MPO:
								TargetRule.ClearTargets(record);

								switch (fittingDetails.FittingMode)
								{
									case Types.FittingMode.RealEar:
										getMPO_NL2(results19, (int)BriteMex.Plugin.Rem.DataTypes.Fitting.RealEar_MPO_IPN1, ac9, bc9,
													(int)fittingDetails.NalNl2NumberOfChannels, (int)fittingDetails.NalNl2Limiting);
										break;
									case Types.FittingMode.Coupler:
										getMPO_NL2(results19, (int)BriteMex.Plugin.Rem.DataTypes.Fitting.TCC_MPO_IPN1, ac9, bc9,
													(int)fittingDetails.NalNl2NumberOfChannels, (int)fittingDetails.NalNl2Limiting);
										break;
								}
								StoreNalCurves(Data.StateStore.StorageCurveType.REAR, results19, ear, record,
																fittingDetails);
								break;
						} // end switch (calculationType)
					}
				}
			} // end foreach ear
			// Results reach the caller only through the records.
			return null;

		}
		/// <summary>
		/// Scales dB to tenths of dB and passes NO_INPUT and NalUndefined through unchanged. 45
		/// becomes 450, while 999 stays 999.
		/// </summary>
		private int ToCb(int inputValue)
		{
			if ((inputValue != FftCurve1D.NO_INPUT) && (inputValue != NalUndefined))
			{
				return inputValue * 10;
			}
			return inputValue;
		}
		/// <summary>
		/// The cast truncates toward zero, so 45.67 gives 456 and -4.56 gives -45.
		/// </summary>
		private int ToCb(double inputValue)
		{
			if ((inputValue != FftCurve1D.NO_INPUT) && (inputValue != NalUndefined))
			{
				return (int)(inputValue * 10);
			}
			return (int)inputValue;
		}
		/// <summary>
		/// Converts each element with ToCb into a new array; the input array is not changed.
		/// </summary>
		private int[] ToCb(int[] inputArray)
		{
			int[] outArray = new int[inputArray.Length];
			for(int i=0; i< inputArray.Length; i++)
			{
				outArray[i] = ToCb(inputArray[i]);
			}
			return outArray;
		}
		private int[] ToCb(double[] inputArray)
		{
			int[] outArray = new int[inputArray.Length];
			for (int i = 0; i < inputArray.Length; i++)
			{
				outArray[i] = ToCb(inputArray[i]);
			}
			return outArray;
		}
		/// <summary>
		/// Inverse of ToCb with the same two markers passed through: 455 gives 45.5.
		/// </summary>
		private double ToDb(int inputValue)
		{
			if ((inputValue != FftCurve1D.NO_INPUT) && (inputValue != NalUndefined))
			{
				return inputValue /10.0;
			}
			return inputValue;
		}
		/// <summary>
		/// Same as the int overload; a double equal to 999 is passed through.
		/// </summary>
		private double ToDb(double inputValue)
		{
			if ((inputValue != FftCurve1D.NO_INPUT) && (inputValue != NalUndefined))
			{
				return inputValue / 10.0;
			}
			return inputValue;
		}
		/// <summary>
		/// Converts each element with ToDb into a new double array. Apply uses it to return
		/// adult-equivalent audiograms to dB.
		/// </summary>
		private double[] ToBb(int[] inputArray)
		{
			double[] outArray = new double[inputArray.Length];
			for (int i = 0; i < inputArray.Length; i++)
			{
				outArray[i] = ToDb(inputArray[i]);
			}
			return outArray;
		}
		private double[] ToBb(double[] inputArray)
		{
			double[] outArray = new double[inputArray.Length];
			for (int i = 0; i < inputArray.Length; i++)
			{
				outArray[i] = ToDb(inputArray[i]);
			}
			return outArray;
		}
		/// <summary>
		/// Rounds each ToDb result with Math.Round, which rounds halves to even: 455 gives 46 and
		/// 445 gives 44.
		/// </summary>
		private 	int[] CastToDb(int[] inputArray)
		{
			int[] outArray = new int[inputArray.Length];
			for (int i = 0; i < inputArray.Length; i++)
			{
				outArray[i] = (int)(Math.Round(ToDb(inputArray[i])));
			}
			return outArray;
		}

		/// <summary>
		/// Builds an 11-point BC array from the visible BC points, including no-response points
		/// only when treatNoResponseAsResponsePoints is set. The output holds the tone point levels
		/// and NO_INPUT where no point exists.
		/// </summary>
		private void FixupAirBoneGapForNal(double[] acCurve, IToneAudiogramCurve bcThresholds, double[] bcOutput, bool treatNoResponseAsResponsePoints)
		{
			ToneAudiogramCurve localBcThresholds = new ToneAudiogramCurve();
			foreach (ITonePoint tonePoint in bcThresholds)
			{
				if ((!tonePoint.NoResponse | treatNoResponseAsResponsePoints) && tonePoint.Visible)
				{
					localBcThresholds.SetPoint(tonePoint.Frequency, tonePoint.Level, tonePoint.NoResponse, tonePoint.MaskingLevel);
				}
			}
			// Missing 500 and 2000 Hz points are filled from air-conduction positions 2 and 6,
			// multiplied by 10, so a BC curve with any visible point always gets those two values.
			if (bcThresholds.AnyVisiblePoints)
			{
				if (localBcThresholds.GetTonePoint(500) == null)
				{
					localBcThresholds.SetPoint(500, (int)(acCurve[2] * 10));
				}
				if (localBcThresholds.GetTonePoint(2000) == null)
				{
					localBcThresholds.SetPoint(2000, (int)(acCurve[6] * 10));
				}

				for (int i = 0; i < bcOutput.Length; i++)
				{
					// Each output index is mapped to its frequency through
					// CurveTypes.R11toFrequency before the point is looked up.
					if (localBcThresholds.GetTonePoint(CurveTypes.R11toFrequency((CurveTypes.R11)i)) != null)
					{
						bcOutput[i] = localBcThresholds.GetTonePoint(CurveTypes.R11toFrequency((CurveTypes.R11)i)).Level;
					}
					else
					{
						bcOutput[i] = FftCurve1D.NO_INPUT;
					}
				}
			}
			else
			{
				// Without any visible BC point, every output point is NO_INPUT.
				for (int i = 0; i < bcOutput.Length; i++)
				{
					bcOutput[i] = FftCurve1D.NO_INPUT;
				}
			}
		}
		/// <summary>
		/// Only CIC_DEEP aids pass the configured tubing through; all other aid types report NONE.
		/// </summary>
		private NalNl2Tubing GetTubing(FittingDetailsSettings fittingDetailsSettings)
		{
			if (fittingDetailsSettings.NalNl2HearingAidType == NalNl2HearingAidType.CIC_DEEP)
			{
				return fittingDetailsSettings.NalNl2Tubing;
			}
			else
			{
				return NalNl2Tubing.NONE;
			}
		}
		/// <summary>
		/// Sets every entry to NO_INPUT. StoreNalCurves and Apply use this to reset curves before
		/// filling them.
		/// </summary>
		private static void ClearArray(int[] inputArray)
		{
			for (int i = 0; i < inputArray.Length; i++)
			{
				inputArray[i] = FftCurve1D.NO_INPUT;
			}
		}
		private static void ClearArray(double[] inputArray)
		{
			for (int i = 0; i < inputArray.Length; i++)
			{
				inputArray[i] = FftCurve1D.NO_INPUT;
			}
		}

		/// <summary>
		/// Standard adult equivalent audiogram calculation, eg AGM = HTL - (REUG - (RECD - REDD))
		/// </summary>
		/// <param name="enteredAudiogram"></param>
		/// <param name="measuredRecdCurve"></param>
		/// <param name="measuredReugCurve"></param>
		/// <param name="fittingDetails"></param>
		/// <returns>Array of cB values</returns>
		public override int[] GetAdultEquivalentAudiogram(int[] enteredAudiogram, FittingDetailsSettings fittingDetails, Curve measuredReugCurve, Curve measuredRecdCurve)
		{
			// A cloned settings object supplies the birth date, orientation and reference position
			// for several library calls. The remaining values are read from fittingDetails
			// directly.
			var localFittingSettings = (FittingDetailsSettings)fittingDetails.Clone();
			int[] AGM = new int[enteredAudiogram.Length];
			double[] REDD9 = new double[9];
			double[] localREDD = new double[9];
			double[] localREUG = new double[9];
			double[] REUR9 = new double[9];
			double[] measuredREUG19;

			// Sets the adult/child state and gender first, so the REUG and RECD calls below work
			// for this client.
			SetAdultChild(2, Date2Integer(fittingDetails.NalNl2BirthDate));
			SetGender((int)GetNALNL2Gender(fittingDetails));

			double[] measuredRecd9;
			// With a measured REUG curve, its 9-point form is loaded and interpolated by
			// SetREURindiv9; here the variable measuredRecd9 holds REUG values. Without one, the
			// library's default 19-point REUG is read and loaded back as the individual REUG.
			if (measuredReugCurve != null)
			{
				measuredRecd9 = new double[9];
				_ = MapCurve(measuredReugCurve, measuredRecd9);
				SetREURindiv9(measuredRecd9, 1, Date2Integer(localFittingSettings.NalNl2BirthDate), (int)localFittingSettings.NalNl2Orientation, (int)localFittingSettings.NalNl2ReferencePosition);
			}
			else
			{
				measuredREUG19 = new double[19];
				GetREURindiv(measuredREUG19, 0, Date2Integer(localFittingSettings.NalNl2BirthDate), (int)localFittingSettings.NalNl2Orientation, (int)localFittingSettings.NalNl2ReferencePosition);
				SetREURindiv(measuredREUG19, 1, Date2Integer(localFittingSettings.NalNl2BirthDate), (int)localFittingSettings.NalNl2Orientation, (int)localFittingSettings.NalNl2ReferencePosition);
			}

			double[] measuredRecdEarA9;
			// With a measured RECD curve, its 9-point form is loaded as the individual RECDt.
			// Otherwise the RECDt returned for defValues 0 is loaded instead.
			if (measuredRecdCurve != null)
			{
				measuredRecd9 = new double[9];
				MapCurve(measuredRecdCurve, measuredRecd9);

				SetRECDt_indiv9_NL2(measuredRecd9, fittingDetails);
			}
			else
			{
				measuredRecdEarA9 = new double[19];
				GetRECDt_indiv_NL2(measuredRecdEarA9, 0, Date2Integer(localFittingSettings.NalNl2BirthDate), (int)fittingDetails.NalNl2HearingAidType,
									(int)fittingDetails.NalNl2Tubing, (int)fittingDetails.NalNl2VentingType, (int)fittingDetails.NalNl2Earpiece,
									(int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);
				SetRECDt_indiv_NL2(measuredRecdEarA9, fittingDetails);
			}
			// Two RECDt sets are read. The first uses defValues 1 and the client's birth date; the
			// second uses defValues 0, a fixed dateOfBirth argument, tubing 2 and vent 1. Only the
			// first nine entries of the 19-sized array are read below.
			double[] measuredRecdNaleNL2_19 = new double[19];
			double[] toltecB_EarA9 = new double[9];
			GetRECDt_indiv9_NL2(measuredRecdNaleNL2_19, 1, Date2Integer(fittingDetails.NalNl2BirthDate), (int)fittingDetails.NalNl2HearingAidType,
				(int)fittingDetails.NalNl2Tubing, (int)fittingDetails.NalNl2VentingType, (int)fittingDetails.NalNl2Earpiece,
				(int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);
			GetRECDt_indiv9_NL2(toltecB_EarA9, 0, 99990101, (int)fittingDetails.NalNl2HearingAidType, 2, 1, (int)fittingDetails.NalNl2Earpiece,
				(int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);

			// localREDD is first filled with the individual REDD (defValues 1) and then
			// overwritten point by point with the default REDD plus the RECDt difference. For
			// example 10 + 8 - 6 gives 12.
			GetREDDindiv9(REDD9, 0);
			GetREDDindiv9(localREDD, 1);
			for (int i = 0; i < NalCurveLength9; i++)
			{
				localREDD[i] = REDD9[i] + measuredRecdNaleNL2_19[i] - toltecB_EarA9[i];
			}

			// localREUG is the default REUG, requested with a fixed dateOfBirth argument, and
			// REUR9 is the individual REUG for the client's birth date.
			GetREURindiv9(localREUG, 0, 19900101, (int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);
			GetREURindiv9(REUR9, 1, Date2Integer(fittingDetails.NalNl2BirthDate), (int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);

			// The clone keeps the caller's array unchanged; the corrections below work on AGM
			// only.
			AGM = (int[])enteredAudiogram.Clone();
			// The dB corrections are scaled to tenths of dB first. TYMPAN and EAR_PLUG add
			// localREDD and subtract the default REDD, which shifts each point by the RECDt
			// difference. HFS adds the individual REUG and subtracts the default REUG. LFS and any
			// other transducer leave the audiogram unchanged. The two changing cases also set
			// positions 0 and 3 to NalUndefined.
			switch (fittingDetails.NalNl2Transducer)
			{
				case NalNl2Transducer.TYMPAN:
					AudAddD9(AGM, ToCb(localREDD));
					AudSubD9(AGM, ToCb(REDD9));
					break;
				case NalNl2Transducer.EAR_PLUG:
					AudAddD9(AGM, ToCb(localREDD));
					AudSubD9(AGM, ToCb(REDD9));
					break;
				case NalNl2Transducer.HFS:
					AudAddD9(AGM, ToCb(REUR9));
					AudSubD9(AGM, ToCb(localREUG));
					break;
				case NalNl2Transducer.LFS:
				default:
					break;
			}

			//Clamp
			for(int i=0; i<AGM.Length; i++)
			{
				// Clamps each value to -100..1300 tenths of dB, so 1450 becomes 1300 and -150
				// becomes -100. NalUndefined is kept as it is.
				AGM[i] = (AGM[i] == NalUndefined) ? NalUndefined : Math.Max(-100, Math.Min(1300, AGM[i]));
			}

			return AGM;
		}
		
		/// <summary>
		/// Converts the date to an integer in the format YYYYMMDD
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public static int Date2Integer(DateTime date)
		{
			// Packs the date as year*10000 + month*100 + day, so a later date always gives a
			// larger integer.
			return ((date.Year * 100 + date.Month) * 100 + date.Day);
		}

		/// <summary>
		/// Converts an unidentified curve to a 9 or 19 point curve in dB
		/// </summary>
		/// <param name="sourceCurve"></param>
		/// <param name="targetCurve9"></param>
		/// <param name="targetCurve19"></param>
		/// <returns></returns>
		private static bool MapCurve(Curve sourceCurve, double[] targetCurve9 = null, double[] targetCurve19 = null)
		{
			// The result is true only when a 161-resolution curve is not a 21-point layout but is
			// an 11-point layout. In that case only targetCurve9 is filled, and targetCurve19
			// keeps its previous contents.
			bool doneIstrumentalInterpolation = false;


			if (sourceCurve != null)
			{
				if (sourceCurve.Resolution == CurveTypes.Resolution.CB_161)
				{
					if (CurveHelpers.CurveIs21PointIn161PointCurve(sourceCurve))
					{
						if (targetCurve9 != null)
						{
							targetCurve9[0] = sourceCurve.cB[CurveTypes.R161.L_250];
							targetCurve9[1] = sourceCurve.cB[CurveTypes.R161.L_500];
							targetCurve9[2] = sourceCurve.cB[CurveTypes.R161.L_1000];
							// Points that fall between two bands are a weighted blend of the two
							// neighbours, and each pair of weights sums to 1. For example, 100 and
							// 200 cB give about 26.1 + 147.7 = 173.9.
							targetCurve9[3] = sourceCurve.cB[CurveTypes.R161.L_1250] * 0.261437660063739 + sourceCurve.cB[CurveTypes.R161.L_1600] * 0.738562339936261;
							targetCurve9[4] = sourceCurve.cB[CurveTypes.R161.L_2000];
							targetCurve9[5] = sourceCurve.cB[CurveTypes.R161.L_2500] * 0.211110730195986 + sourceCurve.cB[CurveTypes.R161.L_3150] * 0.788889269804014;
							targetCurve9[6] = sourceCurve.cB[CurveTypes.R161.L_4000];
							targetCurve9[7] = sourceCurve.cB[CurveTypes.R161.L_5000] * 0.21111073019599 + sourceCurve.cB[CurveTypes.R161.L_6300] * 0.78888926980401;
							targetCurve9[8] = sourceCurve.cB[CurveTypes.R161.L_8000];
						}

						if (targetCurve19 != null)
						{
							targetCurve19[0] = sourceCurve.cB[CurveTypes.R161.L_125];
							targetCurve19[1] = sourceCurve.cB[CurveTypes.R161.L_160];
							targetCurve19[2] = sourceCurve.cB[CurveTypes.R161.L_200];
							targetCurve19[3] = sourceCurve.cB[CurveTypes.R161.L_250];
							targetCurve19[4] = sourceCurve.cB[CurveTypes.R161.L_315];
							targetCurve19[5] = sourceCurve.cB[CurveTypes.R161.L_400];
							targetCurve19[6] = sourceCurve.cB[CurveTypes.R161.L_500];
							targetCurve19[7] = sourceCurve.cB[CurveTypes.R161.L_630];
							targetCurve19[8] = sourceCurve.cB[CurveTypes.R161.L_800];
							targetCurve19[9] = sourceCurve.cB[CurveTypes.R161.L_1000];
							targetCurve19[10] = sourceCurve.cB[CurveTypes.R161.L_1250];
							targetCurve19[11] = sourceCurve.cB[CurveTypes.R161.L_1600];
							targetCurve19[12] = sourceCurve.cB[CurveTypes.R161.L_2000];
							targetCurve19[13] = sourceCurve.cB[CurveTypes.R161.L_2500];
							targetCurve19[14] = sourceCurve.cB[CurveTypes.R161.L_3150];
							targetCurve19[15] = sourceCurve.cB[CurveTypes.R161.L_4000];
							targetCurve19[16] = sourceCurve.cB[CurveTypes.R161.L_5000];
							targetCurve19[17] = sourceCurve.cB[CurveTypes.R161.L_6300];
							targetCurve19[18] = sourceCurve.cB[CurveTypes.R161.L_8000];
						}
					}
					else //assume 19 ponit curve
					{
						// A 161 curve not laid out as 21 points is read directly at 1500, 3000 and
						// 6000 Hz for the 9-point form.
						if (targetCurve9 != null)
						{
							targetCurve9[0] = sourceCurve.cB[CurveTypes.R161.L_250];
							targetCurve9[1] = sourceCurve.cB[CurveTypes.R161.L_500];
							targetCurve9[2] = sourceCurve.cB[CurveTypes.R161.L_1000];
							targetCurve9[3] = sourceCurve.cB[CurveTypes.R161.L_1500];
							targetCurve9[4] = sourceCurve.cB[CurveTypes.R161.L_2000];
							targetCurve9[5] = sourceCurve.cB[CurveTypes.R161.L_3000];
							targetCurve9[6] = sourceCurve.cB[CurveTypes.R161.L_4000];
							targetCurve9[7] = sourceCurve.cB[CurveTypes.R161.L_6000];
							targetCurve9[8] = sourceCurve.cB[CurveTypes.R161.L_8000];
						}
						doneIstrumentalInterpolation = true;
						// When the curve is not an 11-point layout, the 19 bands are read directly
						// and the flag goes back to false.
						if (!CurveHelpers.CurveIs11PointIn161PointCurve(sourceCurve))
						{

							if (targetCurve19 != null)
							{
								targetCurve19[0] = sourceCurve.cB[CurveTypes.R161.L_125];
								targetCurve19[1] = sourceCurve.cB[CurveTypes.R161.L_160];
								targetCurve19[2] = sourceCurve.cB[CurveTypes.R161.L_200];
								targetCurve19[3] = sourceCurve.cB[CurveTypes.R161.L_250];
								targetCurve19[4] = sourceCurve.cB[CurveTypes.R161.L_315];
								targetCurve19[5] = sourceCurve.cB[CurveTypes.R161.L_400];
								targetCurve19[6] = sourceCurve.cB[CurveTypes.R161.L_500];
								targetCurve19[7] = sourceCurve.cB[CurveTypes.R161.L_630];
								targetCurve19[8] = sourceCurve.cB[CurveTypes.R161.L_800];
								targetCurve19[9] = sourceCurve.cB[CurveTypes.R161.L_1000];
								targetCurve19[10] = sourceCurve.cB[CurveTypes.R161.L_1250];
								targetCurve19[11] = sourceCurve.cB[CurveTypes.R161.L_1600];
								targetCurve19[12] = sourceCurve.cB[CurveTypes.R161.L_2000];
								targetCurve19[13] = sourceCurve.cB[CurveTypes.R161.L_2500];
								targetCurve19[14] = sourceCurve.cB[CurveTypes.R161.L_3150];
								targetCurve19[15] = sourceCurve.cB[CurveTypes.R161.L_4000];
								targetCurve19[16] = sourceCurve.cB[CurveTypes.R161.L_5000];
								targetCurve19[17] = sourceCurve.cB[CurveTypes.R161.L_6300];
								targetCurve19[18] = sourceCurve.cB[CurveTypes.R161.L_8000];
							}

							doneIstrumentalInterpolation = false;
						}
					}
				}
				else //not 161 res
				{
					// Other resolutions are indexed through R21 positions, with the same blends as
					// the 21-in-161 case.
					if (targetCurve9 != null)
					{
						targetCurve9[0] = sourceCurve.cB[CurveTypes.R21.L_250];
						targetCurve9[1] = sourceCurve.cB[CurveTypes.R21.L_500];
						targetCurve9[2] = sourceCurve.cB[CurveTypes.R21.L_1000];
						targetCurve9[3] = sourceCurve.cB[CurveTypes.R21.L_1250] * 0.261437660063739 + sourceCurve.cB[CurveTypes.R21.L_1600] * 0.738562339936261;
						targetCurve9[4] = sourceCurve.cB[CurveTypes.R21.L_2000];
						targetCurve9[5] = sourceCurve.cB[CurveTypes.R21.L_2500] * 0.211110730195986 + sourceCurve.cB[CurveTypes.R21.L_3150] * 0.788889269804014;
						targetCurve9[6] = sourceCurve.cB[CurveTypes.R21.L_4000];
						targetCurve9[7] = sourceCurve.cB[CurveTypes.R21.L_5000] * 0.21111073019599 + sourceCurve.cB[CurveTypes.R21.L_6300] * 0.78888926980401;
						targetCurve9[8] = sourceCurve.cB[CurveTypes.R21.L_8000];
					}

					if (targetCurve19 != null)
					{
						targetCurve19[0] = sourceCurve.cB[CurveTypes.R21.L_125];
						targetCurve19[1] = sourceCurve.cB[CurveTypes.R21.L_160];
						targetCurve19[2] = sourceCurve.cB[CurveTypes.R21.L_200];
						targetCurve19[3] = sourceCurve.cB[CurveTypes.R21.L_250];
						targetCurve19[4] = sourceCurve.cB[CurveTypes.R21.L_315];
						targetCurve19[5] = sourceCurve.cB[CurveTypes.R21.L_400];
						targetCurve19[6] = sourceCurve.cB[CurveTypes.R21.L_500];
						targetCurve19[7] = sourceCurve.cB[CurveTypes.R21.L_630];
						targetCurve19[8] = sourceCurve.cB[CurveTypes.R21.L_800];
						targetCurve19[9] = sourceCurve.cB[CurveTypes.R21.L_1000];
						targetCurve19[10] = sourceCurve.cB[CurveTypes.R21.L_1250];
						targetCurve19[11] = sourceCurve.cB[CurveTypes.R21.L_1600];
						targetCurve19[12] = sourceCurve.cB[CurveTypes.R21.L_2000];
						targetCurve19[13] = sourceCurve.cB[CurveTypes.R21.L_2500];
						targetCurve19[14] = sourceCurve.cB[CurveTypes.R21.L_3150];
						targetCurve19[15] = sourceCurve.cB[CurveTypes.R21.L_4000];
						targetCurve19[16] = sourceCurve.cB[CurveTypes.R21.L_5000];
						targetCurve19[17] = sourceCurve.cB[CurveTypes.R21.L_6300];
						targetCurve19[18] = sourceCurve.cB[CurveTypes.R21.L_8000];
					}
				}
			}
			else
			{
				// A null source marks every entry of both arrays NO_INPUT before the conversion
				// below.
				for (int i = 0; i < targetCurve9.Length; i++)
				{
					targetCurve9[i] = FftCurve1D.NO_INPUT;
				}
				for (int i = 0; i < targetCurve19.Length; i++)
				{
					targetCurve19[i] = FftCurve1D.NO_INPUT;
				}
			}

			// As the last step, every filled entry is converted from cB to dB through
			// RemMath.NalcBTodB, including the NO_INPUT markers written above.
			if (targetCurve9 != null)
			{
				for (int i = 0; i < targetCurve9.Length; i++)
				{
					targetCurve9[i] = RemMath.NalcBTodB(targetCurve9[i]);
				}
			}
			if (targetCurve19 != null)
			{
				for (int i = 0; i < targetCurve19.Length; i++)
				{
					targetCurve19[i] = RemMath.NalcBTodB(targetCurve19[i]);
				}
			}

			return doneIstrumentalInterpolation;
		}
		/// <summary>
		/// Returns true when every 161 bin outside the eleven listed frequencies holds NO_INPUT.
		/// The listed bins themselves are not checked, so an all-empty curve also counts. Curves of
		/// any other resolution throw.
		/// </summary>
		private static bool Is11PointCurve(Curve curve)
		{
			if (curve.Resolution == CurveTypes.Resolution.CB_161)
			{
				for (int i = 0; i < curve.cB.Length; i++)
				{
					switch (i)
					{
						case (int)CurveTypes.R161.L_125:
						case (int)CurveTypes.R161.L_250:
						case (int)CurveTypes.R161.L_500:
						case (int)CurveTypes.R161.L_750:
						case (int)CurveTypes.R161.L_1000:
						case (int)CurveTypes.R161.L_1500:
						case (int)CurveTypes.R161.L_2000:
						case (int)CurveTypes.R161.L_3000:
						case (int)CurveTypes.R161.L_4000:
						case (int)CurveTypes.R161.L_6000:
						case (int)CurveTypes.R161.L_8000:
							continue;
						default:
							if (curve.cB.FftPoints[i] != FftCurve1D.NO_INPUT)
							{
								return false;
							}
							break;
					}
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("This method is only for use with an R161 curve resolution");
			}
			return true;
		}
		/// <summary>
		/// Writes a 19-point dB result into the record curve of the given type. A null record is
		/// ignored.
		/// </summary>
		private void StoreNalCurves(Data.StateStore.StorageCurveType storageCurveType,
									double[] target19_dB, 
									Ear ear, Data.Storage.RecordEntry record, 
									Data.Configuration.FittingDetailsSettings fittingDetails)
		{
			if (record == null)
			{
				return;
			}

			int[] temp = new int[NalCurveLength19];

			// The stored curve is cleared first, so bands missing from the result end as NO_INPUT
			// rather than keeping old values.
			ClearArray(record.Measurement[storageCurveType].cB.FftPoints);

			ClearArray(temp);

			bool storeResult = false;

			// The loop starts at band 3, so the 125, 160 and 200 Hz bands are never copied and
			// always stay missing. Each value is converted to tenths of dB.
			for (int j = 3; j < NalCurveLength19; j++)
			{
				if (target19_dB[j] != FftCurve1D.NO_INPUT)
				{
					temp[j] = RemMath.NaldBTocB(target19_dB[j]);
					storeResult = true;
				}
			}
			// temp reaches the record only through Cast19To161, which runs when the stored curve
			// has 161 resolution.
			if (record.Measurement[storageCurveType].Resolution == CurveTypes.Resolution.CB_161)
			{
				CurveHelpers.Cast19To161(temp, record.Measurement[storageCurveType].cB.FftPoints);
			}

			// In coupler mode, the stored points are converted from the IEC60126_c_Plus_c coupler
			// type to the configured coupler type, whether or not any band held a value.
			if (fittingDetails.FittingMode == Types.FittingMode.Coupler)
			{
				var newValues = DspLibrary.TccEarSimulatorConversion.ConvertBetweenCouplerTypes(record.Measurement[storageCurveType].cB.FftPoints,
																						BriteMex.Data.RemHit.RemHit200.TCouplerType.IEC60126_c_Plus_c,
																						fittingDetails.CouplerType);
				for (int i = 0; i < record.Measurement[storageCurveType].cB.Length; i++)
				{
					record.Measurement[storageCurveType].cB.FftPoints[i] = newValues[i];
				}
			}

			// The record's public details are stamped only when at least one band from 250 Hz up
			// held a value. They mark the result as coming from this plug-in with the configured
			// coupler, aid type and vent.
			if (storeResult)
			{
				record.FittingDetailsPublic.ManufCode = BriteMex.Data.Common.TManufCode.DEMO;
				record.FittingDetailsPublic.DevTypeCode = (short)BriteMex.Data.RemHit.RemHit200.TDevtypeCode.Virtual;
				record.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;
				record.FittingDetailsPublic.RuleName = Libraries.BinarySerializer.EnumTypeConverter.ConvertToString(BriteMex.Data.RemHit.RemHit200.TFittingRule.FittingRemPlugIn);
				record.FittingDetailsPublic.FittingRule = BriteMex.Data.RemHit.RemHit200.TFittingRule.FittingRemPlugIn;
				record.FittingDetailsPublic.HIType = FromNalNl2HearingAidTypeToTHIType(fittingDetails.NalNl2HearingAidType);
				record.FittingDetailsPublic.VentDiam = FromNalNl2VentingTypeToVentDiam(fittingDetails.NalNl2VentingType);
			}
		}

		/// <summary>
		/// The closed, NAL-NL1 and open vents map to 10, 20 and 30. Unknown, none and both personal
		/// types map to NO_INPUT. Any other value throws.
		/// </summary>
		private Int16 FromNalNl2VentingTypeToVentDiam(DataTypes.NalNl2VentingType ventingType)
		{
			switch (ventingType)
			{
				case NalNl2VentingType.NAL_NL2_CLOSED:
					return 10;
				case NalNl2VentingType.NAL_NL1:
					return 20;
				case NalNl2VentingType.OPEN:
					return 30;
				case NalNl2VentingType.VENT_UNKNOWN_SIZE:
				case NalNl2VentingType.NONE:
				case NalNl2VentingType.NAL_NL2_PERSONAL_MOLD:
				case NalNl2VentingType.NAL_NL2_PERSONAL_VENT:
					return FftCurve1D.NO_INPUT;
				default:
					throw new ArgumentException($"VentingType is not supported. ventingType={ventingType}");
			}
		}

		/// <summary>
		/// Maps four aid types, with BTE_COUPLER reported as ITC_ITE; any other aid type throws.
		/// StoreNalCurves calls this, so an unmapped type stops storing results.
		/// </summary>
		public static BriteMex.Data.RemHit.RemHit200.THIType FromNalNl2HearingAidTypeToTHIType(DataTypes.NalNl2HearingAidType hearingAidType)
		{
			switch (hearingAidType)
			{
				case DataTypes.NalNl2HearingAidType.CIC_DEEP:
					return BriteMex.Data.RemHit.RemHit200.THIType.CIC;
				case DataTypes.NalNl2HearingAidType.BTE:
					return BriteMex.Data.RemHit.RemHit200.THIType.BTE;
				case DataTypes.NalNl2HearingAidType.ITE:
					return BriteMex.Data.RemHit.RemHit200.THIType.ITE;
				case DataTypes.NalNl2HearingAidType.BTE_COUPLER:
					return BriteMex.Data.RemHit.RemHit200.THIType.ITC_ITE;
				default:
					throw new ArgumentException($"hearingAidType not supported. hearingAidType={hearingAidType}");
			}
		}

		#region Properties
		/// <summary>
		/// Constant capability flags read by GetCapabilities; all of them are true except
		/// SupportsVocalEffort.
		/// </summary>
		public static Nullable<bool> CanPredictReug
		{
			get { return true; }
		}
		public static Nullable<bool> CanPredictRecdh
		{
			get { return true; }
		}
		public static Nullable<bool> CanPredictRecdt
		{
			get { return true; }
		}
		public static Nullable<bool> CanPredictMle
		{
			get { return true; }
		}
		public static Nullable<bool> IsAvailable
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Builds the version from the libraryVersion value read in the constructor, with build and
		/// revision set to zero.
		/// </summary>
		public static NorsaVel.GenericXmlSerializer.SerializableVersion GetTargetVersionNumber
		{
			get
			{
				return (NorsaVel.GenericXmlSerializer.SerializableVersion)new Version(libraryVersion.major, libraryVersion.minor, 0, 0);
			}
		}

		public static Nullable<bool> SupportsVocalEffort
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Public Interface

		public override string GetName()
		{
			return Name;
		}

		/// <summary>
		/// Collects the static flags, the version and the rule name into one capability object.
		/// </summary>
		public override TargetRulesCapability GetCapabilities()
		{
			return new TargetRulesCapability
			{
				IsAvailable = IsAvailable.Value,
				CanPredictReug = CanPredictReug.Value,
				CanPredictRecdh = CanPredictRecdh.Value,
				CanPredictRecdt = CanPredictRecdt.Value,
				CanPredictMle = CanPredictMle.Value,
				SupportsVocalEffort = SupportsVocalEffort.Value,
				TargetVersion = GetTargetVersionNumber,
				TargetName = GetName()
			};
		}

		/// <summary>
		/// Computes the packed birth date and also stores it in birthDate as a side effect; Apply
		/// relies on that side effect.
		/// </summary>
		private uint GetBirthDate(Data.Configuration.FittingDetailsSettings fittingDetails)
		{
			this.birthDate = (uint)(((fittingDetails.NalNl2BirthDate.Year * 100 + fittingDetails.NalNl2BirthDate.Month) * 100) + fittingDetails.NalNl2BirthDate.Day);
			return birthDate;
		}

		/// <summary>
		/// Takes points 1 to 9 of the Kemar constant curve and converts tenths of dB to dB.
		/// </summary>
		private double[] Kemar9
		{
			get
			{
				double[] temp = new double[9];
				for (int i = 0; i < 9; i++)
				{
					temp[i] = Constants.Kemar.cB.FftPoints[i + 1] / 10.0;
				}
				return temp;
			}
		}
		/// <summary>
		/// Takes points 1 to 19 of the Kemar21 constant curve and converts them to dB, skipping
		/// point 0.
		/// </summary>
		private double[] Kemar19
		{
			get
			{
				double[] temp = new double[19];
				for (int i = 0; i < 19; i++)
				{
					temp[i] = Constants.Kemar21.cB.FftPoints[i + 1] / 10.0;
				}
				return temp;
			}
		}

		/// <summary>
		/// Wraps the predicted 19-point REUG into a cB curve for callers outside this class.
		/// </summary>
		public override Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
		{
			double[] temp = new double[19];
			temp = GetPredictedReug19(fittingDetails);
			Curve curve = new Curve(CurveTypes.Resolution.CB);
			for (int i = 0; i < curve.cB.Length; i++)
			{
				// The 19 values fill positions 1 to 19, and the first and last positions are
				// NO_INPUT. This relies on the curve holding 21 points.
				curve.cB[i] = (i == 0 || i == (curve.cB.Length - 1)) ? FftCurve1D.NO_INPUT : RemMath.NaldBTocB(temp[i - 1]);
			}
			return curve;
		}
		/// <summary>
		/// Sets gender, experience and adult/child from the settings, then asks for the REUG with
		/// defValues 0 for the date from GetCurrentBirthdate. The library keeps these settings for
		/// the calls that follow.
		/// </summary>
		double[] GetPredictedReug19(FittingDetailsSettings fittingDetails)
		{
			SetGender((int)GetNALNL2Gender(fittingDetails));
			SetExperience((int)fittingDetails.NalNl2Experience);

			double[] empty = new double[NalCurveLength19];

			// Packs the date in the same way as Date2Integer, calling GetCurrentBirthdate once for
			// each component.
			uint date = (uint)(((GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100) + GetCurrentBirthdate(fittingDetails).Day);
			SetAdultChild(2, (int)date);

			GetREURindiv(empty, 0, (int)date,
				(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);

			return empty;
		}
		/// <summary>
		/// 9-point counterpart of GetPredictedReug19, reading GetREURindiv9 after the same state
		/// setup.
		/// </summary>
		double[] GetPredictedReug9(FittingDetailsSettings fittingDetails)
		{
			SetGender((int)GetNALNL2Gender(fittingDetails));
			SetExperience((int)fittingDetails.NalNl2Experience);
			double[] empty = new double[NalCurveLength9];

			uint date = (uint)(((GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100) + GetCurrentBirthdate(fittingDetails).Day);
			SetAdultChild(2, (int)date);

			GetREURindiv9(empty, 0, (int)date,
				(int)fittingDetails.NalNl2Orientation, (int)fittingDetails.NalNl2ReferencePosition);
			return empty;
		}
#pragma warning disable 0169 //Unused private method
		/// <summary>
		/// Predicted 9-point RECDt after the same setup, passing tubing through GetTubing so only
		/// CIC_DEEP aids send their tubing.
		/// </summary>
		double[] _GetPredictedRecdt9(FittingDetailsSettings fittingDetails)
		{
			SetGender((int)GetNALNL2Gender(fittingDetails));
			SetExperience((int)fittingDetails.NalNl2Experience);

			uint date = (uint)(((GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100) + GetCurrentBirthdate(fittingDetails).Day);
			SetAdultChild(2, (int)date);

			double[] empty = new double[NalCurveLength9];

			GetRECDt_indiv9_NL2(empty, 0, (int)date,
				(int)fittingDetails.NalNl2HearingAidType, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType,
				(int)fittingDetails.NalNl2Earpiece, (int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);

			return (empty);
		}
#pragma warning restore 0169
		/// <summary>
		/// Predicted 19-point RECDh. Unlike the RECDt requests, it passes no earpiece argument.
		/// </summary>
		double[] GetPredictedRecdh19(FittingDetailsSettings fittingDetails)
		{
			SetGender((int)GetNALNL2Gender(fittingDetails));
			SetExperience((int)fittingDetails.NalNl2Experience);

			double[] empty = new double[NalCurveLength19];

			uint date = (uint)(((GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100) + GetCurrentBirthdate(fittingDetails).Day);
			SetAdultChild(2, (int)date);

			GetRECDh_indiv_NL2(empty, 0, (int)date,
				(int)fittingDetails.NalNl2HearingAidType, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType,
				(int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);

			return (empty);
		}
		/// <summary>
		/// Predicted 19-point RECDt with the earpiece, coupler and fitting depth taken from the
		/// settings.
		/// </summary>
		double[] GetPredictedRecdt19(FittingDetailsSettings fittingDetails)
		{
			SetGender((int)GetNALNL2Gender(fittingDetails));
			SetExperience((int)fittingDetails.NalNl2Experience);

			double[] empty = new double[NalCurveLength19];

			uint date = (uint)(((GetCurrentBirthdate(fittingDetails).Year * 100 + GetCurrentBirthdate(fittingDetails).Month) * 100) + GetCurrentBirthdate(fittingDetails).Day);
			SetAdultChild(2, (int)date);

			GetRECDt_indiv_NL2(empty, 0, (int)date,
				(int)fittingDetails.NalNl2HearingAidType, (int)GetTubing(fittingDetails), (int)fittingDetails.NalNl2VentingType,
				(int)fittingDetails.NalNl2Earpiece, (int)fittingDetails.NalNl2Coupler, (int)fittingDetails.NalNl2FittingDepth);

			return (empty);
		}
		/// <summary>
		/// RecdTolteq selects the RECDt prediction and any other purpose selects the RECDh
		/// prediction. The 19 values are packed into a cB curve the same way GetPredictedReug packs
		/// them.
		/// </summary>
		public override Curve GetPredictedRecd(FittingDetailsSettings fittingDetails,
												RecdPurpose recdPurpose)
		{			
			double[] predictedRecd19;
			if (recdPurpose == RecdPurpose.RecdTolteq)
			{
				predictedRecd19 = GetPredictedRecdt19(fittingDetails);
			}
			else
			{
				predictedRecd19 = GetPredictedRecdh19(fittingDetails);
			}

			Curve curve = new Curve(CurveTypes.Resolution.CB);
			for (int i = 0; i < curve.cB.Length; i++)
			{
				curve.cB[i] = (i == 0 || i == (curve.cB.Length - 1)) ? FftCurve1D.NO_INPUT : RemMath.NaldBTocB(predictedRecd19[i - 1]);
			}
			return curve;
		}

		/// <summary>
		/// Reads the library's 19-point MLE for the aid type, orientation and reference position,
		/// and packs it like the predicted curves. Unlike them, it does not set gender or age
		/// first.
		/// </summary>
		public override Curve GetMle(Data.Configuration.FittingDetailsSettings fittingDetails)
		{
			double[] temp = new double[19];
			GetMLE(temp,
				   (int)fittingDetails.NalNl2HearingAidType,
				   (int)fittingDetails.NalNl2Orientation,
				   (int)fittingDetails.NalNl2ReferencePosition);
			Curve curve = new Curve(CurveTypes.Resolution.CB);
			for (int i = 0; i < curve.cB.Length; i++)
			{
				curve.cB[i] = (i == 0 || i == (curve.cB.Length - 1)) ? FftCurve1D.NO_INPUT : RemMath.NaldBTocB(temp[i - 1]);
			}
			return curve;
		}

		/// <summary>
		/// Builds a sparse curve from the defined 9-point values at 250, 500, 1000, 1500, 2000,
		/// 3000, 4000, 6000 and 8000 Hz, skipping 999 entries. It then samples that curve at the 19
		/// band frequencies with HlSplConverter.CurveHelpers.GetLevel, which decides how values
		/// between or beyond the points are formed.
		/// </summary>
		private static double[] InterpolateR9toR19(double[] r9Curve)
		{
			double[] r19Curve = new double[NalCurveLength19];
			ICurve curve = new HlSplConverter.Curve();
			if (r9Curve[0] != 999)
			{
				curve.Add(new HlSplConverter.Point(250, r9Curve[0]));
			}
			if (r9Curve[1] != 999)
			{
				curve.Add(new HlSplConverter.Point(500, r9Curve[1]));
			}
			if (r9Curve[2] != 999)
			{
				curve.Add(new HlSplConverter.Point(1000, r9Curve[2]));
			}
			if (r9Curve[3] != 999)
			{
				curve.Add(new HlSplConverter.Point(1500, r9Curve[3]));
			}
			if (r9Curve[4] != 999)
			{
				curve.Add(new HlSplConverter.Point(2000, r9Curve[4]));
			}
			if (r9Curve[5] != 999)
			{
				curve.Add(new HlSplConverter.Point(3000, r9Curve[5]));
			}
			if (r9Curve[6] != 999)
			{
				curve.Add(new HlSplConverter.Point(4000, r9Curve[6]));
			}
			if (r9Curve[7] != 999)
			{
				curve.Add(new HlSplConverter.Point(6000, r9Curve[7]));
			}
			if (r9Curve[8] != 999)
			{
				curve.Add(new HlSplConverter.Point(8000, r9Curve[8]));
			}
			r19Curve[0] = HlSplConverter.CurveHelpers.GetLevel(curve, 125);
			r19Curve[1] = HlSplConverter.CurveHelpers.GetLevel(curve, 160);
			r19Curve[2] = HlSplConverter.CurveHelpers.GetLevel(curve, 200);
			r19Curve[3] = HlSplConverter.CurveHelpers.GetLevel(curve, 250);
			r19Curve[4] = HlSplConverter.CurveHelpers.GetLevel(curve, 315);
			r19Curve[5] = HlSplConverter.CurveHelpers.GetLevel(curve, 400);
			r19Curve[6] = HlSplConverter.CurveHelpers.GetLevel(curve, 500);
			r19Curve[7] = HlSplConverter.CurveHelpers.GetLevel(curve, 630);
			r19Curve[8] = HlSplConverter.CurveHelpers.GetLevel(curve, 800);
			r19Curve[9] = HlSplConverter.CurveHelpers.GetLevel(curve, 1000);
			r19Curve[10] = HlSplConverter.CurveHelpers.GetLevel(curve, 1250);
			r19Curve[11] = HlSplConverter.CurveHelpers.GetLevel(curve, 1600);
			r19Curve[12] = HlSplConverter.CurveHelpers.GetLevel(curve, 2000);
			r19Curve[13] = HlSplConverter.CurveHelpers.GetLevel(curve, 2500);
			r19Curve[14] = HlSplConverter.CurveHelpers.GetLevel(curve, 3150);
			r19Curve[15] = HlSplConverter.CurveHelpers.GetLevel(curve, 4000);
			r19Curve[16] = HlSplConverter.CurveHelpers.GetLevel(curve, 5000);
			r19Curve[17] = HlSplConverter.CurveHelpers.GetLevel(curve, 6300);
			r19Curve[18] = HlSplConverter.CurveHelpers.GetLevel(curve, 8000);
			return r19Curve;
		}

		/// <summary>
		/// Brings a 21-, 19- or 9-point RECD to 19 points. It then applies the coupler and earpiece
		/// conversions that the settings call for, returning a new array each time.
		/// </summary>
		private static double[] NormalizeRecdCurve(double[] recdCurve, FittingDetailsSettings fittingDetailSettings)
		{
			double[] correctedCurve = new double[NalCurveLength19];

			// A 21-point curve keeps entries 1 to 19 and drops its two end points.
			if (recdCurve.Length == 21)
			{
				for (int i = 0; i < NalCurveLength19; i++)
				{
					correctedCurve[i] = recdCurve[i + 1];
				}
			}
			else if (recdCurve.Length == NalCurveLength19)
			{
				correctedCurve = (double[])recdCurve.Clone();
			}
			else if (recdCurve.Length == NalCurveLength9)
			{
				// A 9-point curve is interpolated at the 19 band frequencies, as in
				// InterpolateR9toR19, but skipping NalUndefined entries.
				ICurve curve19 = new HlSplConverter.Curve();
				if (recdCurve[0] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(250, recdCurve[0]));
				}
				if (recdCurve[1] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(500, recdCurve[1]));
				}
				if (recdCurve[2] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(1000, recdCurve[2]));
				}
				if (recdCurve[3] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(1500, recdCurve[3]));
				}
				if (recdCurve[4] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(2000, recdCurve[4]));
				}
				if (recdCurve[5] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(3000, recdCurve[5]));
				}
				if (recdCurve[6] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(4000, recdCurve[6]));
				}
				if (recdCurve[7] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(6000, recdCurve[7]));
				}
				if (recdCurve[8] != NalUndefined)
				{
					curve19.Add(new HlSplConverter.Point(8000, recdCurve[8]));
				}
				correctedCurve[0] = HlSplConverter.CurveHelpers.GetLevel(curve19, 125);
				correctedCurve[1] = HlSplConverter.CurveHelpers.GetLevel(curve19, 160);
				correctedCurve[2] = HlSplConverter.CurveHelpers.GetLevel(curve19, 200);
				correctedCurve[3] = HlSplConverter.CurveHelpers.GetLevel(curve19, 250);
				correctedCurve[4] = HlSplConverter.CurveHelpers.GetLevel(curve19, 315);
				correctedCurve[5] = HlSplConverter.CurveHelpers.GetLevel(curve19, 400);
				correctedCurve[6] = HlSplConverter.CurveHelpers.GetLevel(curve19, 500);
				correctedCurve[7] = HlSplConverter.CurveHelpers.GetLevel(curve19, 630);
				correctedCurve[8] = HlSplConverter.CurveHelpers.GetLevel(curve19, 800);
				correctedCurve[9] = HlSplConverter.CurveHelpers.GetLevel(curve19, 1000);
				correctedCurve[10] = HlSplConverter.CurveHelpers.GetLevel(curve19, 1250);
				correctedCurve[11] = HlSplConverter.CurveHelpers.GetLevel(curve19, 1600);
				correctedCurve[12] = HlSplConverter.CurveHelpers.GetLevel(curve19, 2000);
				correctedCurve[13] = HlSplConverter.CurveHelpers.GetLevel(curve19, 2500);
				correctedCurve[14] = HlSplConverter.CurveHelpers.GetLevel(curve19, 3150);
				correctedCurve[15] = HlSplConverter.CurveHelpers.GetLevel(curve19, 4000);
				correctedCurve[16] = HlSplConverter.CurveHelpers.GetLevel(curve19, 5000);
				correctedCurve[17] = HlSplConverter.CurveHelpers.GetLevel(curve19, 6300);
				correctedCurve[18] = HlSplConverter.CurveHelpers.GetLevel(curve19, 8000);
			}
			else
			{
				throw new ArgumentOutOfRangeException("NormalizeRecdCurve: Can only handle R9, R19 or R21 curves");
			}

			// The coupler conversion runs before the earpiece conversion, and each works on the
			// output of the step before.
			if (fittingDetailSettings.NalNl2Coupler == NalNl2Coupler.COUPLER)
			{
				// Convert from HA2 to HA1
				correctedCurve = ConvertHA2ToHA1(correctedCurve);
			}
			
			if (fittingDetailSettings.NalNl2Earpiece == NalNl2Earpiece.NAL_NL1_NAL_R_MOLD)
			{
				// Convert from Tip to Mold
				correctedCurve = ConvertTipToMold(correctedCurve);
			}
			return correctedCurve;
		}
		
		/// <summary>
		/// Converts an 19 point curve from HA2 coupler to HA1
		/// </summary>
		/// <param name="recdCurve"></param>
		/// <returns></returns>
		private static double[] ConvertHA2ToHA1(double[] recdCurve)
		{
			if (recdCurve.Length != NalCurveLength19)
				throw new ArgumentOutOfRangeException("Can only convert HA2 to HA1 for 19 point curves");

			// Each defined point gets the index-based offset from GetRECD_HA1_HA2 added.
			// NalUndefined points are not copied and come out as 0, because the new array starts
			// zeroed.
			double[] freqSpecificValues = new double[recdCurve.Length];
			for (int i = 0; i < recdCurve.Length; i++)
			{
				if (recdCurve[i] != NalUndefined)
				{
					freqSpecificValues[i] = recdCurve[i] + GetRECD_HA1_HA2(i);
				}
			}
			return freqSpecificValues;
		}

		/// <summary>
		/// Converts an 19 point curve from tip to mold
		/// </summary>
		/// <param name="recdCurve"></param>
		/// <returns></returns>
		private static double[] ConvertTipToMold(double[] recdCurve)
		{
			if (recdCurve.Length != NalCurveLength19)
				throw new ArgumentOutOfRangeException("Can only convert Tip to Mold for 19 point curves");

			// Each defined point has GetRECD_MoldFoam subtracted. As in ConvertHA2ToHA1,
			// NalUndefined points come out as 0.
			double[] freqSpecificValues = new double[recdCurve.Length];
			for (int i = 0; i < recdCurve.Length; i++)
			{
				if (recdCurve[i] != NalUndefined)
				{
					freqSpecificValues[i] = recdCurve[i] - GetRECD_MoldFoam(i);
				}
			}
			return freqSpecificValues;
		}

		#region HA1 to HA2 conversion

		private static double GetRECD_MoldFoam(int frequencyIndex)
		{
			// Index-based offset: a sine term minus 1.9, where a logistic divisor suppresses the
			// sine above index 16.5. Index 0 gives about -3.0 and index 18 about -1.90, so
			// ConvertTipToMold raises index 0 by about 3.
			return 4.5 * System.Math.Sin(0.085 * (System.Math.Pow(frequencyIndex, 1.4) - 3)) / (1 + System.Math.Exp(5 * (frequencyIndex - 16.5))) - 1.9;
		}

		private static double GetRECD_HA1_HA2(int frequencyIndex)
		{
			// Bell-shaped offset by band index, centred near 15.6 and settling at -0.5 far from
			// it. Index 0 gives -0.5, index 15 about 8.1 and index 16 about 8.5.
			return -0.5 + (9.27019 * System.Math.Exp(-0.203677 * System.Math.Pow(frequencyIndex - 15.6082, 2.0)));
		}
	

		#endregion
		#endregion

		#region TargetRule Interface
		private void test_Set_calcOnly(bool calcOnly)
		{
			// Passes the flag straight to the library.
			dllImports.test_Set_calcOnly(calcOnly);
            Log("test_Set_calcOnly", $"calcOnly={calcOnly}");
		}


		private int dllVersion(ref int major, ref int minor)
		{
			// The library fills major and minor through the ref arguments; the constructor casts
			// them to ushort.
			resultInt = dllImports.dllVersion(ref major, ref minor);
            Log("dllVersion", $"major={major}\tminor={minor}");
            return resultInt;
		}


		private int GetREDDindiv(double[] REDD, int defValues)
		{
			// Each wrapper from here on forwards its arguments to the dllImports entry of the same
			// name, stores the return value in resultInt and calls Log. Log has an empty body, so
			// the formatted argument strings are built and then discarded.
			resultInt = dllImports.GetREDDindiv(REDD, defValues);
            Log("GetREDDindiv", $"REDD={GetArray(REDD)}\tdefValues={defValues}");
            return resultInt;
		}
		private int GetREDDindiv9(double[] REDD, int defValues)
		{
			resultInt = dllImports.GetREDDindiv9(REDD, defValues);
            Log("GetREDDindiv9", $"REDD={GetArray(REDD)}\tdefValues={defValues}");
            return resultInt;
		}


		/// <summary>
		/// Fills REUR with 19 values for the given dateOfBirth, direction and mic. Callers here
		/// pass defValues 0 or 1.
		/// </summary>
		private int GetREURindiv(double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			resultInt = dllImports.GetREURindiv(REUR, defValues, dateOfBirth, direction, mic);
            Log("GetREURindiv", $"REUR={GetArray(REUR)}\t, defValues={defValues}\t, dateOfBirth={dateOfBirth}\t, direction={direction}\t, mic={mic}");
            return resultInt;
		}
		private int GetREURindiv9(double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			resultInt = dllImports.GetREURindiv9(REUR, defValues, dateOfBirth, direction, mic);
            Log("GetREURindiv9", $"REUR={GetArray(REUR)}\t, defValues={defValues}\t, dateOfBirth={dateOfBirth}\t, direction={direction}\t, mic={mic}");
            return resultInt;
		}


		private int SetREDDindiv(double[] REDD, int defValues)
		{
			resultInt = dllImports.SetREDDindiv(REDD, defValues);
            Log("SetREDDindiv", $"REDD={GetArray(REDD)}\t, defValues={defValues}");
            return resultInt;
		}

		private int SetREDDindiv9(double[] REDD, int defValues)
		{
			resultInt = dllImports.SetREDDindiv9(REDD, defValues);
			Log("SetREDDindiv9", $"REDD={GetArray(REDD)}\t, defValues={defValues}");
			return resultInt;
		}

		private int SetREURindiv(double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			resultInt = dllImports.SetREURindiv(REUR, defValues, dateOfBirth, direction, mic);
            Log("SetREURindiv", $"REUR={GetArray(REUR)}\t, defValues={defValues}\t, dateOfBirth={dateOfBirth}\t, direction={direction}\t, mic={mic}");
            return resultInt;
		}
		/// <summary>
		/// There is no 9-point import for this setter. The 9 values are interpolated to 19 points
		/// and passed to the 19-point SetREURindiv import instead.
		/// </summary>
		private int SetREURindiv9(double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			double[] REUR19 = InterpolateR9toR19(REUR);
			resultInt = dllImports.SetREURindiv(REUR19, defValues, dateOfBirth, direction, mic);
			Log("SetREURindiv9", $"REUR={GetArray(REUR19)}\t, defValues={defValues}\t, dateOfBirth={dateOfBirth}\t, direction={direction}\t, mic={mic}");
			return resultInt;
		}

		private int ReturnValues_NL2(double[] MAF, double[] BWC, double[] ESCD)
		{
			resultInt = dllImports.ReturnValues_NL2(MAF, BWC, ESCD);
            Log("ReturnValues_NL2", $"MAF={GetArray(MAF)}\t, BWC={GetArray(BWC)}\t, ESCD={GetArray(ESCD)}");
            return resultInt;
		}


		private int SetRECDh_indiv9_NL2(double[] RECDh, FittingDetailsSettings fittingDetails)
		{
			// fittingDetails is accepted but not passed on; only the curve reaches the library.
			resultInt = dllImports.SetRECDh_indiv9_NL2(RECDh);
			Log("SetRECDh_indiv9_NL2", $"RECDh={GetArray(RECDh)}");
			return resultInt;
		}
		private int SetRECDh_indiv_NL2(double[] RECDh, FittingDetailsSettings fittingDetails)
		{
			resultInt = dllImports.SetRECDh_indiv_NL2(RECDh);
            Log("SetRECDh_indiv_NL2", $"RECDh={GetArray(RECDh)}");
            return resultInt;
		}

		private int SetRECDt_indiv9_NL2(double[] RECDt, FittingDetailsSettings fittingDetails)
		{
			// fittingDetails is not passed on here either; only the 9-point curve reaches the
			// library.
			resultInt = dllImports.SetRECDt_indiv9_NL2(RECDt);
			Log("SetRECDt_indiv9_NL2", $"RECDt={GetArray(RECDt)}");
			return resultInt;
		}
		private int SetRECDt_indiv_NL2(double[] RECDt, FittingDetailsSettings fittingDetails)
		{
			resultInt = dllImports.SetRECDt_indiv_NL2(RECDt);
            Log("SetRECDt_indiv_NL2", $"RECDt={GetArray(RECDt)}");
            return resultInt;
		}


		private int GetRECDt_indiv9_NL2(double[] RECDt, int RECDmeasType, int dateOfBirth,
						   int aidType, int tubing, int vent, int earpiece, int coupler, int fittingDepth)
		{
			// GetAdultEquivalentAudiogram calls this with a 19-sized array and reads only the
			// first nine entries.
			resultInt = dllImports.GetRECDt_indiv9_NL2(RECDt, RECDmeasType, dateOfBirth,
				aidType, tubing, vent, earpiece, coupler, fittingDepth);
            Log("GetRECDt_indiv9_NL2", $"RECDt={GetArray(RECDt)}\tRECDmeasType={RECDmeasType}\tdateOfBirth={dateOfBirth}\taidType={aidType}\ttubing={tubing}\tvent={vent}\tearpiece={earpiece}\tcoupler={coupler}\tfittingDepth={fittingDepth}");
            return resultInt;
		}
		private int GetRECDt_indiv_NL2(double[] RECDt, int RECDmeasType, int dateOfBirth,
							   int aidType, int tubing, int vent, int earpiece, int coupler, int fittingDepth)
		{
			resultInt = dllImports.GetRECDt_indiv_NL2(RECDt, RECDmeasType, dateOfBirth,
				aidType, tubing, vent, earpiece, coupler, fittingDepth);
            Log("GetRECDt_indiv_NL2", $"RECDt={GetArray(RECDt)}\tRECDmeasType={RECDmeasType}\tdateOfBirth={dateOfBirth}\taidType={aidType}\ttubing={tubing}\tvent={vent}\tearpiece={earpiece}\tcoupler={coupler}\tfittingDepth={fittingDepth}");
            return resultInt;
		}


		private int GetRECDh_indiv9_NL2_(double[] RECDh, int RECDmeasType, int dateOfBirth,
						   int aidType, int tubing, int vent, int coupler, int fittingDepth)
		{
			// The wrapper name ends in an underscore, but it forwards to the GetRECDh_indiv9_NL2
			// import.
			resultInt = dllImports.GetRECDh_indiv9_NL2(RECDh, RECDmeasType, dateOfBirth,
				aidType, tubing, vent, coupler, fittingDepth);
            Log("GetRECDh_indiv9_NL2", $"RECDh={GetArray(RECDh)}\tRECDmeasType={RECDmeasType}\tdateOfBirth={dateOfBirth}\taidType={aidType}\ttubing={tubing}\tvent={vent}\tcoupler={coupler}\tfittingDepth={fittingDepth}");
            return resultInt;
		}
		private int GetRECDh_indiv_NL2(double[] RECDh, int RECDmeasType, int dateOfBirth,
							   int aidType, int tubing, int vent, int coupler, int fittingDepth)
		{
			resultInt = dllImports.GetRECDh_indiv_NL2(RECDh, RECDmeasType, dateOfBirth,
				aidType, tubing, vent, coupler, fittingDepth);
            Log("GetRECDh_indiv_NL2", $"RECDh={GetArray(RECDh)}\tRECDmeasType={RECDmeasType}\tdateOfBirth={dateOfBirth}\taidType={aidType}\ttubing={tubing}\tvent={vent}\tcoupler={coupler}\tfittingDepth={fittingDepth}");
            return resultInt;
		}


		private int RealEarInsertionGain_NL2(double[] REIR, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic, double[] ACother, int noOfAids)
		{
			// Apply reads REIR as the LPP insertion target in real-ear mode.
			resultInt = dllImports.RealEarInsertionGain_NL2(REIR, AC, BC, L,
				limiting, channels, direction, mic, ACother, noOfAids);
		    Log("RealEarInsertionGain_NL2", $"REIR={GetArray(REIR)}\tAC={GetArray(AC)}\tBC={GetArray(BC)}\tL={L}\tlimiting={limiting}\tchannels={channels}\tdirection={direction}\tmic={mic}\tACother={GetArray(ACother)}\tnoOfAids={noOfAids}");
            return resultInt;
		}
		private int RealEarAidedGain_NL2(double[] REAG, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic, double[] ACother, int noOfAids)
		{
			// Apply reads REAG as the LPP aided target in real-ear mode.
			resultInt = dllImports.RealEarAidedGain_NL2(REAG, AC, BC, L,
				limiting, channels, direction, mic, ACother, noOfAids);
            Log("RealEarAidedGain_NL2", $"REAG={GetArray(REAG)}\tAC={GetArray(AC)}\tBC={GetArray(BC)}\tL={L}\tlimiting={limiting}\tchannels={channels}\tdirection={direction}\tmic={mic}\tACother={GetArray(ACother)}\tnoOfAids={noOfAids}");
            return resultInt;
		}

		private int TccCouplerGain_NL2(double[] TccCG, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic, int target, int aidType,
			double[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, int[] lineType)
		{
			// Apply uses this in coupler mode for both the insertion pass and the aided pass, with
			// RECDmeasType 1 and the shared lineType buffer.
			resultInt = dllImports.TccCouplerGain_NL2(TccCG, AC, BC, L,
				limiting, channels, direction, mic, target, aidType,
				ACother, noOfAids, tubing, vent, RECDmeasType, lineType);
            Log("TccCouplerGain_NL2", $"TccCG={GetArray(TccCG)}\tAC={GetArray(AC)}\tBC={GetArray(BC)}\tL={L}\tlimiting={limiting}\tchannels={channels}\tdirection={direction}\tmic={mic}\ttarget={target}\taidType={aidType}\tACother={GetArray(ACother)}\tnoOfAids={noOfAids}\ttubing={tubing}\tvent={vent}\tRECDmeasType={RECDmeasType}\tlineType={GetArray(lineType)}");
            return resultInt;
		}

		private int EarSimulatorGain_NL2(double[] ESG, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic, int target,
			int aidType, double[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, int[] lineType)
		{
			// Unlike most wrappers here, this one does not call Log.
			resultInt = dllImports.EarSimulatorGain_NL2(ESG, AC, BC, L,
				limiting, channels, direction, mic, target,
				aidType, ACother, noOfAids, tubing, vent, RECDmeasType, lineType);
			return resultInt;
		}


		/// <summary>
		/// The argument order differs from TccInputOutputCurve_NL2: direction and mic come before
		/// limiting and channels. Apply passes its arguments in this order.
		/// </summary>
		private int RealEarInputOutputCurve_NL2(double[] REIO, double[] REIOunl, double[] AC, double[] BC,
			int graphFreq, int startLevel, int finishLevel, int direction, int mic,
			int limiting, int channels, int target, double[] ACother, int noOfAids)
		{
			resultInt = dllImports.RealEarInputOutputCurve_NL2(REIO, REIOunl, AC, BC,
				graphFreq, startLevel, finishLevel, direction, mic,
				limiting, channels, target, ACother, noOfAids);
			return resultInt;
		}
		private int TccInputOutputCurve_NL2(double[] TccIO, double[] TccIOunl, double[] AC, double[] BC,
			int graphFreq, int startLevel, int finishLevel,
			int limiting, int channels, int direction, int mic,
			int target, int aidType, double[] ACother, int noOfAids, int tubing, int vent,
			int RECDmeasType, int[] lineType)
		{
			// REIO-style output fills TccIO for each input level from startLevel to finishLevel;
			// Apply reads entry level minus 40.
			resultInt = dllImports.TccInputOutputCurve_NL2(TccIO, TccIOunl, AC, BC,
				graphFreq, startLevel, finishLevel,
				limiting, channels, direction, mic,
				target, aidType, ACother, noOfAids, tubing, vent, RECDmeasType, lineType);
			return resultInt;
		}
		private int EarSimulatorInputOutputCurve_NL2(double[] ESIO, double[] ESIOunl, double[] AC, double[] BC,
			int graphFreq, int startLevel, int finishLevel,
			int limiting, int channels, int direction, int mic,
			int target, int aidType, double[] ACother, int noOfAids, int tubing, int vent,
			int RECDmeasType, int[] lineType)
		{
			resultInt = dllImports.EarSimulatorInputOutputCurve_NL2(ESIO, ESIOunl, AC, BC,
				graphFreq, startLevel, finishLevel,
				limiting, channels, direction, mic,
				target, aidType, ACother, noOfAids, tubing, vent, RECDmeasType, lineType);
			return resultInt;
		}


		private int setBWC(int channels, double[] crossOver)
		{
			// Passes the channel count and crossover array from CrossOverFrequencies_NL2 to the
			// library.
			resultInt = dllImports.setBWC(channels, crossOver);
            Log("setBWC", $"channels={channels}\tcrossOver={GetArray(crossOver)}");
            return resultInt;
		}


		private int CompressionThreshold_NL2(double[] CT, int bandWidth,
			int selection, int WBCT, int aidType, int direction, int mic, int[] calcCh)
		{
			// The library writes the per-band thresholds into CT; calcCh gives each band's channel
			// number.
			resultInt = dllImports.CompressionThreshold_NL2(CT, bandWidth,
				selection, WBCT, aidType, direction, mic, calcCh);
            Log("CompressionThreshold_NL2", $"CT={GetArray(CT)}\tbandWidth={bandWidth}\tselection={selection}\tWBCT={WBCT}\taidType={aidType}\tdirection={direction}\tmic={mic}\tcalcCh={GetArray(calcCh)}");
            return resultInt;
		}

		/// <summary>
		/// The setters return nothing; the values they pass are not repeated in later gain calls.
		/// </summary>
		private void SetAdultChild(int adultChild, int dateOfBirth)
		{
			dllImports.SetAdultChild(adultChild, dateOfBirth);
            Log("SetAdultChild", $"adultChild={adultChild}\tdateOfBirth={dateOfBirth}");
        }

		private void SetExperience(int experience)
		{
			dllImports.SetExperience(experience);
            Log("SetExperience", $"experience={experience}");
        }

		private void SetCompSpeed(int compSpeed)
		{
			dllImports.SetCompSpeed(compSpeed);
            Log("SetCompSpeed", $"compSpeed={compSpeed}");
        }

		private void SetTonalLanguage(int tonal)
		{
			dllImports.SetTonalLanguage(tonal);
            Log("SetTonalLanguage", $"tonal={tonal}");
        }

		private void SetGender(int gender)
		{
			dllImports.SetGender(gender);
            Log("SetGender", $"gender={gender}");
        }


		private int getMPO_NL2(double[] MPO, int type, double[] AC, double[] BC,
			int channels, int limiting)
		{
			// type selects the real-ear or the coupler MPO variant that Apply passes.
			resultInt = dllImports.getMPO_NL2(MPO, type, AC, BC, channels, limiting);
			return resultInt;
		}
		private int AidedThreshold_NL2(double[] AT, double[] AC, double[] BC, double[] CT, int dbOption,
				  double[] ACother, int noOfAids, int limiting, int channels, int direction, int mic)
		{
			// dbOption is passed as 0 by Apply.
			resultInt = dllImports.AidedThreshold_NL2(AT, AC, BC, CT, dbOption,
				ACother, noOfAids, limiting, channels, direction, mic);
			return resultInt;
		}


		private int Speech_o_Gram_NL2(double[] Speech_rms, double[] Speech_max,
			double[] Speech_min, double[] Speech_thresh, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic,
			double[] ACother, int noOfAids)
		{
			resultInt = dllImports.Speech_o_Gram_NL2(Speech_rms, Speech_max,
				Speech_min, Speech_thresh, AC, BC, L,
				limiting, channels, direction, mic, ACother, noOfAids);
			return resultInt;
		}


		private int CrossOverFrequencies_NL2(double[] CFArray, int channels, double[] AC, double[] BC, int[] FreqInCh)
		{
			resultInt = dllImports.CrossOverFrequencies_NL2(CFArray, channels, AC, BC, FreqInCh);
            Log("CrossOverFrequencies_NL2", $"CFArray={GetArray(CFArray)}\tchannels={channels}\tAC={GetArray(AC)}\tBC={GetArray(BC)}\tFreqInCh={GetArray(FreqInCh)}");
            return resultInt;
		}


		private int CenterFrequencies(int[] centerF, double[] CFArray, int channels)
		{
			// Fills centerF from the crossover array.
			resultInt = dllImports.CenterFrequencies(centerF, CFArray, channels);
			return resultInt;
		}


		private int CompressionRatio_NL2(double[] CR, int channels, int[] centreFreq, double[] AC, double[] BC,
				 int direction, int mic, int limiting, double[] ACother, int noOfAids)
		{
			resultInt = dllImports.CompressionRatio_NL2(CR, channels, centreFreq, AC, BC,
				direction, mic, limiting, ACother, noOfAids);
            Log("CompressionRatio_NL2", $"CR={GetArray(CR)}\tchannels={channels}\tcentreFreq={GetArray(centreFreq)}\tAC={GetArray(AC)}\tBC={GetArray(BC)}\tdirection={direction}\tmic={mic}\tlimiting={limiting}\tACother={GetArray(ACother)}\tnoOfAids={noOfAids}");
            return resultInt;
		}


		private double GainAt_NL2(int freqRequired, int targetType, double[] AC, double[] BC, double L,
			int limiting, int channels, int direction, int mic, double[] ACother, int noOfAids,
			int bandWidth, int target, int aidType,
			int tubing, int vent, int RECDmeasType)
		{
			// The double result is stored in resultDouble rather than resultInt.
			resultDouble = dllImports.GainAt_NL2(freqRequired, targetType, AC, BC, L,
				limiting, channels, direction, mic, ACother, noOfAids,
				bandWidth, target, aidType, tubing, vent, RECDmeasType);
			return resultDouble;
		}

		private double Get_SI_NL2(int s, double[] REAG, double[] limit)
		{
			// Returns the library's double result and keeps a copy in resultDouble.
			resultDouble = dllImports.Get_SI_NL2(s, REAG, limit);
			return resultDouble;
		}

		private double Get_SII(int nCompSpeed, double[] Speech_thresh, int s,
			double[] REAG, double[] REAGp, double[] REAGm, double[] REUR)
		{
			resultDouble = dllImports.Get_SII(nCompSpeed, Speech_thresh, s,
				REAG, REAGp, REAGm, REUR);
			return resultDouble;
		}


		private int GetMLE(double[] mle_dB_, int aidType, int direction, int mic)
		{
			// Fills mle_dB_ with 19 values in dB, which GetMle converts to cB.
			resultInt = dllImports.GetMLE(mle_dB_, aidType, direction, mic);
			return resultInt;
		}

		/// <summary>
		/// The empty body discards every method name and argument string passed to it.
		/// </summary>
		internal void Log(string methodName, string args = null)
		{ }
		#endregion TargetRule Interface
		/// <summary>
		/// Formats as an opening brace, each value with two decimals followed by a tab, then a
		/// closing brace, for example {1.50\t2.00\t}.
		/// </summary>
		private string GetArray(double[] array)
		{
			string ret = "{";
			for (int i = 0; i < array.Length; i++)
				ret += String.Format("{0:0.00}\t", array[i]);

			ret += "}";
			return ret;
		}
		/// <summary>
		/// Uses the same two-decimal format for ints, so 5 prints as 5.00.
		/// </summary>
		private string GetArray(int[] array)
		{
			string ret = "{";
			for (int i = 0; i < array.Length; i++)
				ret += String.Format("{0:0.00}\t", array[i]);

			ret += "}";
			return ret;
		}
	}
}
