/*
 * Derives the usable frequency range for each of the two channels of a measurement. Calculate
 * first takes limits from the selected transducers, then narrows them by test mode and signal
 * type. MinFreq1, MaxFreq1, MinFreq2 and MaxFreq2 hold results only after Calculate runs and read
 * 0 before that. CustomCorrector intersects the two channel ranges to set the settings' MinFreq
 * and MaxFreq.
 */
namespace BriteMex.Plugin.Aud.Data
{
	using BriteMex.Data.Audiogram.AudCommon;
	using BriteMex.Plugin.Aud;
	using System;
    using System.Linq;


    /// <summary>
    /// calculates min max frequency
    /// </summary>
    internal sealed class FrequencyCalculator
	{
		readonly MeasurementSettings _ms;
		readonly IHasDeviceInfo _devInfo;
		int _minFreq1;
		int _maxFreq1;
		int _minFreq2;
		int _maxFreq2;

		/// <summary>
		/// Intermediate limits written by FirstCalculation and read only by Calculate.
		/// </summary>
		int _minFreq1AfterFirstCalculation;
		int _maxFreq1AfterFirstCalculation;
		int _minFreq2AfterFirstCalculation;
		int _maxFreq2AfterFirstCalculation;


		/// <summary>
		/// calculates min read and max frequency
		/// </summary>
		/// <param name="ms"></param>
		/// <param name="devInfo"></param>
		internal FrequencyCalculator(MeasurementSettings ms, IHasDeviceInfo devInfo)
		{
			_ms = ms;
			_devInfo = devInfo;
		}

		/// <summary>
		/// get min frequency 1
		/// </summary>
		internal int MinFreq1
		{
			get { return _minFreq1; }
			private set { _minFreq1 = value; }
		}
		/// <summary>
		/// get max frequency 1
		/// </summary>
		internal int MaxFreq1
		{
			get { return _maxFreq1; }
			private set { _maxFreq1 = value; }
		}
		/// <summary>
		/// get min frequency 2
		/// </summary>
		internal int MinFreq2
		{
			get { return _minFreq2; }
			private set { _minFreq2 = value; }
		}
		/// <summary>
		/// get max frequency 2
		/// </summary>
		internal int MaxFreq2
		{
			get { return _maxFreq2; }
			private set { _maxFreq2 = value; }
		}


        /// <summary>
        /// calculate
        /// </summary>
        internal void Calculate()
		{
			FirstCalculation();

			// Read these into the final calculation section 
			var ms1Min = _minFreq1AfterFirstCalculation;
			var ms1Max = _maxFreq1AfterFirstCalculation;
			var ms2Min = _minFreq2AfterFirstCalculation;
			var ms2Max = _maxFreq2AfterFirstCalculation;

			// TestMode, SignalType1 and SignalType2 are read with .Value, so a null in any of them
			// throws InvalidOperationException. In Intercom and Tisi modes, channel 2's upper
			// limit is reset to 20000, even above what its transducer reported.
			if (_ms.MeasCond.TestMode.Value == AudiometerTestMode.Intercom || _ms.MeasCond.TestMode.Value == AudiometerTestMode.Tisi)
			{
				ms2Max = 20000;
			}

			var msFresh1Max = ms1Max;

			if (_ms.MeasCond.SignalType1.Value == TSignalType.Fresh)
			{
				// Fresh caps the channel at MaxFrequencyForFresh; for example, 12000 against a cap
				// of 8000 gives 8000.
				msFresh1Max = Math.Min(ms1Max, (int)_ms.MaxFrequencyForFresh.Value);
			}

			var msFresh2Max = ms2Max;

			if (_ms.MeasCond.SignalType2.Value == TSignalType.Fresh)
			{
				msFresh2Max = Math.Min(ms2Max, (int)_ms.MaxFrequencyForFresh.Value);
			}

			var msSensaMinMaxSheredbW1Min = ms1Min;
			var msSensaMinMaxSheredbW1Max = msFresh1Max;

			if (_ms.MeasCond.SignalType1.Value == TSignalType.SensaBW)
			{
				// SensaBW works on the already capped values and confines the channel to at most
				// 500–4000. A 125–8000 channel becomes 500–4000, while 1000–3000 stays as it is.
				msSensaMinMaxSheredbW1Min = Math.Max(ms1Min, 500);
				msSensaMinMaxSheredbW1Max = Math.Min(msFresh1Max, 4000);
			}

			var msSensaMinMaxSheredbW2Min = ms2Min;
			var msSensaMinMaxSheredbW2Max = msFresh2Max;

			if (_ms.MeasCond.SignalType2.Value == TSignalType.SensaBW)
			{
				msSensaMinMaxSheredbW2Min = Math.Max(ms2Min, 500);
				msSensaMinMaxSheredbW2Max = Math.Min(msFresh2Max, 4000);
			}


			MinFreq1 = msSensaMinMaxSheredbW1Min;
			MaxFreq1 = msSensaMinMaxSheredbW1Max;
			MinFreq2 = msSensaMinMaxSheredbW2Min;
			MaxFreq2 = msSensaMinMaxSheredbW2Max;
		}

