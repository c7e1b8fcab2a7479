/*
 * Builds a tinnitus measurement condition from the audiometer's current measurement settings, and
 * turns one stored field of a tinnitus evaluation into display text. GetAudiometerTinnitusMeasCond
 * reads the settings from the shared audiometer service and passes them to ToTinnitusMeasCond.
 * NiceString picks one ear's single evaluation, looks up the requested field, and formats it by
 * field type.
 */
using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic {
	public static class TinnitusHelper{

		/// <summary>
		/// Uses the binaural transducer and signal, the first signal output's routing and the first
		/// tone point; pulsed is set only when the present type is ManualPip.
		/// </summary>
		public static TinnitusMeasCond ToTinnitusMeasCond(IMeasurementSettings imeas) {
			TinnitusMeasCond meas = new TinnitusMeasCond(
				MeasCondHelper.GetTransducer(imeas.MeasCond, Channel.Left_Right_Binaural),
				imeas.MeasCond.SignalOutput1.GetRouting(),
				MeasurementSettingsHelper.GetValueSignal(imeas, Channel.Left_Right_Binaural),
				imeas.TonePoint.Freq1,
				imeas.TonePoint.Intensity1*0.1,
				imeas.MeasCond.PresentType1 == BriteMex.Data.Audiogram.AudCommon.TPresentType.ManualPip);
			return meas;
		}

		public static TinnitusMeasCond GetAudiometerTinnitusMeasCond(){
			IMeasurementSettings imeas;
			AudService.Instance.Audiometer.GetMeasurementSettings(out imeas);

			return ToTinnitusMeasCond(imeas);
		}

		/// <summary>
		/// Returns an empty string when the evaluation is null or the field has no value.
		/// </summary>
		public static String NiceString(TinnitusEvalData eval, TinnitusEar ear, TinnitusEvalField type) {
			if(eval==null) return String.Empty;

			TinnitusEvalSingle single = eval[ear];
			Object o = single[type];
			if(o==null) return String.Empty;

			// The value is taken as a measurement condition for every field; only the last three
			// cases read the raw value instead.
			TinnitusMeasCond meas = o as TinnitusMeasCond;
			switch(type) {
				case TinnitusEvalField.PitchMatching:
                    if(meas.Signal == Signal.WhiteNoise) return StringResource.WN;
					else return meas.Frequency.ToString()+" Hz";
				case TinnitusEvalField.LoudnessMatching:
					// With a hearing threshold the level is shown relative to it as SL, e.g. level
					// 40 and threshold 25 give "15 SL"; without one it is shown as HL.
					if(single.HearingThreshold!=null) return (meas.Level_dB-single.HearingThreshold.Level_dB).ToString("F0") + " " + ResourceStrings.SL;
					else return meas.Level_dB.ToString("F0") + " " + ResourceStrings.HL;
				case TinnitusEvalField.HearingThreshold:
					return meas.Level_dB.ToString("F0") + " " + ResourceStrings.HL;
				case TinnitusEvalField.MinimumMaskingLevel:
					return meas.Level_dB.ToString("F0") + " " + ResourceStrings.HL;
				case TinnitusEvalField.MaskingNoiseThreshold:
					if(single.MaskingNoiseThreshold!=null){
                        // Shows the difference from the masking noise threshold as SL, followed by
                        // the absolute level as HL in brackets.
                        String sl = (meas.Level_dB - single.MaskingNoiseThreshold.Level_dB).ToString("F0") + " " + ResourceStrings.SL;
                        String hl = " (" + meas.Level_dB.ToString("F0") + " " + ResourceStrings.HL + ")";
                        return sl + hl;
                    }else{
						return meas.Level_dB.ToString("F0")+" "+ResourceStrings.HL;
					}
				case TinnitusEvalField.Maskability:
					return TinnitusDataHelper.ToString(o as TinnitusMaskability?);
				case TinnitusEvalField.ResidualInhibition:
					// The value is a number of seconds; the fraction is cut off before it is
					// formatted as minutes and seconds.
					Int32 seconds = (Int32)(o as Double?).Value;
					return seconds.SecsToMinSecString();
				case TinnitusEvalField.InhibChar:
					return TinnitusDataHelper.ToString(o as TinnitusInhibChar?);
				default:
					throw new ArgumentException("NiceString: Unknown TinnitusEvalField: " + type);
			}
		}
	}
}
