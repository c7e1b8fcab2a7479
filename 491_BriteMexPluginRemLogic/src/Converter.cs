/*
 * Maps enum values and frequency curves between the plugin's own types and the ExternalTargetRule
 * types through extension methods named Convert, plus GetTransducer. Each enum conversion is a
 * switch table with its own fallback for unlisted values, so a new source member silently takes
 * that fallback rather than failing. The curve conversions run through private helpers. Audiogram
 * points are interpolated onto the 24-point grid on a log-frequency scale, and 161- or
 * 21-resolution curves are remapped to 24 points with the missing frequencies interpolated. A
 * 24-point curve is completed and sampled back into an R21 curve. Values are divided by 10 going
 * into Curve24 and multiplied by 10 coming back, and undefined points pass through unscaled.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic
{
	/// <summary>
	/// Converts properties between Rem.Data and the external TargetRule definitions
	/// </summary>
	static class Converter
	{
		#region Convert ClientType

		/// <summary>
		/// Maps the plugin's client type to the external one; only Adult and Dependent are listed,
		/// and the default also yields Dependent.
		/// </summary>
		internal static ExternalTargetRule.ClientType Convert(
			this DataTypes.ClientType clientType)
		{
			switch (clientType)
			{
				case Plugin.Rem.DataTypes.ClientType.Adult:
					return ExternalTargetRule.ClientType.Adult;
				case Plugin.Rem.DataTypes.ClientType.Dependent:
					return ExternalTargetRule.ClientType.Dependent;
				// Unlisted values, including any members added to the enum later, become Dependent
				// rather than raising an error.
				default:
					return ExternalTargetRule.ClientType.Dependent;
			}
		}

		/// <summary>
		/// Gender passes through by name; default shares its section with Unknown, so any value not
		/// listed becomes Unknown.
		/// </summary>
		internal static ExternalTargetRule.Gender Convert(
			this IxbeVel.MeasurementMetaData.Interface.Gender gender)
		{
			switch (gender)
			{ 
				default:
				case IxbeVel.MeasurementMetaData.Interface.Gender.Unknown:
					return ExternalTargetRule.Gender.Unknown;
				case IxbeVel.MeasurementMetaData.Interface.Gender.Male:
					return ExternalTargetRule.Gender.Male;
				case IxbeVel.MeasurementMetaData.Interface.Gender.Female:
					return ExternalTargetRule.Gender.Female;
			}
		}

		#endregion
		#region Convert FittingMode

		/// <summary>
		/// Default shares the Unilateral section, so any value other than Binaural is sent as
		/// Unilateral.
		/// </summary>
		internal static ExternalTargetRule.FittingMode Convert(
			this Types.FittingMode fittingMode)
		{
			switch (fittingMode)
			{
				default:
				case Types.FittingMode.Unilateral:
					return ExternalTargetRule.FittingMode.Unilateral;
				case Types.FittingMode.Binaural:
					return ExternalTargetRule.FittingMode.Binaural;
			}
		}

		#endregion
		#region Convert TargetRuleType

		/// <summary>
		/// Callers get null for every non-custom rule and must check the result before reading it;
		/// the custom case copies Name across unchanged.
		/// </summary>
		internal static ExternalTargetRule.TargetRuleType Convert(
			this DataTypes.TargetRuleType targetRuleType)
		{
			//Only a custom target rule is converted
			if (targetRuleType.Rule == DataTypes.TargetRule.Custom)
			{
				return new ExternalTargetRule.TargetRuleType(
					ExternalTargetRule.TargetRule.Custom,
					targetRuleType.Name);
			}

			//Return a null target rule type for any other target rule
			return null;
		}

		#endregion
		#region LS_Input

		/// <summary>
		/// Groups signal outputs by transducer family: the four Diotech outputs, the four FF
		/// outputs, the four AXCI outputs, the four Fonix outputs and the four SpeechAtomDemo
		/// outputs each share one selection.
		/// </summary>
		internal static ExternalTargetRule.TransducerSelection GetTransducer(
			this TSignalOutput signalOutput)
		{
			switch (signalOutput)
			{
				case TSignalOutput.DiotechSpeechStd:
				case TSignalOutput.DiotechSpeechMixStd:
				case TSignalOutput.DiotechNormalStd:
				case TSignalOutput.DiotechSpeechMixStdFm:
					return ExternalTargetRule.TransducerSelection.Diotech;
				case TSignalOutput.FFSpeech:
				case TSignalOutput.FFSpeechMix:
				case TSignalOutput.FFPinkNoise:
				case TSignalOutput.FFSpeechMixFM:
					return ExternalTargetRule.TransducerSelection.FF;
				case TSignalOutput.AXCIStdOne:
				case TSignalOutput.AXCIStdK:
				case TSignalOutput.AXCIStdTwelve:
				case TSignalOutput.AXCIStdOneFM:
					return ExternalTargetRule.TransducerSelection.AXCIEv;
				case TSignalOutput.FonixGardenSpeech:
				case TSignalOutput.FonixSumaSpeechNoiseLoc:
				case TSignalOutput.FonixSumaPinkNoiseLoc:
				case TSignalOutput.FonixSumaSpeechMix:
					return ExternalTargetRule.TransducerSelection.FonixOLD;
				case TSignalOutput.SpeechAtomDemo:
				case TSignalOutput.SpeechAtomDemoSpeech:
				case TSignalOutput.SpeechAtomDemoSpeechMix:
				case TSignalOutput.SpeechAtomDemoSpeechMixFM:
					return ExternalTargetRule.TransducerSelection.SpeechAtomDemo;
				case TSignalOutput.None:
					return ExternalTargetRule.TransducerSelection.None;
				// Unlisted outputs fall back to FF here, whereas the LS_SignalOutput conversion
				// below falls back to None for the same input.
				default:
					return ExternalTargetRule.TransducerSelection.FF;
			}
		}

		/// <summary>
		/// Maps the same signal outputs to an LS_SignalOutput, grouped differently from
		/// GetTransducer: FF and AXCI outputs are merged into Kent, Diotech becomes One, Fonix
		/// becomes Fonix and SpeechAtomDemo becomes Twelve.
		/// </summary>
		internal static ExternalTargetRule.LS_SignalOutput Convert(
			this TSignalOutput signal)
		{
			switch (signal)
			{
				case TSignalOutput.FFSpeech:
				case TSignalOutput.FFSpeechMix:
				case TSignalOutput.FFPinkNoise:
				case TSignalOutput.AXCIStdOne:
				case TSignalOutput.AXCIStdK:
				case TSignalOutput.AXCIStdTwelve:
				case TSignalOutput.FFSpeechMixFM:
				case TSignalOutput.AXCIStdOneFM:
					return ExternalTargetRule.LS_SignalOutput.Kent;
				case TSignalOutput.DiotechSpeechStd:
				case TSignalOutput.DiotechSpeechMixStd:
				case TSignalOutput.DiotechNormalStd:
				case TSignalOutput.DiotechSpeechMixStdFm:
					return ExternalTargetRule.LS_SignalOutput.One;
				case TSignalOutput.FonixGardenSpeech:
				case TSignalOutput.FonixSumaSpeechMix:
				case TSignalOutput.FonixSumaSpeechNoiseLoc:
				case TSignalOutput.FonixSumaPinkNoiseLoc:
					return ExternalTargetRule.LS_SignalOutput.Fonix;
				case TSignalOutput.SpeechAtomDemo:
				case TSignalOutput.SpeechAtomDemoSpeech:
				case TSignalOutput.SpeechAtomDemoSpeechMix:
				case TSignalOutput.SpeechAtomDemoSpeechMixFM:
					return ExternalTargetRule.LS_SignalOutput.Twelve;
				case TSignalOutput.None:
					return ExternalTargetRule.LS_SignalOutput.None;
			}
			// Reached only for values the switch does not list, which are sent as None.
			return ExternalTargetRule.LS_SignalOutput.None;

		}

		/// <summary>
		/// Four signal types map by name.
		/// </summary>
		internal static ExternalTargetRule.LS_Signal Convert(
			this TSignalType signal)
		{
			switch (signal)
			{
				case TSignalType.None:
					return ExternalTargetRule.LS_Signal.None;
				case TSignalType.SpeechMix:
					return ExternalTargetRule.LS_Signal.SpeechMix;
				case TSignalType.PinkNoise:
					return ExternalTargetRule.LS_Signal.PinkNoise;
				case TSignalType.SpeechMixFM:
					return ExternalTargetRule.LS_Signal.SpeechMixFM;
			}

			// Any other signal type is sent as SpeechMix, not None.
			return ExternalTargetRule.LS_Signal.SpeechMix;
		}
		#endregion
		#region LoudnessScalingMethod

		/// <summary>
		/// Translates the numbered method values: ModerateOnly_5 maps to GerberOnly and Modified_2
		/// maps to Gerber, while the LoudnessScaling entries keep their names without the numeric
		/// suffix.
		/// </summary>
		internal static ExternalTargetRule.LoudnessScalingMethod Convert(
			this LoudnessScalingMethod method)
		{
			switch (method)
			{
				case LoudnessScalingMethod.LoudnessScaling110Only_4:
					return ExternalTargetRule.LoudnessScalingMethod.LoudnessScaling110Only;
				case LoudnessScalingMethod.ModerateOnly_5:
					return ExternalTargetRule.LoudnessScalingMethod.GerberOnly;
				case LoudnessScalingMethod.LoudnessScaling_1:
					return ExternalTargetRule.LoudnessScalingMethod.LoudnessScaling;
				case LoudnessScalingMethod.Modified_2:
					return ExternalTargetRule.LoudnessScalingMethod.Gerber;
				case LoudnessScalingMethod.LoudnessScaling110_3:
					return ExternalTargetRule.LoudnessScalingMethod.LoudnessScaling110;
				case LoudnessScalingMethod.None_0:
					return ExternalTargetRule.LoudnessScalingMethod.None;

			}
			// Any unlisted method is sent as LoudnessScaling110Only.
			return ExternalTargetRule.LoudnessScalingMethod.LoudnessScaling110Only;
		}

		#endregion
		#region AidedCondition

		/// <summary>
		/// Three conditions map by name.
		/// </summary>
		internal static ExternalTargetRule.AidedCondition Convert(
			this BriteMex.Data.Audiogram.AudCommon.THICondition aided)
		{
			switch (aided)
			{
				case THICondition.A_C_B:
					return ExternalTargetRule.AidedCondition.A_C_B;
				case THICondition.A_B:
					return ExternalTargetRule.AidedCondition.A_B;
				case THICondition.A_Only:
					return ExternalTargetRule.AidedCondition.A_Only;
			}
			// Unlisted conditions fall back to A_C_B.
			return ExternalTargetRule.AidedCondition.A_C_B;
		}

		#endregion
		#region H_I_Type

		/// <summary>
		/// Default shares the Pediatric section, so an unlisted hearing aid type becomes Pediatric
		/// rather than Unknown; Unknown comes only from an explicit Unknown input.
		/// </summary>
		internal static ExternalTargetRule.H_I_Type Convert(
			this DataTypes.CustomHearingAidType hiType)
		{
			switch (hiType)
			{
				default:
				case DataTypes.CustomHearingAidType.Pediatric:
					return ExternalTargetRule.H_I_Type.Pediatric;
				case DataTypes.CustomHearingAidType.Unknown:
					return ExternalTargetRule.H_I_Type.Unknown;
				case DataTypes.CustomHearingAidType.AnalogLinear:
					return ExternalTargetRule.H_I_Type.AnalogLinear;
				case DataTypes.CustomHearingAidType.AnalogWDRC:
					return ExternalTargetRule.H_I_Type.AnalogWDRC;
				case DataTypes.CustomHearingAidType.DigitalLinear:
					return ExternalTargetRule.H_I_Type.DigitalLinear;
				case DataTypes.CustomHearingAidType.DigitalWDRC:
					return ExternalTargetRule.H_I_Type.DigitalWDRC;
			}
		}

		#endregion
		#region Venting

		/// <summary>
		/// Unlisted venting values become OpenFit because default shares that section.
		/// </summary>
		internal static ExternalTargetRule.Venting Convert(
			this DataTypes.CustomVentingType venting)
		{
			switch (venting)
			{
				default:
				case DataTypes.CustomVentingType.OpenFit:
					return ExternalTargetRule.Venting.OpenFit;
				case DataTypes.CustomVentingType.NonOpenFit:
					return ExternalTargetRule.Venting.NonOpenFit;
				case DataTypes.CustomVentingType.OpenFit3:
					return ExternalTargetRule.Venting.OpenFit3;
				case DataTypes.CustomVentingType.SmallVent2:
					return ExternalTargetRule.Venting.SmallVent2;
				case DataTypes.CustomVentingType.LargeVent4:
					return ExternalTargetRule.Venting.LargeVent4;
			}
		}

		#endregion
		#region H_I_ProgramType

		/// <summary>
		/// Any program type other than Directional is sent as Omni.
		/// </summary>
		internal static ExternalTargetRule.H_I_ProgramType Convert(
			this DataTypes.CustomProgramType programType)
		{
			switch (programType)
			{
				default:
				case DataTypes.CustomProgramType.Omni:
					return ExternalTargetRule.H_I_ProgramType.Omni;
				case DataTypes.CustomProgramType.Directional:
					return ExternalTargetRule.H_I_ProgramType.Directional;
			}
		}

		#endregion
		#region CompressionType

		/// <summary>
		/// Any compression type other than Linear is sent as NonLinear.
		/// </summary>
		internal static ExternalTargetRule.CompressionType Convert(
			this DataTypes.CompressionType compression)
		{
			switch (compression)
			{
				default:
				case DataTypes.CompressionType.NonLinear:
					return ExternalTargetRule.CompressionType.NonLinear;
				case DataTypes.CompressionType.Linear:
					return ExternalTargetRule.CompressionType.Linear;
			}
		}

		#endregion
		#region Transducer

		/// <summary>
		/// Eight transducers map by name; anything else becomes Unknown.
		/// </summary>
		internal static ExternalTargetRule.Transducer Convert(
			this DataTypes.CustomTransducer transducer)
		{
			switch (transducer)
			{
				case DataTypes.CustomTransducer.AxciEV:
					return ExternalTargetRule.Transducer.AxciEV;
				case DataTypes.CustomTransducer.Fonix:
					return ExternalTargetRule.Transducer.Fonix;
				case DataTypes.CustomTransducer.Gorilla:
					return ExternalTargetRule.Transducer.Gorilla;
				case DataTypes.CustomTransducer.Unknown:
					return ExternalTargetRule.Transducer.Unknown;
				case DataTypes.CustomTransducer.Catamaran:
					return ExternalTargetRule.Transducer.Catamaran;
				case DataTypes.CustomTransducer.Cayenne:
					return ExternalTargetRule.Transducer.Cayenne;
				case DataTypes.CustomTransducer.Mistral:
					return ExternalTargetRule.Transducer.Mistral;
				case DataTypes.CustomTransducer.SpeechAtom:
					return ExternalTargetRule.Transducer.SpeechAtom;
				default:
					return ExternalTargetRule.Transducer.Unknown;
			}
		}

		#endregion
		#region EarPiece

		/// <summary>
		/// Any earpiece other than OpenDome is sent as ClosedDome.
		/// </summary>
		internal static ExternalTargetRule.EarPiece Convert(
			this DataTypes.CustomEarpiece earpiece)
		{
			switch (earpiece)
			{
				default:
				case DataTypes.CustomEarpiece.ClosedDome:
					return ExternalTargetRule.EarPiece.ClosedDome;
				case DataTypes.CustomEarpiece.OpenDome:
					return ExternalTargetRule.EarPiece.OpenDome;
			}
		}

		#endregion
		#region CouplerAdapter

		/// <summary>
		/// Only Used maps to Used; every other adapter value becomes NotUsed.
		/// </summary>
		internal static ExternalTargetRule.CouplerAdapter Convert(
			this DataTypes.CustomCouplerAdapter adapter)
		{
			switch (adapter)
			{
				case DataTypes.CustomCouplerAdapter.Used:
					return ExternalTargetRule.CouplerAdapter.Used;
				default:
				case DataTypes.CustomCouplerAdapter.NotUsed:
					return ExternalTargetRule.CouplerAdapter.NotUsed;
			}
		}

		#endregion
		#region ReugOrientation

		/// <summary>
		/// Vertical and Oblique map by name; Horizontal and any unlisted value become Horizontal.
		/// </summary>
		internal static ExternalTargetRule.ReugOrientation Convert(
			this DataTypes.CustomReugOrientation orientation)
		{
			switch (orientation)
			{
				default:
				case DataTypes.CustomReugOrientation.Horizontal:
					return ExternalTargetRule.ReugOrientation.Horizontal;
				case DataTypes.CustomReugOrientation.Vertical:
					return ExternalTargetRule.ReugOrientation.Vertical;
				case DataTypes.CustomReugOrientation.Oblique:
					return ExternalTargetRule.ReugOrientation.Oblique;
			}
		}

		#endregion
		#region SignalType

		/// <summary>
		/// Several source types collapse onto one external type here, so the mapping cannot be
		/// reversed exactly.
		/// </summary>
		internal static ExternalTargetRule.SignalType Convert(
			this IxbeVel.MediaConfiguration.SignalType signalType)
		{
			switch (signalType)
			{
				case IxbeVel.MediaConfiguration.SignalType.ITUShaped:
					return ExternalTargetRule.SignalType.ITUShaped;
				case IxbeVel.MediaConfiguration.SignalType.PinkNoise:
					return ExternalTargetRule.SignalType.PinkNoise;
				case IxbeVel.MediaConfiguration.SignalType.SpeechMix:
					return ExternalTargetRule.SignalType.SpeechMix;
				case IxbeVel.MediaConfiguration.SignalType.SpeechShaped:
					return ExternalTargetRule.SignalType.SpeechShaped;
				case IxbeVel.MediaConfiguration.SignalType.SpeechMixShaped:
					return ExternalTargetRule.SignalType.SpeechMixShaped;
				case IxbeVel.MediaConfiguration.SignalType.SpeechMixFM:
					return ExternalTargetRule.SignalType.SpeechMixFM;
				// Swept and Sweet both become SweptPureTone.
				case IxbeVel.MediaConfiguration.SignalType.Swept:
					return ExternalTargetRule.SignalType.SweptPureTone;
				case IxbeVel.MediaConfiguration.SignalType.Sweet:
					return ExternalTargetRule.SignalType.SweptPureTone;
				// ITUSpeechLikeNoise is renamed to MixshapedITU, and ICRA joins ITUShaped.
				case IxbeVel.MediaConfiguration.SignalType.ITUSpeechLikeNoise:
					return ExternalTargetRule.SignalType.MixshapedITU;
				case IxbeVel.MediaConfiguration.SignalType.ICRA:
					return ExternalTargetRule.SignalType.ITUShaped;
				case IxbeVel.MediaConfiguration.SignalType.ISTS:
					return ExternalTargetRule.SignalType.ISTS;
				// Unlisted signal types fall back to ITUShaped.
				default:
					return ExternalTargetRule.SignalType.ITUShaped;
			}
		}

		#endregion
		#region CurveConversion

		/// <summary>
		/// Produces the 24-point audiogram with a status per point; defaultStatus is the status
		/// given to measured points that match a grid frequency exactly.
		/// </summary>
		internal static ExternalTargetRule.Curve24WithStatus Convert(
			this Shared.Vsm.Data.StateStore.IToneAudiogramCurveEx curve,
			int undefinedValue, 
			ExternalTargetRule.AudiogramPointStatus defaultStatus = ExternalTargetRule.AudiogramPointStatus.Pending)
		{
			// The point and status arrays are attached to the response before they are filled, so
			// the helper writes straight into the returned object.
			var response = new ExternalTargetRule.Curve24WithStatus();

			var points = new ExternalTargetRule.Curve24();
			response.CurvePoint = points;

			var status = new ExternalTargetRule.Curve24Status();
			response.CurveStatus = status;

			// The no-response flag is passed as false, so no-response points are dropped from the
			// working copy and take no part in the interpolation. If the audiogram has no visible
			// points, the helper returns at once and both arrays keep what a new Curve24 and
			// Curve24Status hold.
			InterpolateHtl2Array24(curve, points, status, undefinedValue, defaultStatus, false);

			// Scales every defined level down by 10, so 350 becomes 35.0; points equal to
			// undefinedValue are left unscaled so callers can still recognise them.
			for (int i = 0; i < points.Count; i++)
			{
				if ((int)points[i] != undefinedValue) points[i] /= 10d;
			}

			return response;
		}

		/// <summary>
		/// InterpolateR161ToR24 fills the grid and turns null, empty or marker points into
		/// undefinedValue; the loop below then divides the defined points by 10.
		/// </summary>
		internal static ExternalTargetRule.Curve24 Convert(
			this Modules.FftCurve.Interface.Curve curve,
			int undefinedValue)
		{
			var output = new ExternalTargetRule.Curve24();
			InterpolateR161ToR24(
				curve, output,
				undefinedValue);

			for (int i = 0; i < output.Count; i++)
			{
				// Same scaling as the audiogram conversion, for example 652 becomes 65.2, with
				// undefined points left alone.
				if ((int)output[i] != undefinedValue) output[i] /= 10d;
			}

			return output;
		}

		/// <summary>
		/// Works in the reverse direction: the 24-point input is first completed in a scratch
		/// Curve24, then sampled into a new R21 curve. On the way, values are multiplied by 10 and
		/// undefined points become -32767.
		/// </summary>
		internal static BriteMex.Modules.FftCurve.Interface.Curve Convert(
			this ExternalTargetRule.Curve24 curve,
			int undefinedValue,
			bool extrapolate = false)
		{
			var output = new Modules.FftCurve.Interface.Curve(
				CurveType.CurveTypes.Resolution.R21);

			// A separate Curve24 leaves the caller's curve unmodified while gaps are filled; with
			// extrapolate false, the ends outside the defined range stay undefined.
			var r24 = new ExternalTargetRule.Curve24();
			InterpolateR24(curve, r24, undefinedValue, extrapolate);

			MapR24ToR21Curve(r24, output, undefinedValue);

			return output;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Interpolate ToneAudiogramCurve into Curve24 format
		/// </summary>
		/// <param name="audiogramData"></param>
		/// <param name="outputCurve"></param>
		/// <param name="outputCurveStatus"></param>
		/// <param name="undefinedValue"></param>
		/// <returns>True if any points are to be found in the input audiogram data</returns>
		private static bool InterpolateHtl2Array24(
			Shared.Vsm.Data.StateStore.IToneAudiogramCurve audiogramData,
			ExternalTargetRule.Curve24 outputCurve,
			ExternalTargetRule.Curve24Status outputCurveStatus,
			int undefinedValue, 
			ExternalTargetRule.AudiogramPointStatus defaultStatus,
			bool treatNoResponseAsResponsePoints)
		{
			//Check anything to do
			if (!audiogramData.AnyVisiblePoints) return false;
			
			//Make a local copy of the audiogram, interpreting no response as visible points
			var htlCurve = new Shared.Vsm.Data.StateStore.ToneAudiogramCurve();
			// Copies each point with its frequency, level, no-response flag and masking level,
			// skipping no-response points unless treatNoResponseAsResponsePoints is set.
			foreach (Shared.Vsm.Data.StateStore.ITonePoint point in audiogramData)
			{
				if (!point.NoResponse || treatNoResponseAsResponsePoints)
				{
					htlCurve.SetPoint(
						point.Frequency,
						point.Level,
						point.NoResponse,
						point.MaskingLevel);
				}
			}
			
			//Fill output array with undefined values first
			for (int i = 0; i < outputCurve.Count; i++)
			{
				// Every slot starts as undefined with status NotApplicable; grid frequencies that
				// no later pass reaches keep these values.
				outputCurve[i] = undefinedValue;
				outputCurveStatus[i] = ExternalTargetRule.AudiogramPointStatus.NotApplicable;
			}

			// Scans from the low end for the first visible point of the working copy; if none is
			// visible, minIndex ends equal to Count.
			var minIndex = 0;
			for (; minIndex < htlCurve.Count; minIndex++)
			{
				if (htlCurve[minIndex].Visible) break;
			}
			// Scans from the high end for the last visible point; if none is visible, maxIndex
			// ends at -1.
			var maxIndex = htlCurve.Count - 1;
			for (; maxIndex >= 0; maxIndex--)
			{
				if (htlCurve[maxIndex].Visible) break;
			}
			// Nothing visible remains after the copy, for example when every visible point was a
			// no-response point and the flag is false; the output then stays all undefined and the
			// method reports false.
			if (minIndex > maxIndex) return false;

			//Fill from minIndex and maxIndex
			for (int i = 0; i < outputCurve.Count; i++)
			{
				// These two tests are independent, so a frequency above the last visible point
				// overwrites any earlier assignment. If no point is visible, minIndex equals Count
				// and maxIndex is -1, and both indexers are out of range. The minIndex and maxIndex
				// check above is what keeps this from running in that case.
				if (outputCurve.Frequencies[i] < htlCurve[minIndex].Frequency)
				{
					// Grid frequencies below the first visible point take its level unchanged and
					// are marked Estimated; with a first visible point at 250 Hz, every grid slot
					// below 250 Hz gets that level.
					outputCurve[i] = htlCurve[minIndex].Level;
					outputCurveStatus[i] = ExternalTargetRule.AudiogramPointStatus.Estimated;
				}

				if (outputCurve.Frequencies[i] > htlCurve[maxIndex].Frequency)
				{
					// Grid frequencies above the last visible point likewise repeat its level and
					// are marked Estimated.
					outputCurve[i] = htlCurve[maxIndex].Level;
					outputCurveStatus[i] = ExternalTargetRule.AudiogramPointStatus.Estimated;
				}
			}

			// Walks the copied points from the first visible to the last visible one and checks
			// each of them against every grid frequency.
			for (int i = minIndex; i <= maxIndex; i++)
			{
				//Fill out frequency value and logarithmic interpolation between range
				for (int j = 0; j < outputCurve.Count; j++)
				{
					//If any frequencies on output curve are the same as input, then fill them
					//in (forward direction)
					if (outputCurve.Frequencies[j] == htlCurve[i].Frequency)
					{
						// An exact frequency match copies the level directly.
						outputCurve[j] = htlCurve[i].Level;
						if (!htlCurve[i].Visible)
						{
							// The status of an exact match is Estimated for a point that is not
							// visible, NoResponse for a no-response point, and otherwise
							// defaultStatus, which is Pending when Convert is called without one.
							outputCurveStatus[j] = ExternalTargetRule.AudiogramPointStatus.Estimated;
						}
						else if (htlCurve[i].NoResponse)
						{
							outputCurveStatus[j] = ExternalTargetRule.AudiogramPointStatus.NoResponse;
						}
						else
						{
							outputCurveStatus[j] = defaultStatus;
						}
					}

					//If output frequency is between two input frequencies, linearly interpolate
					else if (
						i < htlCurve.Count - 1 &&
						outputCurve.Frequencies[j] > htlCurve[i].Frequency &&
						outputCurve.Frequencies[j] < htlCurve[i + 1].Frequency)
					{
						// Interpolates linearly in log10 of frequency; the i < Count - 1 test
						// keeps htlCurve[i + 1] in range. With 20 at 1000 Hz and 40 at 2000 Hz, a
						// 1500 Hz slot gets (40*(3.1761-3) + 20*(3.3010-3.1761)) / 0.3010 = 31.7.
						// That is slightly above the plain midpoint of 30, because 1500 Hz lies
						// past the logarithmic midpoint of about 1414 Hz.
						outputCurve[j] =
							//Upper point * (x-x0)
							(htlCurve[i + 1].Level *
								(System.Math.Log10(outputCurve.Frequencies[j]) -
									System.Math.Log10(htlCurve[i].Frequency))
							//+ lower point * (x1-x)
							+ htlCurve[i].Level *
								(System.Math.Log10(htlCurve[i + 1].Frequency) -
									System.Math.Log10(outputCurve.Frequencies[j])))
							/
							//(x1 - x0)
								(System.Math.Log10(htlCurve[i + 1].Frequency) -
									System.Math.Log10(htlCurve[i].Frequency));
						// Interpolated slots are marked Estimated whatever the status of the two
						// neighbouring points.
						outputCurveStatus[j] = ExternalTargetRule.AudiogramPointStatus.Estimated;
					}
				}
			}

			// True means at least one visible point survived the copy and the grid was filled from
			// it.
			return true;
		}

		/// <summary>
		/// Interpolate Curve24 data (use undefined as undefined value)
		/// </summary>
		/// <param name="sourceCurve"></param>
		/// <param name="outputCurve"></param>
		/// <param name="undefinedValue"></param>
		/// <param name="extrapolate"></param>
		private static void InterpolateR24(
			ExternalTargetRule.Curve24 sourceCurve,
			ExternalTargetRule.Curve24 outputCurve,
			int undefinedValue,
			bool extrapolate)
		{
			//Fill output curve with undefined values
			for (int i = 0; i < outputCurve.Count; i++)
			{
				// Starting from undefined lets the main loop below tell which slots still need a
				// value.
				outputCurve[i] = undefinedValue;
			}

			int minIndex = 0, maxIndex = sourceCurve.Count - 1;
			minIndex = 0;
			// Finds the first defined source index. When every point is undefined, the search runs
			// off the end and is pulled back to the last index, so later indexing stays in range.
			for (; minIndex < sourceCurve.Count; minIndex++)
			{
				//Find the first frequency with a value
				if (sourceCurve[minIndex] != undefinedValue) break;
			}
			//Check for a complete fail
			if (minIndex >= sourceCurve.Count) minIndex = sourceCurve.Count - 1;

			// With extrapolate, indices 0 through minIndex all receive the first defined value; if
			// index 3 is the first defined point and holds 45, indices 0 to 3 become 45.
			if (extrapolate)
			{
				//If the value is lower than the first, assign all them to the same
				for (int i = 0; i <= minIndex; i++)
				{
					outputCurve[i] = sourceCurve[minIndex];
				}
			}

			// Finds the last defined index; an all-undefined curve drives it to -1.
			maxIndex = sourceCurve.Count - 1;
			for (; maxIndex >= 0; maxIndex--)
			{
				//Find the last frequency with a value
				if (sourceCurve[maxIndex] != undefinedValue) break;
			}
			// Clamping to 0 keeps the extrapolation loop and the main loop in range when nothing
			// is defined; an all-undefined input then yields an all-undefined output either way.
			if (maxIndex <= 0) maxIndex = 0;

			// With extrapolate, indices maxIndex to the end repeat the last defined value,
			// mirroring the low end; without it, slots before minIndex and after maxIndex stay
			// undefined.
			if (extrapolate)
			{
				//If the value is higher than the last, assign all them to the same
				for (int i = maxIndex; i < sourceCurve.Count; i++)
				{
					outputCurve[i] = sourceCurve[maxIndex];
				}
			}

			// Holds the most recent defined source index, which is the lower anchor for
			// interpolation; it starts at the first defined index.
			int lastSetSourceFrequency = minIndex;
			//Interpolate where necessary between min and max
			for (int i = minIndex; i <= maxIndex; i++)
			{
				// Slots already set by extrapolation are skipped; each slot still undefined looks
				// ahead from itself for the next defined source index.
				if (outputCurve[i] == undefinedValue)
				{
					var nextSetSourceFrequency = i;
					for (; nextSetSourceFrequency < sourceCurve.Count; nextSetSourceFrequency++)
					{
						//Find the next frequency with a value
						if (sourceCurve[nextSetSourceFrequency] != undefinedValue) break;
					}
					//Check for a complete fail
					if (nextSetSourceFrequency >= sourceCurve.Count)
						nextSetSourceFrequency = sourceCurve.Count - 1;

					// A slot with no source value is interpolated between the last and next
					// defined indices. A slot with its own source value is copied and becomes the
					// new lower anchor. With defined values at indices 2 and 5, index 2 is copied,
					// indices 3 and 4 are interpolated from 2 and 5, and index 5 is copied.
					if (i != nextSetSourceFrequency)
						outputCurve[i] = InterpolatePoint(
							i, lastSetSourceFrequency, nextSetSourceFrequency, sourceCurve);
					else
					{
						// Moving the anchor here is what makes the next gap interpolate from this
						// point rather than from an earlier one.
						outputCurve[i] = sourceCurve[i];
						lastSetSourceFrequency = i;
					}
				}
			}
		}

		/// <summary>
		/// Interpolate a value from a source curve (logarithmic interpolation)
		/// </summary>
		/// <param name="index"></param>
		/// <param name="indexA"></param>
		/// <param name="indexB"></param>
		/// <param name="sourceCurve"></param>
		/// <returns></returns>
		private static double InterpolatePoint(
			int index, int indexA, int indexB,
			ExternalTargetRule.Curve24 sourceCurve)
		{
			//Upper point * (x-x0)
			return (sourceCurve[indexB] *
					(System.Math.Log10(sourceCurve.Frequencies[index]) -
					 System.Math.Log10(sourceCurve.Frequencies[indexA])) +
					//+ lower point * (x1-x)
					sourceCurve[indexA] * (System.Math.Log10(sourceCurve.Frequencies[indexB]) -
					                       System.Math.Log10(sourceCurve.Frequencies[index])))
				/
				//(x1 - x0)
				(System.Math.Log10(sourceCurve.Frequencies[indexB]) -
				 System.Math.Log10(sourceCurve.Frequencies[indexA]));
		}

		/// <summary>
		/// Map Curve24 to R21
		/// </summary>
		/// <param name="sourceCurve24"></param>
		/// <param name="outputCurve21"></param>
		/// <param name="undefinedValue"></param>
		private static void MapR24ToR21Curve(
			ExternalTargetRule.Curve24 sourceCurve24,
			Modules.FftCurve.Interface.Curve outputCurve21,
			int undefinedValue)
		{
			// Samples the 24-point grid into the R21 slots. Each defined value is multiplied by 10
			// and truncated to int, so 35.27 becomes 352, and undefined slots get -32767, the
			// marker InterpolateR161ToR24 treats as invalid. The 100 Hz and 125 Hz slots both read
			// index 0, and indices 8, 12, 16 and 20 are not carried over.
			outputCurve21.cB[CurveType.CurveTypes.R21._100Hz]	= (int)sourceCurve24[0]				!= undefinedValue	? (int)(sourceCurve24[0] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._125Hz]	= (int)sourceCurve24[0]				!= undefinedValue	? (int)(sourceCurve24[0] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._160Hz]	= (int)sourceCurve24[1]				!= undefinedValue	? (int)(sourceCurve24[1] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._200Hz]	= (int)sourceCurve24[2]				!= undefinedValue	? (int)(sourceCurve24[2] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._250Hz]	= (int)sourceCurve24[3]				!= undefinedValue	? (int)(sourceCurve24[3] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._315Hz]	= (int)sourceCurve24[4]				!= undefinedValue	? (int)(sourceCurve24[4] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._400Hz]	= (int)sourceCurve24[5]				!= undefinedValue	? (int)(sourceCurve24[5] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._500Hz]	= (int)sourceCurve24[6]				!= undefinedValue	? (int)(sourceCurve24[6] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._630Hz]	= (int)sourceCurve24[7]				!= undefinedValue	? (int)(sourceCurve24[7] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._800Hz]	= (int)sourceCurve24[9]				!= undefinedValue	? (int)(sourceCurve24[9] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._1000Hz]	= (int)sourceCurve24[10]			!= undefinedValue	? (int)(sourceCurve24[10] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._1250Hz]	= (int)sourceCurve24[11]			!= undefinedValue	? (int)(sourceCurve24[11] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._1600Hz]	= (int)sourceCurve24[13]			!= undefinedValue	? (int)(sourceCurve24[13] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._2000Hz]	= (int)sourceCurve24[14]			!= undefinedValue	? (int)(sourceCurve24[14] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._2500Hz]	= (int)sourceCurve24[15]			!= undefinedValue	? (int)(sourceCurve24[15] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._3150Hz]	= (int)sourceCurve24[17]			!= undefinedValue	? (int)(sourceCurve24[17] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._4000Hz]	= (int)sourceCurve24[18]			!= undefinedValue	? (int)(sourceCurve24[18] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._5000Hz]	= (int)sourceCurve24[19]			!= undefinedValue	? (int)(sourceCurve24[19] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._6300Hz]	= (int)sourceCurve24[21]			!= undefinedValue	? (int)(sourceCurve24[21] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._8000Hz]	= (int)sourceCurve24[22]			!= undefinedValue	? (int)(sourceCurve24[22] * 10)	: -32767;
			outputCurve21.cB[CurveType.CurveTypes.R21._10000Hz]	= (int)sourceCurve24[23]			!= undefinedValue	? (int)(sourceCurve24[23] * 10)	: -32767;
		}

		/// <summary>
		/// Maps a 161 point curve (holding 24, 21 or 11 points) or a 21 point curve
		/// to the 24 point format, interpolating the missing points
		/// </summary>
		/// <param name="sourceCurve"></param>
		/// <param name="outputCurve24"></param>
		/// <param name="undefinedValue"></param>
		private static void InterpolateR161ToR24(
			Modules.FftCurve.Interface.Curve sourceCurve,
			ExternalTargetRule.Curve24 outputCurve24,
			int undefinedValue)
		{
			//Can't convert nothing to something
			if (sourceCurve == null)
			{
				//Fill the output curve with undefined values
				for (int i = 0; i < outputCurve24.Count; i++)
				{
					// A null source yields an all-undefined curve and returns before the
					// resolution switch.
					outputCurve24[i] = undefinedValue;
				}

				return;
			}

			//Also can't convert from a blank curve
			if (sourceCurve.cB.IsEmpty)
			{
				//Fill the output curve with invalid values
				for (int i = 0; i < outputCurve24.Count; i++)
				{
					// An empty source is filled with the -32767 marker, which the final loop turns
					// into undefinedValue, so the caller sees the same result as for null.
					outputCurve24[i] = -32767;
				}
			}
			else
			{
				// R161 curves are tested for the 24-, 21- and 11-point layouts in that order
				// through CurveHelpers; any other resolution is read with R21 indices.
				switch (sourceCurve.Resolution)
				{
					case Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.R161:
						// The 24-point layout maps one to one, each grid index taking the R161
						// slot of the same frequency.
						if (BriteMex.Plugin.Rem.Utility.CurveHelpers.CurveIs24PointIn161PointCurve(sourceCurve))
						{
							if (outputCurve24 != null)
							{
								//Map from source to output
								outputCurve24[0] = sourceCurve.cB[CurveType.CurveTypes.R161._125Hz];
								outputCurve24[1] = sourceCurve.cB[CurveType.CurveTypes.R161._160Hz];
								outputCurve24[2] = sourceCurve.cB[CurveType.CurveTypes.R161._200Hz];
								outputCurve24[3] = sourceCurve.cB[CurveType.CurveTypes.R161._250Hz];
								outputCurve24[4] = sourceCurve.cB[CurveType.CurveTypes.R161._315Hz];
								outputCurve24[5] = sourceCurve.cB[CurveType.CurveTypes.R161._400Hz];
								outputCurve24[6] = sourceCurve.cB[CurveType.CurveTypes.R161._500Hz];
								outputCurve24[7] = sourceCurve.cB[CurveType.CurveTypes.R161._630Hz];
								outputCurve24[8] = sourceCurve.cB[CurveType.CurveTypes.R161._750Hz];
								outputCurve24[9] = sourceCurve.cB[CurveType.CurveTypes.R161._800Hz];
								outputCurve24[10] = sourceCurve.cB[CurveType.CurveTypes.R161._1000Hz];
								outputCurve24[11] = sourceCurve.cB[CurveType.CurveTypes.R161._1250Hz];
								outputCurve24[12] = sourceCurve.cB[CurveType.CurveTypes.R161._1500Hz];
								outputCurve24[13] = sourceCurve.cB[CurveType.CurveTypes.R161._1600Hz];
								outputCurve24[14] = sourceCurve.cB[CurveType.CurveTypes.R161._2000Hz];
								outputCurve24[15] = sourceCurve.cB[CurveType.CurveTypes.R161._2500Hz];
								outputCurve24[16] = sourceCurve.cB[CurveType.CurveTypes.R161._3000Hz];
								outputCurve24[17] = sourceCurve.cB[CurveType.CurveTypes.R161._3150Hz];
								outputCurve24[18] = sourceCurve.cB[CurveType.CurveTypes.R161._4000Hz];
								outputCurve24[19] = sourceCurve.cB[CurveType.CurveTypes.R161._5000Hz];
								outputCurve24[20] = sourceCurve.cB[CurveType.CurveTypes.R161._6000Hz];
								outputCurve24[21] = sourceCurve.cB[CurveType.CurveTypes.R161._6300Hz];
								outputCurve24[22] = sourceCurve.cB[CurveType.CurveTypes.R161._8000Hz];
								outputCurve24[23] = sourceCurve.cB[CurveType.CurveTypes.R161._10000Hz];
							}
						}
						else if (BriteMex.Plugin.Rem.Utility.CurveHelpers.CurveIs21PointIn161PointCurve(sourceCurve))
						{
							// The 21-point layout lacks 750, 1500, 3000 and 6000 Hz, so those four
							// grid slots are interpolated on the R161 curve between the neighbours
							// named in each call.
							if (outputCurve24 != null)
							{
								//Map from source to output
								outputCurve24[0] = sourceCurve.cB[CurveType.CurveTypes.R161._125Hz];
								outputCurve24[1] = sourceCurve.cB[CurveType.CurveTypes.R161._160Hz];
								outputCurve24[2] = sourceCurve.cB[CurveType.CurveTypes.R161._200Hz];
								outputCurve24[3] = sourceCurve.cB[CurveType.CurveTypes.R161._250Hz];
								outputCurve24[4] = sourceCurve.cB[CurveType.CurveTypes.R161._315Hz];
								outputCurve24[5] = sourceCurve.cB[CurveType.CurveTypes.R161._400Hz];
								outputCurve24[6] = sourceCurve.cB[CurveType.CurveTypes.R161._500Hz];
								outputCurve24[7] = sourceCurve.cB[CurveType.CurveTypes.R161._630Hz];
								//Calculate the missing points
								outputCurve24[8] = CurveHelpers.InterpolatePointOnR161Curve(
									750, //f
									CurveType.CurveTypes.R161._630Hz, //f0
									CurveType.CurveTypes.R161._1000Hz, //f1
									sourceCurve);
								//Copy points from source to output
								outputCurve24[9] = sourceCurve.cB[CurveType.CurveTypes.R161._800Hz];
								outputCurve24[10] = sourceCurve.cB[CurveType.CurveTypes.R161._1000Hz];
								outputCurve24[11] = sourceCurve.cB[CurveType.CurveTypes.R161._1250Hz];
								//Missing point
								outputCurve24[12] = CurveHelpers.InterpolatePointOnR161Curve(
									1500,
									CurveType.CurveTypes.R161._1250Hz,
									CurveType.CurveTypes.R161._2000Hz,
									sourceCurve);
								//Copy points from source to output
								outputCurve24[13] = sourceCurve.cB[CurveType.CurveTypes.R161._1600Hz];
								outputCurve24[14] = sourceCurve.cB[CurveType.CurveTypes.R161._2000Hz];
								outputCurve24[15] = sourceCurve.cB[CurveType.CurveTypes.R161._2500Hz];
								//Missing point
								outputCurve24[16] = CurveHelpers.InterpolatePointOnR161Curve(
									3000,
									CurveType.CurveTypes.R161._2500Hz,
									CurveType.CurveTypes.R161._3150Hz,
									sourceCurve);
								//Copy points from source to output
								outputCurve24[17] = sourceCurve.cB[CurveType.CurveTypes.R161._3150Hz];
								outputCurve24[18] = sourceCurve.cB[CurveType.CurveTypes.R161._4000Hz];
								outputCurve24[19] = sourceCurve.cB[CurveType.CurveTypes.R161._5000Hz];
								//Missing point
								outputCurve24[20] = CurveHelpers.InterpolatePointOnR161Curve(
									6000,
									CurveType.CurveTypes.R161._5000Hz,
									CurveType.CurveTypes.R161._6300Hz,
									sourceCurve);
								//Copy points from source to output
								outputCurve24[21] = sourceCurve.cB[CurveType.CurveTypes.R161._6300Hz];
								outputCurve24[22] = sourceCurve.cB[CurveType.CurveTypes.R161._8000Hz];
								outputCurve24[23] = sourceCurve.cB[CurveType.CurveTypes.R161._10000Hz];
							}
						}
						else if (BriteMex.Plugin.Rem.Utility.CurveHelpers.CurveIs11PointIn161PointCurve(sourceCurve))
						{
							// The 11-point layout stores 125, 250, 500, 750, 1000, 1500, 2000,
							// 3000, 4000, 6000 and 8000 Hz; those are copied, and the grid
							// frequencies between them are interpolated from the two stored
							// frequencies that bracket them.
							if (outputCurve24 != null)
							{ 
								//Map from source to output
								outputCurve24[0] = sourceCurve.cB[CurveType.CurveTypes.R161._125Hz];
								//Interpolate missing points
								outputCurve24[1] = CurveHelpers.InterpolatePointOnR161Curve(
									160, //f
									CurveType.CurveTypes.R161._125Hz, //f0
									CurveType.CurveTypes.R161._250Hz, //f1
									sourceCurve);
								// 160 and 200 Hz both interpolate across the 125 to 250 Hz span,
								// as no stored point lies between them.
								outputCurve24[2] = CurveHelpers.InterpolatePointOnR161Curve(
									200,
									CurveType.CurveTypes.R161._125Hz,
									CurveType.CurveTypes.R161._250Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[3] = sourceCurve.cB[CurveType.CurveTypes.R161._250Hz];

								//Interpolate missing points
								outputCurve24[4] = CurveHelpers.InterpolatePointOnR161Curve(
									315,
									CurveType.CurveTypes.R161._250Hz,
									CurveType.CurveTypes.R161._500Hz,
									sourceCurve);
								// 315 and 400 Hz likewise both interpolate across the 250 to 500
								// Hz span.
								outputCurve24[5] = CurveHelpers.InterpolatePointOnR161Curve(
									400,
									CurveType.CurveTypes.R161._250Hz,
									CurveType.CurveTypes.R161._500Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[6] = sourceCurve.cB[CurveType.CurveTypes.R161._500Hz];

								//Interpolate missing point
								outputCurve24[7] = CurveHelpers.InterpolatePointOnR161Curve(
									630,
									CurveType.CurveTypes.R161._500Hz,
									CurveType.CurveTypes.R161._750Hz,
									sourceCurve);
								//Copy source to output
								outputCurve24[8] = sourceCurve.cB[CurveType.CurveTypes.R161._750Hz];

								//Interpolate missing point
								outputCurve24[9] = CurveHelpers.InterpolatePointOnR161Curve(
									800,
									CurveType.CurveTypes.R161._750Hz,
									CurveType.CurveTypes.R161._1000Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[10] = sourceCurve.cB[CurveType.CurveTypes.R161._1000Hz];

								//Interpolate missing point
								outputCurve24[11] = CurveHelpers.InterpolatePointOnR161Curve(
									1250,
									CurveType.CurveTypes.R161._1000Hz,
									CurveType.CurveTypes.R161._1500Hz,
									sourceCurve);
								//Copy source to output
								outputCurve24[12] = sourceCurve.cB[CurveType.CurveTypes.R161._1500Hz];
								//Interpolate missing point
								outputCurve24[13] = CurveHelpers.InterpolatePointOnR161Curve(
									1600,
									CurveType.CurveTypes.R161._1500Hz,
									CurveType.CurveTypes.R161._2000Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[14] = sourceCurve.cB[CurveType.CurveTypes.R161._2000Hz];

								//Interpolate missing point
								outputCurve24[15] = CurveHelpers.InterpolatePointOnR161Curve(
									2500,
									CurveType.CurveTypes.R161._2000Hz,
									CurveType.CurveTypes.R161._3000Hz,
									sourceCurve);
								//Copy source to output
								outputCurve24[16] = sourceCurve.cB[CurveType.CurveTypes.R161._3000Hz];
								//Interpolate missing point
								outputCurve24[17] = CurveHelpers.InterpolatePointOnR161Curve(
									3150,
									CurveType.CurveTypes.R161._3000Hz,
									CurveType.CurveTypes.R161._4000Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[18] = sourceCurve.cB[CurveType.CurveTypes.R161._4000Hz];
								//Interpolate missing point
								outputCurve24[19] = CurveHelpers.InterpolatePointOnR161Curve(
									5000,
									CurveType.CurveTypes.R161._4000Hz,
									CurveType.CurveTypes.R161._6000Hz,
									sourceCurve);

								//Copy source to output
								outputCurve24[20] = sourceCurve.cB[CurveType.CurveTypes.R161._6000Hz];
								//Interpolate missing point
								outputCurve24[21] = CurveHelpers.InterpolatePointOnR161Curve(
									6300,
									CurveType.CurveTypes.R161._6000Hz,
									CurveType.CurveTypes.R161._8000Hz,
									sourceCurve);
								//Copy source to output
								outputCurve24[22] = sourceCurve.cB[CurveType.CurveTypes.R161._8000Hz];
								outputCurve24[23] = sourceCurve.cB[CurveType.CurveTypes.R161._8000Hz];
							}
						}
						// A 161-resolution curve matching none of the three layouts writes nothing
						// here, and the output keeps its previous contents.
						break;
					// Any resolution other than R161 is read with R21 indices. As in the 21-point
					// case, 750, 1500, 3000 and 6000 Hz are missing and are interpolated between
					// their R21 neighbours.
					default:
						if (outputCurve24 != null)
						{
							//Map from source to output
							outputCurve24[0] = sourceCurve.cB[CurveType.CurveTypes.R21._125Hz];
							outputCurve24[1] = sourceCurve.cB[CurveType.CurveTypes.R21._160Hz];
							outputCurve24[2] = sourceCurve.cB[CurveType.CurveTypes.R21._200Hz];
							outputCurve24[3] = sourceCurve.cB[CurveType.CurveTypes.R21._250Hz];
							outputCurve24[4] = sourceCurve.cB[CurveType.CurveTypes.R21._315Hz];
							outputCurve24[5] = sourceCurve.cB[CurveType.CurveTypes.R21._400Hz];
							outputCurve24[6] = sourceCurve.cB[CurveType.CurveTypes.R21._500Hz];
							outputCurve24[7] = sourceCurve.cB[CurveType.CurveTypes.R21._630Hz];
							//Calculate the missing points
							outputCurve24[8] = CurveHelpers.InterpolatePointOnR21Curve(
								750,
								CurveType.CurveTypes.R21._630Hz,
								CurveType.CurveTypes.R21._800Hz,
								sourceCurve);
							//Copy points from source to output
							outputCurve24[9] = sourceCurve.cB[CurveType.CurveTypes.R21._800Hz];
							outputCurve24[10] = sourceCurve.cB[CurveType.CurveTypes.R21._1000Hz];
							outputCurve24[11] = sourceCurve.cB[CurveType.CurveTypes.R21._1250Hz];
							//Missing point
							outputCurve24[12] = CurveHelpers.InterpolatePointOnR21Curve(
								1500,
								CurveType.CurveTypes.R21._1250Hz,
								CurveType.CurveTypes.R21._1600Hz,
								sourceCurve);
							//Copy points from source to output
							outputCurve24[13] = sourceCurve.cB[CurveType.CurveTypes.R21._1600Hz];
							outputCurve24[14] = sourceCurve.cB[CurveType.CurveTypes.R21._2000Hz];
							outputCurve24[15] = sourceCurve.cB[CurveType.CurveTypes.R21._2500Hz];
							//Missing point
							outputCurve24[16] = CurveHelpers.InterpolatePointOnR21Curve(
								3000,
								CurveType.CurveTypes.R21._2500Hz,
								CurveType.CurveTypes.R21._3150Hz,
								sourceCurve);
							//Copy points from source to output
							outputCurve24[17] = sourceCurve.cB[CurveType.CurveTypes.R21._3150Hz];
							outputCurve24[18] = sourceCurve.cB[CurveType.CurveTypes.R21._4000Hz];
							outputCurve24[19] = sourceCurve.cB[CurveType.CurveTypes.R21._5000Hz];
							//Missing point
							outputCurve24[20] = CurveHelpers.InterpolatePointOnR21Curve(
								6000,
								CurveType.CurveTypes.R21._5000Hz,
								CurveType.CurveTypes.R21._6300Hz,
								sourceCurve);
							//Copy points from source to output
							outputCurve24[21] = sourceCurve.cB[CurveType.CurveTypes.R21._6300Hz];
							outputCurve24[22] = sourceCurve.cB[CurveType.CurveTypes.R21._8000Hz];
							outputCurve24[23] = sourceCurve.cB[CurveType.CurveTypes.R21._10000Hz];
						}
						break;
				}
			}

			//Convert any invalid values to undefined
			for (int i = 0; i < outputCurve24.Count; i++)
			{
				// Turns the -32767 marker, whether it came from the empty-curve fill or was stored
				// in the source curve, into undefinedValue, so callers test for a single value;
				// Convert then skips these slots when dividing by 10.
				if (outputCurve24[i] == -32767) outputCurve24[i] = undefinedValue;
			}
		}
		#endregion
	}
}
