/*
 * Populates an AudioMeasurement with fixed sample data for tests, covering tone, speech, SISI,
 * DLI, ABLB, MLD, Weber and ANL data as well as several single-value results. FillMeasurement is
 * the entry point. It fills tone data through a static helper, then speech data through instance
 * helpers, then sets the remaining audiograms and results directly. Speech filling relies on two
 * counters held on the instance: one gives each speech measurement its own index and is reset on
 * every speech fill, the other walks through all point status values and carries over between
 * calls. Timestamps and speech descriptions come from the clock, so the data differs between runs.
 */
using System;
using System.Collections.Generic;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic.TestFixtures;

/// <summary>
/// The point status counter is never reset, so a second fill on the same instance assigns speech
/// point statuses from a different starting point than the first.
/// </summary>
class DataFiller
{
    #region Private Fields

    // used for creating unique sentence measurement indexes
    private int _uniqueIndex;

    #endregion

    #region Public Methods

    /// <summary>
    /// Only sets values on the measurement's existing members and adds to their collections, so
    /// meas must arrive with its audiograms and result objects already created.
    /// </summary>
    internal void FillMeasurement(AudioMeasurement meas)
    {
        FillMeasurementTone(meas);

        FillMeasurementSpeech(meas);

        meas.SisiAudiograms[EarStates.Right].MeasCond.SignalOutput1 = TSignalOutput.A02;
        // SISI and DLI curve entries are keyed by the same frequency that is passed as the point's
        // first argument, for example 500 here.
        meas.SisiAudiograms[EarStates.Right].Curve.Add(500, new SisiPoint(500, 400, 10, 15, 20));

        meas.SisiAudiograms[EarStates.Left].MeasCond.SignalOutput1 = TSignalOutput.FreeField;
        meas.SisiAudiograms[EarStates.Left].Curve.Add(1000, new SisiPoint(1000, 300, 10, 10, 20));

        meas.DLIAudiograms[EarStates.Left].MeasCond.SignalOutput1 = TSignalOutput.FreeField;
        // The left and right DLI curves use different frequency sets, so no frequency appears on
        // both ears.
        meas.DLIAudiograms[EarStates.Left].Curve.Add(125, new DLIPoint(125, 5, 2));
        meas.DLIAudiograms[EarStates.Left].Curve.Add(500, new DLIPoint(500, 45, 0));
        meas.DLIAudiograms[EarStates.Left].Curve.Add(1000, new DLIPoint(1000, 85, 40));
        meas.DLIAudiograms[EarStates.Left].Curve.Add(8000, new DLIPoint(8000, 120, 8));

        meas.DLIAudiograms[EarStates.Right].MeasCond.SignalOutput1 = TSignalOutput.A02;
        meas.DLIAudiograms[EarStates.Right].Curve.Add(250, new DLIPoint(250, 45, 4));
        meas.DLIAudiograms[EarStates.Right].Curve.Add(750, new DLIPoint(750, 45, 6));
        meas.DLIAudiograms[EarStates.Right].Curve.Add(1500, new DLIPoint(1500, 45, 20));
        meas.DLIAudiograms[EarStates.Right].Curve.Add(3000, new DLIPoint(3000, 45, 50));

        meas.ABLBAudiogram.MeasCond.SignalOutput1 = TSignalOutput.ATE;
        meas.ABLBAudiogram.MeasCond.PresentType1 = TPresentType.Continuous;
        // ABLB points are added without a key, and two of them share 500 as their first frequency,
        // so the list holds a repeated frequency.
        meas.ABLBAudiogram.Add(new TonePoint(500, 500, 600, 700, TPointStatus.PresentHighOk, false));
        meas.ABLBAudiogram.Add(new TonePoint(500, 500, 800, 900, TPointStatus.PresentHighOk, false));
        meas.ABLBAudiogram.Add(new TonePoint(1000, 1000, 850, 950, TPointStatus.PresentHighOk, false));

        meas.MLDAudiogram.MeasCond.SignalOutput1 = TSignalOutput.A02;
        // Each MLD key combines frequency and presentation mode, which lets 1000 and 2000 each
        // carry three points, one per mode.
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(1000, MldPresentationMode.A1M), new MldPoint(1000, 20, 40, MldPresentationMode.A1M));
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(1000, MldPresentationMode.A2M), new MldPoint(1000, 30, 50, MldPresentationMode.A2M));
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(1000, MldPresentationMode.A12M), new MldPoint(1000, 50, 60, MldPresentationMode.A12M));
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(2000, MldPresentationMode.A1M), new MldPoint(2000, -10, 5, MldPresentationMode.A1M));
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(2000, MldPresentationMode.A2M), new MldPoint(2000, 15, 50, MldPresentationMode.A2M));
        meas.MLDAudiogram.Curve.Add(new MLDKeyPoint(2000, MldPresentationMode.A12M), new MldPoint(2000, 22, 100, MldPresentationMode.A12M));

        // Weber covers ten frequencies from 250 to 8000 and mixes the four result values used
        // here.
        meas.WeberAudiogram.Curve.Add(250, new WeberPoint(250, WeberResult.Bilateral));
        meas.WeberAudiogram.Curve.Add(500, new WeberPoint(500, WeberResult.Bilateral));
        meas.WeberAudiogram.Curve.Add(750, new WeberPoint(750, WeberResult.Bilateral));
        meas.WeberAudiogram.Curve.Add(1000, new WeberPoint(1000, WeberResult.RightES));
        meas.WeberAudiogram.Curve.Add(1500, new WeberPoint(1500, WeberResult.Right));
        meas.WeberAudiogram.Curve.Add(2000, new WeberPoint(2000, WeberResult.RightES));
        meas.WeberAudiogram.Curve.Add(3000, new WeberPoint(3000, WeberResult.RightES));
        meas.WeberAudiogram.Curve.Add(4000, new WeberPoint(4000, WeberResult.Right));
        meas.WeberAudiogram.Curve.Add(6000, new WeberPoint(6000, WeberResult.Other));
        meas.WeberAudiogram.Curve.Add(8000, new WeberPoint(8000, WeberResult.Bilateral));

        meas.StengerTone = StengerResult.Pass;
        meas.StengerSpeech = StengerResult.Pass;
        meas.Reliability = ReliabilityResult.VeryGood;
        meas.Rinne.Left = RinneResult.RinneTypeA;
        meas.Rinne.Right = RinneResult.RinneTypeB;

        // Uses the local current time, so this value differs on every run.
        meas.AudiometricProperty.DateTestPerformed = DateTime.Now;
        meas.AudiometricProperty.Tester = "Ester Tester";

        meas.ToneDecay.Left05KHZ = ToneDecayResult.ToneDecaysUnTreatable;
        meas.ToneDecay.Left1KHZ = ToneDecayResult.ToneDecaysUnLikely;
        meas.ToneDecay.Left2KHZ = ToneDecayResult.ToneDecaysPossible;
        meas.ToneDecay.Right05KHZ = ToneDecayResult.ToneDecaysTreatable;
        meas.ToneDecay.Right1KHZ = ToneDecayResult.ToneDecaysLikely;
        meas.ToneDecay.Right2KHZ = ToneDecayResult.ToneDecaysSignificant;

        meas.MachineName = "TesterPC";

        // The first entry sets only Aided and leaves every other field at its default, while the
        // second sets each field, giving one sparse record and one complete record.
        meas.ANLMeasurements.Measurements.AddRange(new List<ANLDataModel>
        {
            new ANLDataModel
            {
                Aided = ANLAidedMode.Aided,
            },
            new ANLDataModel
            {
                Aided = ANLAidedMode.Unaided,
                MCLHigh = 60,
                MCLLow = 58,
                MCLReal = 59,
                BNL = 55,
                Ear = ANLSide.Both,
                Transducer = ANLTransducer.Headset,
                Comment = "bla bla",
            }
        });
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// A snapshot of all TPointStatus values, taken once per instance. The cast to int[] requires
    /// the enum's underlying type to be int, otherwise construction throws.
    /// </summary>
    private readonly int[] _pointStatusValues
        = (int[])Enum.GetValues(typeof(TPointStatus));

    /// <summary>
    /// Position of the next value in _pointStatusValues. It stays within 0 to Length-1 because
    /// GetSuccessivePointStatus wraps it.
    /// </summary>
    private int _ipointStatus;

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds one tone audiogram with two points and adds it to meas.Tone, keyed by its measurement
    /// condition. It is static because it uses neither counter.
    /// </summary>
    private static void FillMeasurementTone(AudioMeasurement meas)
    {
        var toneMeasCond = new MeasCond(
            AudiometerTestMode.Free,
            ToneMeasurementType.Pulsed,
            SpeechMeasurementType.None,
            TSignalOutput.A02,
            TSignalOutput.FreeField,
            TSignalType.InVivo,
            TSignalType.Warble,
            TTransType.E,
            TTransType.E,
            1,
            2)
        {
            dBWeighting1 = TdBWeighting.Hl,
        };

        // TransDescr is derived from both transducer types, so it is computed after construction.
        // The null-forgiving operators assume the constructor has set both types.
        toneMeasCond.TransDescr = TTransTypeHelper.GetTransDesc(
            toneMeasCond.TransType1!.Value, toneMeasCond.TransType2!.Value);

        // TonePoints with mixed masking status
        var points = new TonePointSortedList();
        var point = new TonePoint
        {
            Intensity1 = 800,
            Freq1 = 4000,
            Status = TPointStatus.PresentHighOk,
        };
        // The list is keyed by Freq1, so the two points sit under 4000 and 5000, even though the
        // second point also names 4000 as Freq2.
        points.Add(point.Freq1!.Value, point);

        // This point sets the secondary, masking and ambient noise fields that the first point
        // leaves unset, giving one plain point and one fully populated point.
        point = new TonePoint
        {
            Intensity1 = 810,
            Freq1 = 5000,
            Freq2 = 4000,
            Intensity2 = 700,
            IntensitySecondary = 710,
            MaskingThreshold = 500,
            MaskingWarning = true,
            StatusSecondary = TPointStatus.MaskedNotAllowed,
            Status = TPointStatus.PresentMediumPoor,
            AmbientNoiseStatus = new AmbientNoiseStatus
            {
                Status = Status.Warning,
                MaximumRelativeAmbientNoiseLevel = 717,
                FrequencyOfMaximumRelativeAmbientNoiseLevel = 616,
                Standard = MpanlStandard.Hearsafe,
            },
        };
        points.Add(point.Freq1!.Value, point);

        var data = new ToneAudiogramData(toneMeasCond, points);
        meas.Tone.Audiograms.Add(data.MeasCond, data);
    }

    /// <summary>
    /// Adds speech measurements for each of three aided conditions and five measurement types. Per
    /// condition, UCL yields 15 measurements and each other type yields 6, 39 in all, so the three
    /// conditions produce 117 measurements with indexes 0 to 116.
    /// </summary>
    private void FillMeasurementSpeech(AudioMeasurement meas)
    {
        var speech = meas.Speech;

        // Measurements receive their indexes in the order of this array and of the calls below.
        AidedCondition[] aids = [AidedCondition.Unaided, AidedCondition.Aided, AidedCondition.Manifest];

        // Must be unique
        _uniqueIndex = 0;

        // SRT2 and SrtNoise get a default ambient noise status, while the other three types get
        // distinct status and level pairs, so both empty and populated noise data are present.
        foreach (var aid in aids)
        {
            // UCL
            FillSpeechMeasurementMultipleOneType(speech, SpeechMeasurementType.UCL, aid,
                new AmbientNoiseStatus
                {
                    Status = Status.NotOk,
                    MaximumRelativeAmbientNoiseLevel = 10,
                });

            // MCL
            FillSpeechMeasurementMultipleOneType(speech, SpeechMeasurementType.MCL, aid,
                new AmbientNoiseStatus
                {
                    Status = Status.Warning2,
                    MaximumRelativeAmbientNoiseLevel = 20,
                });

            // Speech
            FillSpeechMeasurementMultipleOneType(speech, SpeechMeasurementType.Speech, aid,
                new AmbientNoiseStatus
                {
                    Status = Status.Warning,
                    MaximumRelativeAmbientNoiseLevel = 30,
                });

            // SRT2
            FillSpeechMeasurementMultipleOneType(speech, SpeechMeasurementType.SRT2, aid,
                default);

            // RecWordNoise
            FillSpeechMeasurementMultipleOneType(speech, SpeechMeasurementType.SrtNoise, aid,
                default);
        }
    }

    /// <summary>
    /// Creates howOften rounds of three measurements, one per side variant, each with its own index
    /// and curve, and appends them to speechMeasurementAll.
    /// </summary>
    private void FillSpeechMeasurementMultipleOneType(
        SpeechMeasurementAll speechMeasurementAll,
        SpeechMeasurementType smt,
        AidedCondition aid,
        AmbientNoiseStatus ambientNoiseStatus)
    {
        THICondition[] thic =
            [THICondition.BimodalLeftHi100Masked, THICondition.BimodalRightHi100Masked, THICondition.BilateralHi100Masked];

        // UCL is repeated five times and every other type twice.
        int howOften = smt == SpeechMeasurementType.UCL ? 5 : 2;

        for (int ih = 0; ih < howOften; ih++)
        {
            for (int iSide = 0; iSide < 3; iSide++)
            {
                var speechMeasurement = new SpeechMeasurement();

                var measCond = new MeasCond();

                // The post-increment hands out the current value, so the first measurement after a
                // reset gets index 0.
                measCond.Index = _uniqueIndex++;

                // The aided condition's numeric value indexes thic, so it must lie between 0 and
                // 2, or an IndexOutOfRangeException is thrown.
                measCond.Condition1 = thic[(int)aid];
                measCond.TestMode = AudiometerTestMode.Hi100Mode;
                // iSide 0 routes signal 1 to A02 and iSide 1 routes it to FreeField, both with
                // signal 2 on FreeField and Warble as the second signal type. iSide 2 uses
                // Hi100_Both and LD_Noise on both channels.
                if (iSide != 2)
                {
                    measCond.SignalOutput1 = iSide != 1 ? TSignalOutput.A02 : TSignalOutput.FreeField;
                    measCond.SignalOutput2 = TSignalOutput.FreeField;
                }
                else
                {
                    measCond.SignalOutput1 = measCond.SignalOutput2 = TSignalOutput.Hi100_Both;
                }

                measCond.SignalType1 = TSignalType.LD_Noise;
                measCond.SignalType2 = iSide != 2 ? TSignalType.Warble : TSignalType.LD_Noise;

                measCond.TransType1 = measCond.TransType2 = TTransType.E;
                measCond.SpeechMeasurementType = smt;
                measCond.TransDescr = TTransTypeHelper.GetTransDesc(
                    measCond.TransType1!.Value, measCond.TransType2!.Value);
                speechMeasurement.MeasCond = measCond;

                // SRT2 and SrtNoise hold a single point, and all other types hold 24.
                var nbrPoints = smt == SpeechMeasurementType.SRT2 || smt == SpeechMeasurementType.SrtNoise
                    ? 1
                    : 24;

                for (int ipoint = 0; ipoint < nbrPoints; ipoint++)
                {
                    // Values are offset by 24 per side, so the sides do not overlap: for iSide 1
                    // and ipoint 0 the four values are 24, 25, 26 and 27.
                    short intensity1 = (short)(ipoint + iSide * 24);
                    short freqOrPoint1 = (short)(ipoint + iSide * 24 + 1);
                    short intensity2 = (short)(ipoint + iSide * 24 + 2);
                    short freqOrPoint2 = (short)(ipoint + iSide * 24 + 3);

                    // Each point takes the next status in the cycle, so successive points differ
                    // and the sequence continues across measurements and calls.
                    var pointStatus = GetSuccessivePointStatus();

                    var pointMethod = GetPointMethod();

                    if (pointMethod == SpeechPointMethod.TenPercentGuide || pointMethod == SpeechPointMethod.Madison)
                    {
                        intensity2 = 5000;
                    }

                    // Each point gets its own sentence list, holding one presented sentence with
                    // an empty item list.
                    var internalSpeechSentenceList = new InternalSpeechSentenceList
                    {
                        MaterialName = "Material Name",
                        WordListName = "Word list name",
                        SentenceDataList = new VarList<SpeechSentenceData>
                        {
                            new SpeechSentenceData
                            {
                                HasBeenPresented = true,
                                AreItemsIdentified = false,
                                IsScoredAsAUnit = true,
                                ScorableItems = new ByteList(),
                            },
                        },
                    };

                    speechMeasurement.Curve.Add(new SpeechPoint(
                        intensity1,
                        freqOrPoint1,
                        intensity2,
                        freqOrPoint2,
                        pointStatus,
                        internalSpeechSentenceList,
                        ambientNoiseStatus,
                        pointMethod));
                }

                if (smt == SpeechMeasurementType.UCL)
                {
                    // Only UCL sets the SNR fields: side 0 gets UP and -50 (iSide is 0 there), and
                    // the other two sides get DOWN and -32767.
                    speechMeasurement.MeasCond.SpeechMeasurementSnrMode
                        = iSide == 0
                        ? SnrMode.UP
                        : SnrMode.DOWN;

                    speechMeasurement.MeasCond.SpeechMeasurementSNRinDB
                        = iSide == 0
                        ? (short)(-50 + iSide)
                        : (short)(-32767);
                }
                else if (smt == SpeechMeasurementType.Speech)
                {
                    // Speech and MCL each set a threshold type, while SRT2 and SrtNoise leave it
                    // unset.
                    speechMeasurement.MeasCond.SpeechThresType = TSpeechThresholdType.SpeechAudiometery;
                }
                else if (smt == SpeechMeasurementType.MCL)
                {
                    speechMeasurement.MeasCond.SpeechThresType = TSpeechThresholdType.Mcl;
                }

                speechMeasurementAll.SpeechMeasurements.Add(speechMeasurement);
                // The description is the current tick count as text, so it varies from run to run.
                speechMeasurement.Description = DateTime.Now.Ticks.ToString();
            }
        }
    }

    /// <summary>
    /// Returns the same method for every point.
    /// </summary>
    private SpeechPointMethod GetPointMethod()
    {
        return SpeechPointMethod.RightESideOnly;
    }

    /// <summary>
    /// Returns the value at the current position and advances the position, wrapping to 0 after the
    /// last value. With three values, the sequence runs first, second, third, first. The stored int
    /// is cast back to the enum.
    /// </summary>
    private TPointStatus GetSuccessivePointStatus()
    {
        var ret = _pointStatusValues[_ipointStatus++];
        if (_ipointStatus >= _pointStatusValues.Length)
        {
            _ipointStatus = 0;
        }
        return (TPointStatus)ret;
    }

    #endregion

}
