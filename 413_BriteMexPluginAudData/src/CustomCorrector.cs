/*
 * Corrects a merged MeasurementSettings against the device's transducer data and records what
 * changed in a separate delta. Each method compares the merged settings with the old ones and
 * copies only differing values into deltaMs. The delta thus carries just the edits that the
 * correction produced.
 */
namespace BriteMex.Plugin.Aud.Data
{
	using BriteMex.Data.Audiogram.AudCommon;
	using BriteMex.Plugin.Aud;
	using System;
    using System.Collections.Generic;
    using System.Linq;


    /// <summary>
    /// Sets the measurement settings
    /// </summary>
    public sealed class CustomCorrector : ICustomCorrector
	{
		readonly IHasDeviceInfo _devInfo;

		public CustomCorrector(IHasDeviceInfo devInfo)
		{
			_devInfo = devInfo;
		}

		public IHasDeviceInfo GetDeviceInfo()
		{
			return _devInfo;
		}

		public List<TransducerError> CorrectTransducers(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs, bool acceptNoTransducers)
		{
			// Both validations run on the merged settings, and their errors are concatenated with
			// the multi-speaker ones first.
			var validator = new TransducerValidator(GetDeviceInfo(), acceptNoTransducers);
			var multiSpeakerErrors = validator.ValidateMultiSpeaker(mergedMs);
			var nonMultiSpeakerErrors = validator.ValidateNonMultiSpeaker(mergedMs);
			var errors = multiSpeakerErrors.Concat(nonMultiSpeakerErrors).ToList();

			// When any error is serious, deltaMs is left untouched. The full list, non-serious
			// errors included, is returned on either path.
			if (errors.Any(e => e.IsSerious))
			{
				// Caller should interrupt execution of engine and send messages about transducer errors
				return errors;
			}

			// Adjusting bits of the MSG that were not well defined when the 
			// method was called but now have a value in the messages
			if (oldMs.MeasCond.SpeakerSelection1 != mergedMs.MeasCond.SpeakerSelection1)
			{
				// Each field is copied only when it differs, so deltaMs keeps its own value for
				// any field the merge left unchanged.
				deltaMs.MeasCond.SpeakerSelection1 = mergedMs.MeasCond.SpeakerSelection1;
			}

			if (oldMs.MeasCond.SpeakerSelection2 != mergedMs.MeasCond.SpeakerSelection2)
			{
				deltaMs.MeasCond.SpeakerSelection2 = mergedMs.MeasCond.SpeakerSelection2;
			}

			if (oldMs.MeasCond.SpeakerSelectionTalkOver != mergedMs.MeasCond.SpeakerSelectionTalkOver)
			{
				deltaMs.MeasCond.SpeakerSelectionTalkOver = mergedMs.MeasCond.SpeakerSelectionTalkOver;
			}

			if (oldMs.MeasCond.UseMultiSpeaker != mergedMs.MeasCond.UseMultiSpeaker)
			{
				deltaMs.MeasCond.UseMultiSpeaker = mergedMs.MeasCond.UseMultiSpeaker;
			}

			if (oldMs.MeasCond.SignalOutput1 != mergedMs.MeasCond.SignalOutput1)
			{
				deltaMs.MeasCond.SignalOutput1 = mergedMs.MeasCond.SignalOutput1;
			}

			if (oldMs.MeasCond.SignalOutput2 != mergedMs.MeasCond.SignalOutput2)
			{
				deltaMs.MeasCond.SignalOutput2 = mergedMs.MeasCond.SignalOutput2;
			}

			if (oldMs.MeasCond.BoneConductorSelection != mergedMs.MeasCond.BoneConductorSelection)
			{
				deltaMs.MeasCond.BoneConductorSelection = mergedMs.MeasCond.BoneConductorSelection;
			}

			return errors;
		}

		public void CorrectFrequencyRange(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs)
		{
			var fC = new FrequencyCalculator(mergedMs, _devInfo);
			fC.Calculate();

			// The common range is the intersection of both channels. For example, channel 1 at
			// 125–8000 and channel 2 at 250–20000 give 250–8000.
			mergedMs.MinFreq = (short)Math.Max(fC.MinFreq1, fC.MinFreq2);
			mergedMs.MaxFreq = (short)Math.Min(fC.MaxFreq1, fC.MaxFreq2);

			// mergedMs is overwritten above in every case, while deltaMs only receives a bound
			// that changed.
			if (mergedMs.MinFreq != oldMs.MinFreq)
			{
				deltaMs.MinFreq = mergedMs.MinFreq;
			}

			if (mergedMs.MaxFreq != oldMs.MaxFreq)
			{
				deltaMs.MaxFreq = mergedMs.MaxFreq;
			}
		}

		public void CorrectMaxLevels(MeasurementSettings mergedMs, bool alwaysAllowLoudPlay)
		{
		}
	}


}