        /// <summary>
        /// first calculation
        /// </summary>
        private void FirstCalculation()
		{
			// In multi-speaker mode each channel starts at 125–20000, and every speaker flag set
			// in its selection narrows it to the overlap. For example, Speaker1 at 125–6000 plus
			// Speaker2 at 200–12500 gives 200–6000, and a selection with no flags keeps the full
			// 125–20000.
			if (_ms.MeasCond.UseMultiSpeaker.Value)
			{
				for (int i = 0; i < 2; i++)
				{
					var min = 125;
					var max = 20000;
					var selection = i == 0 ? _ms.MeasCond.SpeakerSelection1.Value : _ms.MeasCond.SpeakerSelection2.Value;

					if ((selection & SpeakerSelection.Speaker1) == SpeakerSelection.Speaker1)
					{
						var info = _devInfo.GetTransducerInfo(Transducers.Speaker500);
						max = Math.Min(info.MaxFreq, max);
						min = Math.Max(info.MinFreq, min);
					}
					if ((selection & SpeakerSelection.Speaker2) == SpeakerSelection.Speaker2)
					{
						var info = _devInfo.GetTransducerInfo(Transducers.Speaker4000);
						max = Math.Min(info.MaxFreq, max);
						min = Math.Max(info.MinFreq, min);
					}
					if ((selection & SpeakerSelection.Speaker3) == SpeakerSelection.Speaker3)
					{
						var info = _devInfo.GetTransducerInfo(Transducers.Speaker6000);
						max = Math.Min(info.MaxFreq, max);
						min = Math.Max(info.MinFreq, min);
					}
					if ((selection & SpeakerSelection.Speaker4) == SpeakerSelection.Speaker4)
					{
						var info = _devInfo.GetTransducerInfo(Transducers.Speaker10000);
						max = Math.Min(info.MaxFreq, max);
						min = Math.Max(info.MinFreq, min);
					}
					if ((selection & SpeakerSelection.Speaker5) == SpeakerSelection.Speaker5)
					{
						var info = _devInfo.GetTransducerInfo(Transducers.Speaker14000);
						max = Math.Min(info.MaxFreq, max);
						min = Math.Max(info.MinFreq, min);
					}

					if (i == 0)
					{
						_maxFreq1AfterFirstCalculation = max;
						_minFreq1AfterFirstCalculation = min;
					}
					else
					{
						_maxFreq2AfterFirstCalculation = max;
						_minFreq2AfterFirstCalculation = min;
					}
				}
			}
			else
			{
				// Otherwise the transducer pair taken from the settings decides the range: index 0
				// serves channel 1 and index 1 serves channel 2.
				var _transducers = MeasurementSettingsCorrector.GetTransducers(_ms);
				var t1 = _devInfo.GetTransducerInfo(_transducers[0]);
				_minFreq1AfterFirstCalculation = t1.MinFreq;
				_maxFreq1AfterFirstCalculation = t1.MaxFreq;

				// With no second transducer, channel 2 gets the full 125–20000, so it does not
				// narrow the intersection taken in CustomCorrector.
				if (_transducers[1] == Transducers.None)
				{
					_minFreq2AfterFirstCalculation = 125;
					_maxFreq2AfterFirstCalculation = 20000;
				}
				else
				{
					var t2 = _devInfo.GetTransducerInfo(_transducers[1]);
					_minFreq2AfterFirstCalculation = t2.MinFreq;
					_maxFreq2AfterFirstCalculation = t2.MaxFreq;
				}
			}
		}
	}
}
