/*
 * Computes DSL m[i/o] v4.2 targets for each ear by loading audiogram, UCL, bone-conduction, REUG
 * and RECD data into 9-band DSLDataRec buffers and calling native functions exported by
 * dsl32v4.dll. Apply does all the work. It turns each curve into an 11-point array, drops the 125
 * Hz and 8 kHz ends to get the bands 250 Hz to 6 kHz, converts HL to SPL and computes loudness
 * exponents. It then calls CalcThreshold, CalcUpperLimit and CalcOutput in that order, each
 * feeding the next. CastTargetsToStorage writes the results into the RecordEntry as REAR, REAG and
 * REIG curves, or REAR alone for MPO. Predicted REUG comes from a polynomial in frequency;
 * predicted RECD and MLE come from the native library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.MediaConfiguration;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Plugin.Rem.Utility;
using TManufCode = BriteMex.Data.Common.TManufCode;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using RecordEntry = BriteMex.Plugin.Rem.Data.Storage.RecordEntry;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// DSL class.
    /// Uses DSL4 dll to calculate targets for the DSL m[i/o] v4.2 formula.
    /// </summary>
    public class DSL4TargetRule : TargetRule
    {
        #region DllImport

        /// <summary>
        /// Native entry point bound by name in dsl32v4.dll. Records marked In are read by the
        /// library and records marked Out are filled by it, so every Out record must already exist.
        /// Apply calls it twice per ear, and only when useAuricalHlSplConversion is set. The first
        /// call uses the thresholds and fills the corrected threshold map. The second uses the UCL
        /// values and fills modIn.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "CalcThreshold")]
        private static extern int CalcThreshold(
            int MonthsOld,
            int XducerType,
            int XformType,
            int HAType,
            int HAXType,
            [System.Runtime.InteropServices.In] DSLDataRec THorLDL,
            [System.Runtime.InteropServices.In] DSLDataRec HLToSPLUnCorr,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.Out] DSLDataRec ReMap, [System.Runtime.InteropServices.Out] DSLDataRec CoupMap);

        /// <summary>
        /// Takes the threshold map and the uncorrected RE-to-2cc record, and fills a real-ear and a
        /// coupler upper limit. In the Targets path of Apply its return value decides whether
        /// CalcOutput runs: only a positive value lets target output be computed and stored.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "CalcUpperLimit")]
        private static extern int CalcUpperLimit(
            int MonthsOld,
            int XducerType,
            int HAType,
            int HAXformType,
            [System.Runtime.InteropServices.In] DSLDataRec ReMap,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.Out] DSLDataRec ReUL,
            [System.Runtime.InteropServices.Out] DSLDataRec CoupUL);

        /// <summary>
        /// Last step of the target chain. Apply passes the input levels, the loudness exponents,
        /// the RECD record, the thresholds and two upper-limit records, and reads either ReOut or
        /// CoupOut depending on whether FittingMode is LcSpl.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "CalcOutput")]
        private static extern int CalcOutput(
            int MonthsOld,
            int HAType,
            int HAXformType,
            int PrescType,
            int LtassType,
            int IDRType,
            int CTType,
            [System.Runtime.InteropServices.In] DSLDataRec InputLevel,
            [System.Runtime.InteropServices.In] DSLDataRec Expo,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccXform,
            [System.Runtime.InteropServices.In] DSLDataRec ReOMin,
            [System.Runtime.InteropServices.In] DSLDataRec ReOMax,
            [System.Runtime.InteropServices.In] DSLDataRec ReUL,
            [System.Runtime.InteropServices.Out] DSLDataRec ReOut,
            [System.Runtime.InteropServices.Out] DSLDataRec CoupOut);

        /// <summary>
        /// Reached only through UpdateLoundnesExponent, and only for the NL2 prescription type. It
        /// fills Expo from the threshold map, and its return code is passed back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "GetLoudnessFunction")]
        private static extern int GetLoudnessFunction(
            [System.Runtime.InteropServices.In] DSLDataRec ReMap,
            [System.Runtime.InteropServices.Out] DSLDataRec Expo);

        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "CalcAidedSF")]
        private static extern int CalcAidedSF(
            int MonthsOld,
            int HAType,
            int HAXformType,
            int PrescType,
            int LtassType,
            int IDRType,
            int CTType,
            int AngleType,
            [System.Runtime.InteropServices.In] DSLDataRec Expo,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.In] DSLDataRec ReOMin,
            [System.Runtime.InteropServices.In] DSLDataRec ReOMax,
            [System.Runtime.InteropServices.In] DSLDataRec ReUL,
            [System.Runtime.InteropServices.Out] DSLDataRec AidedSF);

        /// <summary>
        /// Used by GetPredictedRecd with the client's age in months, and by GetMle with a fixed 216
        /// months and a transform type of 0. It fills ReTo2cc from the stimulus record and the
        /// uncorrected RECD record.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "GetRETo2cc")]
        private static extern int GetRETo2cc(
            int MonthsOld,
            int HAType,
            int HAXformType,
            [System.Runtime.InteropServices.In] DSLDataRec TH,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.Out] DSLDataRec ReTo2cc);

        /// <summary>
        /// In the shown code it is called only through testGetSpeechSpectrum, which passes the
        /// LTASS selector and a record to receive the spectrum.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "GetSpeechSpectrum")]
        private static extern int GetSpeechSpectrum(
            [System.Runtime.InteropServices.In] int LtassType,
            [System.Runtime.InteropServices.Out] DSLDataRec Spectrum);

        /// <summary>
        /// In the shown code it is called only through testCalcLtass. It fills a real-ear and a
        /// coupler LTASS record from age, aid type, transform type, LTASS selector and uncorrected
        /// RECD.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "CalcLtass")]
        private static extern int CalcLtass(
            [System.Runtime.InteropServices.In] int MonthsOld,
            [System.Runtime.InteropServices.In] int HAType,
            [System.Runtime.InteropServices.In] int HAXformType,
            [System.Runtime.InteropServices.In] int LtassType,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.Out] DSLDataRec RELTas,
            [System.Runtime.InteropServices.Out] DSLDataRec CoupLtass);

        /// <summary>
        /// Called by GetMle together with GetRETo2cc using the same inputs. GetMle subtracts the
        /// GetRETo2cc result from the TEREO result band by band.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dsl32v4.dll", EntryPoint = "GetTEREO")]
        private static extern int GetTEREO(
            [System.Runtime.InteropServices.In] int MonthsOld,
            [System.Runtime.InteropServices.In] int HAType,
            [System.Runtime.InteropServices.In] int HAXformType,
            [System.Runtime.InteropServices.In] DSLDataRec TH,
            [System.Runtime.InteropServices.In] DSLDataRec RETo2ccUnCorr,
            [System.Runtime.InteropServices.Out] DSLDataRec TEREO);
        #endregion

        #region private fields

        /// <summary>
        /// While this is false, which is the default for a bool field, Apply converts HL to SPL
        /// itself through HlSplConversion and skips the transducer mapping and both CalcThreshold
        /// calls. When it is true, thresholdInSpl and uclInSpl still hold raw HL values, and
        /// CalcThreshold receives those values instead.
        /// </summary>
        private bool useAuricalHlSplConversion;
        /// <summary>
        /// Placeholder written into every DSLDataRec slot before a native call, and checked by
        /// GetMle to spot bands the library left unset. It is a different value from
        /// UndefInt32.undefInt32, which marks undefined points in the managed curves.
        /// </summary>
        private const int DslUndefined = -999;
        /// <summary>
        /// Stimulus level used for MPO targets. The int overload of CorrectStimulusLevelForDsl4
        /// multiplies it by 10, so each band starts at 900 before the per-band normRECD value is
        /// added.
        /// </summary>
        private const int MpoStimulusLevel = 90;
        /// <summary>
        /// Point counts of the 9-band DSL records and of the 11-, 21- and 161-point curve
        /// resolutions that Apply handles.
        /// </summary>
        private const uint DslCurveLength = 9u;
        private const uint DslCurveLength11 = 11u;
        private const uint DslCurveLength21 = 21u;
        private const uint DslCurveLength161 = 161u;

        /// <summary>
        /// Number of ears in Types.EarValues, read once when the object is constructed.
        /// </summary>
        int earCount = Types.EarValues.Count;
        /// <summary>
        /// Scratch arrays sized for 21-point and 11-point targets.
        /// </summary>
        internal int[] tmpTarget21_dB = new int[21];
        internal int[] tmpTarget11_dB = new int[11];

        // pure tone frequencys (125-8kHz), also UCL-values
        readonly int[] frequencyArray = new [] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        /// <summary>
        /// Third-octave frequency list with 21 entries from 200 Hz to 8 kHz. Dsl11 below repeats
        /// the 11 audiometric frequencies of frequencyArray.
        /// </summary>
        readonly int[] Dsl21 = new int[] { 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000 };
        readonly int[] Dsl11 = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        // DSL4 frequencysarray
        readonly int[] dsl4Freq = new [] { 100, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 1000 };
        // DSL4Av45
        readonly int[] dsl4AVG = new [] { 600, 600, 620, 572, 550, 527, 490, 468, 460, 452, 452 };
        // DSL4Loud90
        readonly int[] dsl4LOUD = new [] { 600, 600, 686, 735, 760, 756, 713, 664, 633, 591, 591 };

        //ReUG angle medians using 50 DB ReUG , Average median for  24 - 87 years of age
        public int[] avgREUG_0_Angle = new[] { 0, 10, 18, 30, 26, 51, 120, 154, 143, 73, 18 };

        /// <summary>
        /// Per-ear target points used by Interpolation and SetInterpolationParameters. Both ears
        /// are created up front so that indexing by Ear.Left or Ear.Right never misses a key.
        /// Interpolation assumes the points are stored in ascending frequency order.
        /// </summary>
        private Dictionary<Ear, ToneAudiogramCurve> tmpTarget = new Dictionary<Ear, ToneAudiogramCurve>
            {
                {Ear.Left, new ToneAudiogramCurve() },
                {Ear.Right, new ToneAudiogramCurve() }
            };

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="storage">Storage reference.</param>
        public DSL4TargetRule(Storage storage)
            : base("DSL m[i/o] v4.2", new[] { @"Dsl\dsl32v4.dll" }, storage)
        {
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Hl2Spl wrapper
        /// </summary>
        protected HlSplConversion Hl2Spl
        {
            // Returns the shared HlSplConversion singleton. Apply itself calls
            // HlSplConversion.Instance directly rather than going through this property.
            get { return HlSplConversion.Instance; }
        }

        #endregion Protected Methods
        #region Public Methods
        /// <summary>
        /// apply
        /// </summary>
        /// <param name="level_dB_"></param>
        /// <param name="audiogramData"></param>
        /// <param name="leftRecord"></param>
        /// <param name="rightRecord"></param>
        /// <param name="appliedReugCurves"></param>
        /// <param name="appliedRecdCurves"></param>
        /// <param name="calculationType"></param>
        /// <param name="predictedUclLeft"></param>
        /// <param name="predictedUclRight"></param>
        /// <param name="curveId"></param>
        /// <param name="fittingDetails"></param>
        /// <param name="signalSpectrums"></param>
        /// <param name="measurementEar"></param>
        /// <param name="loudnessScalingData"></param>
        /// <returns></returns>
        public override string Apply(Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogramData, RecordEntry leftRecord, RecordEntry rightRecord, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, CalculationType calculationType, ref ToneAudiogramCurve predictedUclLeft, ref ToneAudiogramCurve predictedUclRight, int curveId, FittingDetailsSettings fittingDetails, Dictionary<Ear, Curve> signalSpectrums, EarStates measurementEar, ILoudnessScalingDataSetPair loudnessScalingData)
        {
            // Per-ear working buffers for one Apply call. The 9-slot arrays hold the DSL bands
            // 250, 500, 750, 1000, 1500, 2000, 3000, 4000 and 6000 Hz, which are indices 1 to 9 of
            // an 11-point audiometric curve. The 21-slot arrays keep the full REUG and RECD
            // tables.
            Dictionary<Ear, DSLDataRec> inputLevelInSplDb = new Dictionary<Ear, DSLDataRec>();

            // hearing thresholds in dB HL
            Dictionary<Ear, int[]> htl = new Dictionary<Ear, int[]>();

            Dictionary<Ear, int[]> ucl = new Dictionary<Ear, int[]>(); //UCL in dB HL

            Dictionary<Ear, int[]> couplerValues = new Dictionary<Ear, int[]>(); //Bone conduction values

            Dictionary<Ear, int[]> reugFftCoeffs = new Dictionary<Ear, int[]>(); //REUG Table

            Dictionary<Ear, int[]> auresCur = new Dictionary<Ear, int[]>(); //REUG at the audiometric frequencies

            Dictionary<Ear, int[]> recdTableSaved = new Dictionary<Ear, int[]>(); //RECD Table

            Dictionary<Ear, int[]> dreugCur = new Dictionary<Ear, int[]>(); //RECD at the audiometric frequencies

            // Set per ear from the AC audiogram conversion. CastTargetsToStorage writes target
            // values only when it is true; otherwise it leaves the stored curve undefined.
            Dictionary<Ear, bool> htlExist = new Dictionary<Ear, bool>();
            // Always true in the shown code, and passed unchanged to CastTargetsToStorage.
            Dictionary<Ear, bool> AvailableREUR = new Dictionary<Ear, bool> { { Ear.Left, true }, { Ear.Right, true } };
            // Starts as NoUcl. CastTargetsToStorage accepts both NoUcl and UclExist, so targets
            // are still stored when no UCL was measured.
            Dictionary<Ear, UclExistence> uclExist = new Dictionary<Ear, UclExistence> { { Ear.Left, UclExistence.NoUcl }, { Ear.Right, UclExistence.NoUcl } };
            // Set true when a 161-point REUG or RECD curve is read at the audiometric points
            // directly. It stays true only when CurveIs11PointIn161PointCurve also holds, which is
            // also the case where no 21-point table is taken.
            Dictionary<Ear, bool> fittingSpecialMode = new Dictionary<Ear, bool> { { Ear.Left, false }, { Ear.Right, false } };
            Dictionary<Ear, bool> recdFittingSpecialMode = new Dictionary<Ear, bool> { { Ear.Left, false }, { Ear.Right, false } };

            // Allocates the per-ear arrays for both ears before the ear loop. An ear skipped by
            // the measurementEar filter still has arrays, but they stay all zero.
            foreach (Ear ear in Types.EarValues)
            {
                htl[ear] = new int[9];
                ucl[ear] = new int[9];
                couplerValues[ear] = new int[9];
                reugFftCoeffs[ear] = new int[21];
                auresCur[ear] = new int[9];
                recdTableSaved[ear] = new int[21];
                dreugCur[ear] = new int[9];
            }
            // Single 11-point scratch array reused for the AC, UCL and BC conversions. Each fill
            // overwrites the previous one, so its values are copied into htl, ucl or couplerValues
            // right after each conversion, and that order must be kept.
            int[] measuredStim = new int[11];

            //resulting targets
            int[] targets = new int[11];

            //data needed for DSL4 calculation
            int result = 0;

            // fill the ear specific target-curves
            for (int i = 0; i < 11; i++)
            {
                // Slots 0 and 10 (125 Hz and 8 kHz) are never written later, so they stay
                // undefined when the 11-point targets are expanded to 161 points. The array is
                // shared by both ears, so slots 1 to 9 carry the previous ear's values until they
                // are overwritten.
                targets[i] = (int)UndefInt32.undefInt32;
            }

            // calculate the ear specific target-curves
            foreach (Ear currentEar in Types.EarValues)
            {
                // Processes only the ear that matches measurementEar; EarStates.Unknown selects
                // every ear in Types.EarValues.
                if (Types.ToEarStates(currentEar) == measurementEar || measurementEar == EarStates.Unknown)
                {
                    // An ear with no record is skipped entirely, and nothing is stored for it.
                    RecordEntry record = currentEar == Ear.Left ? leftRecord : rightRecord;
                    if (record != null)
                    {
                        if (record != null)
                        {
                            // When a spectrum is supplied for this ear, it is set on the object
                            // returned by Clone, and that object is attached to the record. The
                            // Dsl4InputParams instance held by fittingDetails therefore does not
                            // receive the ear's spectrum. A non-null signalSpectrums must contain
                            // a key for each ear processed, or the dictionary indexer throws.
                            if ((signalSpectrums != null && signalSpectrums[currentEar] != null))
                            {
                                FittingDetailsDsl4 dsl4FittingDetails = (FittingDetailsDsl4)fittingDetails.Dsl4InputParams.Clone();
                                dsl4FittingDetails.SignalSpectrum.SetCurve(signalSpectrums[currentEar]);
                                record.FittingDetails = dsl4FittingDetails;
                            }
                            else
                            {
                                // Without a spectrum, the record is given the Dsl4InputParams
                                // object from fittingDetails itself.
                                record.FittingDetails = fittingDetails.Dsl4InputParams;
                            }

                        }

                        // Used only in the verbose trace line further down.
                        SignalType signalType = record != null ? record.SignalType : SignalType.Unknown;

                        // Age in months counts whole calendar months only and ignores the day of
                        // the month. For example, birth in month 11 of one year and now month 2 of
                        // the next year gives (1 × 12) + 2 − 11 = 3. GetPredictedRecd additionally
                        // subtracts one month when the birthday within the month has not yet been
                        // reached.
                        DateTime bDate = GetCurrentBirthdate(fittingDetails);
                        DateTime nowDate = DateTime.Now;

                        int nMonthsOld = ((nowDate.Year - bDate.Year) * 12) + nowDate.Month - bDate.Month;

                        // A negative age means the birthdate lies after today. Apply then returns
                        // at once, and any ear already handled in this call keeps the targets
                        // written for it.
                        if (nMonthsOld < 0)
                        {
                            return "NoBirthDate";
                        }
                        // Chooses the LTASS type by age: AvgSpeech up to 60 months, LoudSpeech
                        // above. The choice is written into the shared fittingDetails, and
                        // CalcOutput later reads it from there.
                        fittingDetails.Dsl4LtassType = (nMonthsOld <= 60) ? Dsl4LtassType.AvgSpeech : Dsl4LtassType.LoudSpeech;

                        // Interpolates the AC audiogram onto the 11 audiometric points in
                        // measuredStim. The returned flag decides later whether any targets are
                        // written for this ear.
                        htlExist[currentEar] = InterpolateHtl2Array11(audiogramData[(currentEar == Ear.Left) ? EarStates.LeftHz : EarStates.RightHz][AudiogramCurveType.AC], measuredStim, false);

                        // Keeps only the nine inner bands (measuredStim[1..9]) as thresholds, and
                        // resets the REUG and RECD band values. Bands that no curve branch fills
                        // therefore stay undefined.
                        for (int i = 0; i < 9; i++)
                        {
                            htl[currentEar][i] = measuredStim[i + 1];
                            auresCur[currentEar][i] = (int)UndefInt32.undefInt32;
                            dreugCur[currentEar][i] = (int)UndefInt32.undefInt32;
                        }

                        // Resets the 21-point REUG and RECD tables. They stay undefined when a
                        // curve is 9-point, or is a 161-point curve that has the 11-point layout.
                        for (int i = 0; i < 21; i++)
                        {
                            reugFftCoeffs[currentEar][i] = (int)UndefInt32.undefInt32;
                            recdTableSaved[currentEar][i] = (int)UndefInt32.undefInt32;
                        }

                        //calculated UCL has priority
                        if (calculationType == CalculationType.Targets || calculationType == CalculationType.MPO)
                        {
                            // check the availability of the thresholds
                            if (htlExist[currentEar] == false)
                            {
                                // Without AC thresholds the record's targets are cleared, but the
                                // calculation still runs. Every later CastTargetsToStorage call
                                // then only resets the curve to undefined, because htlExist is
                                // false.
                                if (calculationType == CalculationType.Targets || calculationType == CalculationType.MPO)
                                {
                                    ClearTargets(record);
                                }
                            }

                            // For a calculated UCL, the measured UCL points are taken first. If
                            // any of the 11 points is undefined, the whole array is refilled by
                            // interpolation. uclExist is then forced to UclExist whatever the
                            // first conversion reported.
                            if (fittingDetails.Dsl4AppliedUcl == AppliedUcl.Calculated)
                            {
                                uclExist[currentEar] = AudiogramToArray11(audiogramData[(currentEar == Ear.Left) ? EarStates.LeftHz : EarStates.RightHz][AudiogramCurveType.ULLimit], measuredStim, true);
                                for (int i = 0; i < measuredStim.Length; i++)
                                {
                                    if (measuredStim[i] == (int)UndefInt32.undefInt32)
                                    {
                                        InterpolateHtl2Array11(audiogramData[(currentEar == Ear.Left) ? EarStates.LeftHz : EarStates.RightHz][AudiogramCurveType.ULLimit], measuredStim, true);
                                        break;
                                    }
                                }

                                for (int iCntFRow = 0; iCntFRow < 9; iCntFRow++)
                                    ucl[currentEar][iCntFRow] = measuredStim[iCntFRow + 1];
                                uclExist[currentEar] = UclExistence.UclExist;
                            }
                            else
                            {
                                // Any other UCL setting leaves the UCL bands undefined for Targets
                                // and MPO. In that case the HL to SPL step converts only undefined
                                // points.
                                for (int i = 0; i < 9; i++)
                                    ucl[currentEar][i] = (int)UndefInt32.undefInt32;
                            }
                        }
                        else
                        {
                            // Calculation types other than Targets and MPO take the measured UCL
                            // points without interpolation, and keep the existence flag that the
                            // conversion reports. Such types do all the preparation work, but the
                            // switch further down has no case for them, so nothing is stored.
                            uclExist[currentEar] = AudiogramToArray11(audiogramData[(currentEar == Ear.Left) ? EarStates.LeftHz : EarStates.RightHz][AudiogramCurveType.ULLimit], measuredStim, true);
                            for (int i = 0; i < 9; i++)
                                ucl[currentEar][i] = measuredStim[i + 1];
                        }

                        // Bone-conduction values are copied into couplerValues when enabled.
                        // Otherwise all nine bands stay undefined.
                        if (fittingDetails.DslUseBoneConduction)
                        {
                            AudiogramToArray11(audiogramData[(currentEar == Ear.Left) ? EarStates.LeftHz : EarStates.RightHz][AudiogramCurveType.BC], measuredStim, false);
                            for (int i = 0; i < 9; i++)
                                couplerValues[currentEar][i] = measuredStim[i + 1];
                        }
                        else
                        {
                            for (int i = 0; i < 9; i++)
                                couplerValues[currentEar][i] = (int)UndefInt32.undefInt32;
                        }

                        // These dictionaries are created inside the ear loop, so each one holds
                        // only the current ear's record.
                        Dictionary<Ear, DSLDataRec> thresholdInSpl = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> uclInSpl = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> modIn = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> lowestInputLevelInSplDb = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> expi = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> stimulusReTec = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> reTo2ccUnCorr = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> thresholdInSplCorrected = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> lowestInputLevelInSplDbCorrected = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> uclInSplCorrected = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> uclIn2cc = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> targetOut = new Dictionary<Ear, DSLDataRec>();
                        Dictionary<Ear, DSLDataRec> target2ccOut = new Dictionary<Ear, DSLDataRec>();
                        // Four 11-point curves for the HL to SPL conversion: HL input and SPL
                        // output for the thresholds and for the UCL.
                        Curve thresholdHlCurve = new Curve(CurveType.CurveTypes.Resolution.R11);
                        Curve thresholdSplCurve = new Curve(CurveType.CurveTypes.Resolution.R11);
                        Curve uclHlCurve = new Curve(CurveType.CurveTypes.Resolution.R11);
                        Curve uclSplCurve = new Curve(CurveType.CurveTypes.Resolution.R11);
                        // HL2SPL Conversion
                        for (int i = 0; i < 11; i++)
                        {
                            // Marks every point undefined first, so the 125 Hz and 8 kHz ends stay
                            // undefined. Only points 1 to 9 are filled from the HL arrays below.
                            thresholdHlCurve.cB.FftPoints[i] = (int)UndefInt32.undefInt32;
                            thresholdSplCurve.cB.FftPoints[i] = (int)UndefInt32.undefInt32;
                            uclHlCurve.cB.FftPoints[i] = (int)UndefInt32.undefInt32;
                            uclSplCurve.cB.FftPoints[i] = (int)UndefInt32.undefInt32;
                        }
                        // Every DSLDataRec, including each Out record, is allocated before any
                        // native call, because the library writes into the records it is given.
                        stimulusReTec[currentEar] = new DSLDataRec();
                        reTo2ccUnCorr[currentEar] = new DSLDataRec();
                        thresholdInSplCorrected[currentEar] = new DSLDataRec();
                        lowestInputLevelInSplDbCorrected[currentEar] = new DSLDataRec();
                        uclInSplCorrected[currentEar] = new DSLDataRec();
                        uclIn2cc[currentEar] = new DSLDataRec();
                        thresholdInSpl[currentEar] = new DSLDataRec();
                        uclInSpl[currentEar] = new DSLDataRec();
                        modIn[currentEar] = new DSLDataRec();
                        lowestInputLevelInSplDb[currentEar] = new DSLDataRec();
                        expi[currentEar] = new DSLDataRec();
                        targetOut[currentEar] = new DSLDataRec();
                        target2ccOut[currentEar] = new DSLDataRec();
                        for (int i = 0; i < 9; i++)
                        {
                            // Chained assignment that sets every input and output band to
                            // DslUndefined. Bands that the library leaves unset can then be
                            // recognised.
                            stimulusReTec[currentEar].Values[i] = reTo2ccUnCorr[currentEar].Values[i] = uclInSplCorrected[currentEar].Values[i] = uclIn2cc[currentEar].Values[i] = lowestInputLevelInSplDb[currentEar].Values[i] = DslUndefined;
                            targetOut[currentEar].Values[i] = DslUndefined;
                            target2ccOut[currentEar].Values[i] = DslUndefined;

                            // Loads the HL thresholds into points 1 to 9 of the HL curve, and also
                            // straight into thresholdInSpl. That record holds HL values until the
                            // SPL conversion below replaces them.
                            thresholdHlCurve.cB.FftPoints[i + 1] = htl[currentEar][i];
                            thresholdInSpl[currentEar].Values[i] = (short)htl[currentEar][i];

                            // The UCL follows the same path. uclInSpl keeps the HL values, because
                            // only modIn receives the converted SPL values.
                            uclHlCurve.cB.FftPoints[i + 1] = ucl[currentEar][i];
                            uclInSpl[currentEar].Values[i] = (short)ucl[currentEar][i];
                        }

                        // Get REUG-curves. 
                        if (appliedReugCurves == null)
                        {
                            // Replacing a null argument with a new dictionary is visible only
                            // inside this call. When the caller passed a dictionary, the predicted
                            // REUG added next goes into the caller's dictionary and stays there.
                            appliedReugCurves = new Dictionary<Ear, Curve>();
                        }
                        if (!appliedReugCurves.ContainsKey(currentEar))
                        {
                            // The placeholder added here is replaced at once by the 21-point curve
                            // from GetPredictedReug, so a missing ear falls back to the predicted
                            // REUG.
                            appliedReugCurves.Add(currentEar, new Curve(CurveType.CurveTypes.Resolution.R21));
                            appliedReugCurves[currentEar] = GetPredictedReug(fittingDetails);
                        }

                        if (appliedReugCurves != null)
                        {
                            if (appliedReugCurves.Count > 0)
                            {
                                // A 161-point curve is read at 161-point indices. Any other
                                // resolution is read with 21-point indices in the else branch.
                                if (appliedReugCurves[currentEar].Resolution == CurveType.CurveTypes.Resolution.R161)
                                {
                                    // When the 161-point curve holds only third-octave points,
                                    // 750, 1500, 3000 and 6000 Hz are interpolated from their
                                    // neighbours. 250, 500, 1000, 2000 and 4000 Hz are read
                                    // directly.
                                    if (CurveHelpers.CurveIs21PointIn161PointCurve(appliedReugCurves[currentEar]))
                                    {
                                        // we need a special formula for the interpolation here
                                        // as in this curve the points would be between R161 - points
                                        auresCur[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        auresCur[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        // The weights come from linear interpolation on a
                                        // log-frequency axis and add up to 1. The 800 Hz weight is
                                        // log(750/630)/log(800/630) ≈ 0.7298. For example, 20 at
                                        // 630 Hz and 30 at 800 Hz give 20 × 0.2702 + 30 × 0.7298 =
                                        // 27.3, which the int cast truncates to 27.
                                        auresCur[currentEar][2] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R630] * 0.270157836661812 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R800] * 0.729842163338188);
                                        auresCur[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        // 1500 Hz from 1250 and 1600 Hz: the 1600 Hz weight is
                                        // log(1500/1250)/log(1600/1250) ≈ 0.7386.
                                        auresCur[currentEar][4] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250] * 0.261437660063739 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600] * 0.738562339936261);
                                        auresCur[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        // 3000 Hz from 2500 and 3150 Hz: the 3150 Hz weight is
                                        // log(3000/2500)/log(3150/2500) ≈ 0.7889.
                                        auresCur[currentEar][6] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500] * 0.211110730195986 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150] * 0.788889269804014);
                                        auresCur[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        // 6000 Hz from 5000 and 6300 Hz. The frequency ratios
                                        // match the 3000 Hz case, so the weights are the same.
                                        auresCur[currentEar][8] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000] * 0.21111073019599 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300] * 0.78888926980401);

                                        // Keeps the full third-octave REUG table from 100 Hz to 10
                                        // kHz in reugFftCoeffs.
                                        reugFftCoeffs[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R100];
                                        reugFftCoeffs[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R125];
                                        reugFftCoeffs[currentEar][2] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R160];
                                        reugFftCoeffs[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R200];
                                        reugFftCoeffs[currentEar][4] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        reugFftCoeffs[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R315];
                                        reugFftCoeffs[currentEar][6] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R400];
                                        reugFftCoeffs[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        reugFftCoeffs[currentEar][8] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R630];
                                        reugFftCoeffs[currentEar][9] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R800];
                                        reugFftCoeffs[currentEar][10] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        reugFftCoeffs[currentEar][11] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250];
                                        reugFftCoeffs[currentEar][12] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600];
                                        reugFftCoeffs[currentEar][13] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        reugFftCoeffs[currentEar][14] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500];
                                        reugFftCoeffs[currentEar][15] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150];
                                        reugFftCoeffs[currentEar][16] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        reugFftCoeffs[currentEar][17] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000];
                                        reugFftCoeffs[currentEar][18] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300];
                                        reugFftCoeffs[currentEar][19] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R8000];
                                        reugFftCoeffs[currentEar][20] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R10000];
                                    }
                                    else
                                    {
                                        // we make a standard 9 RE to 2cc filtering here
                                        auresCur[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        // A 161-point curve that is not in the 21-point layout is
                                        // sampled directly at the nine audiometric frequencies, so
                                        // no interpolation is needed.
                                        auresCur[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        auresCur[currentEar][2] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R750];
                                        auresCur[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        auresCur[currentEar][4] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1500];
                                        auresCur[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        auresCur[currentEar][6] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R3000];
                                        auresCur[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        auresCur[currentEar][8] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R6000];
                                        fittingSpecialMode[currentEar] = true;
                                        // The 21-point table is taken only when the curve is not
                                        // in the 11-point layout, and the special-mode flag is
                                        // then reset.
                                        if (!CurveHelpers.CurveIs11PointIn161PointCurve(appliedReugCurves[currentEar]))
                                        {
                                            // only lower resolution "ordinary" curves get passed 161 to 11 point method !
                                            reugFftCoeffs[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R100];
                                            reugFftCoeffs[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R125];
                                            reugFftCoeffs[currentEar][2] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R160];
                                            reugFftCoeffs[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R200];
                                            reugFftCoeffs[currentEar][4] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                            reugFftCoeffs[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R315];
                                            reugFftCoeffs[currentEar][6] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R400];
                                            reugFftCoeffs[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                            reugFftCoeffs[currentEar][8] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R630];
                                            reugFftCoeffs[currentEar][9] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R800];
                                            reugFftCoeffs[currentEar][10] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                            reugFftCoeffs[currentEar][11] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250];
                                            reugFftCoeffs[currentEar][12] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600];
                                            reugFftCoeffs[currentEar][13] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                            reugFftCoeffs[currentEar][14] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500];
                                            reugFftCoeffs[currentEar][15] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150];
                                            reugFftCoeffs[currentEar][16] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                            reugFftCoeffs[currentEar][17] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000];
                                            reugFftCoeffs[currentEar][18] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300];
                                            reugFftCoeffs[currentEar][19] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R8000];
                                            reugFftCoeffs[currentEar][20] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R161.R10000];
                                            fittingSpecialMode[currentEar] = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-161 REUG curves, including the predicted 21-point curve,
                                    // use the same log-frequency interpolation as the 21-in-161
                                    // branch, but with 21-point indices.
                                    auresCur[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R250];
                                    auresCur[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R500];
                                    auresCur[currentEar][2] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R630] * 0.270157836661812 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R800] * 0.729842163338188);
                                    auresCur[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1000];
                                    auresCur[currentEar][4] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1250] * 0.261437660063739 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1600] * 0.738562339936261);
                                    auresCur[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R2000];
                                    auresCur[currentEar][6] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R2500] * 0.211110730195986 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R3150] * 0.788889269804014);
                                    auresCur[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R4000];
                                    auresCur[currentEar][8] = (int)(appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R5000] * 0.21111073019599 +
                                                        appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R6300] * 0.78888926980401);

                                    // Copies the 21-point REUG table.
                                    reugFftCoeffs[currentEar][0] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R100];
                                    reugFftCoeffs[currentEar][1] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R125];
                                    reugFftCoeffs[currentEar][2] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R160];
                                    reugFftCoeffs[currentEar][3] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R200];
                                    reugFftCoeffs[currentEar][4] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R250];
                                    reugFftCoeffs[currentEar][5] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R315];
                                    reugFftCoeffs[currentEar][6] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R400];
                                    reugFftCoeffs[currentEar][7] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R500];
                                    reugFftCoeffs[currentEar][8] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R630];
                                    reugFftCoeffs[currentEar][9] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R800];
                                    reugFftCoeffs[currentEar][10] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1000];
                                    reugFftCoeffs[currentEar][11] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1250];
                                    reugFftCoeffs[currentEar][12] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R1600];
                                    reugFftCoeffs[currentEar][13] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R2000];
                                    reugFftCoeffs[currentEar][14] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R2500];
                                    reugFftCoeffs[currentEar][15] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R3150];
                                    reugFftCoeffs[currentEar][16] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R4000];
                                    reugFftCoeffs[currentEar][17] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R5000];
                                    reugFftCoeffs[currentEar][18] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R6300];
                                    reugFftCoeffs[currentEar][19] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R8000];
                                    reugFftCoeffs[currentEar][20] = appliedReugCurves[currentEar].cB[CurveType.CurveTypes.R21.R10000];
                                }
                            }
                        }

                        // Get RECD-curves.
                        if (appliedRecdCurves == null)
                        {
                            // Same fallback as for REUG. A missing ear receives the RECD predicted
                            // for verification, and that curve is 9-point.
                            appliedRecdCurves = new Dictionary<Ear, Curve>();
                        }
                        if (!appliedRecdCurves.ContainsKey(currentEar))
                        {
                            appliedRecdCurves.Add(currentEar, new Curve(CurveType.CurveTypes.Resolution.R21));
                            appliedRecdCurves[currentEar] = GetPredictedRecd(fittingDetails, RecdPurpose.Verification);
                        }
                        if (appliedRecdCurves != null)
                        {
                            if (appliedRecdCurves.Count > 0)
                            {

                                // RECD curves are read the same way as REUG curves. In addition, a
                                // 9-point curve is copied directly.
                                if (appliedRecdCurves[currentEar].Resolution == CurveType.CurveTypes.Resolution.R161)
                                {
                                    // A 21-in-161 RECD curve uses the same log-frequency weights
                                    // as the REUG branch.
                                    if (CurveHelpers.CurveIs21PointIn161PointCurve(appliedRecdCurves[currentEar]))
                                    {
                                        // we need a special formula for the interpolation here
                                        // as in this curve the points would be between R161 - points
                                        dreugCur[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        dreugCur[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        dreugCur[currentEar][2] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R630] * 0.270157836661812 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R800] * 0.729842163338188);
                                        dreugCur[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        dreugCur[currentEar][4] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250] * 0.261437660063739 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600] * 0.738562339936261);
                                        dreugCur[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        dreugCur[currentEar][6] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500] * 0.211110730195986 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150] * 0.788889269804014);
                                        dreugCur[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        dreugCur[currentEar][8] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000] * 0.21111073019599 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300] * 0.78888926980401);

                                        // Copies the 21-point RECD table.
                                        recdTableSaved[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R100];
                                        recdTableSaved[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R125];
                                        recdTableSaved[currentEar][2] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R160];
                                        recdTableSaved[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R200];
                                        recdTableSaved[currentEar][4] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        recdTableSaved[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R315];
                                        recdTableSaved[currentEar][6] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R400];
                                        recdTableSaved[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        recdTableSaved[currentEar][8] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R630];
                                        recdTableSaved[currentEar][9] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R800];
                                        recdTableSaved[currentEar][10] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        recdTableSaved[currentEar][11] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250];
                                        recdTableSaved[currentEar][12] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600];
                                        recdTableSaved[currentEar][13] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        recdTableSaved[currentEar][14] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500];
                                        recdTableSaved[currentEar][15] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150];
                                        recdTableSaved[currentEar][16] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        recdTableSaved[currentEar][17] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000];
                                        recdTableSaved[currentEar][18] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300];
                                        recdTableSaved[currentEar][19] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R8000];
                                        recdTableSaved[currentEar][20] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R10000];
                                    }
                                    else
                                    {
                                        // we make a standard 9 RE to 2cc filtering here
                                        dreugCur[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                        dreugCur[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                        dreugCur[currentEar][2] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R750];
                                        dreugCur[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                        dreugCur[currentEar][4] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1500];
                                        dreugCur[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                        dreugCur[currentEar][6] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R3000];
                                        dreugCur[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                        dreugCur[currentEar][8] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R6000];
                                        recdFittingSpecialMode[currentEar] = true;
                                        // The 21-point RECD table is taken only when the curve is
                                        // not in the 11-point layout.
                                        if (!CurveHelpers.CurveIs11PointIn161PointCurve(appliedRecdCurves[currentEar]))
                                        {
                                            // only lower resolution "ordinary" curves get passed 161 to 11 point method !
                                            recdTableSaved[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R100];
                                            recdTableSaved[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R125];
                                            recdTableSaved[currentEar][2] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R160];
                                            recdTableSaved[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R200];
                                            recdTableSaved[currentEar][4] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R250];
                                            recdTableSaved[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R315];
                                            recdTableSaved[currentEar][6] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R400];
                                            recdTableSaved[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R500];
                                            recdTableSaved[currentEar][8] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R630];
                                            recdTableSaved[currentEar][9] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R800];
                                            recdTableSaved[currentEar][10] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1000];
                                            recdTableSaved[currentEar][11] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1250];
                                            recdTableSaved[currentEar][12] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R1600];
                                            recdTableSaved[currentEar][13] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2000];
                                            recdTableSaved[currentEar][14] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R2500];
                                            recdTableSaved[currentEar][15] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R3150];
                                            recdTableSaved[currentEar][16] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R4000];
                                            recdTableSaved[currentEar][17] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R5000];
                                            recdTableSaved[currentEar][18] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R6300];
                                            recdTableSaved[currentEar][19] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R8000];
                                            recdTableSaved[currentEar][20] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R161.R10000];
                                            recdFittingSpecialMode[currentEar] = false;
                                        }
                                    }
                                }

                                else if (appliedRecdCurves[currentEar].Resolution == CurveType.CurveTypes.Resolution.R9)
                                {
                                    // A 9-point curve, such as the one from GetPredictedRecd, is
                                    // copied point for point into the nine bands. The 21-point
                                    // table stays undefined.
                                    for (int i = 0; i < 9; i++)
                                        dreugCur[currentEar][i] = appliedRecdCurves[currentEar].cB.FftPoints[i];
                                }
                                else
                                {
                                    // Every other RECD resolution is read with 21-point indices
                                    // and the same interpolation weights.
                                    dreugCur[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R250];
                                    dreugCur[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R500];
                                    dreugCur[currentEar][2] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R630] * 0.270157836661812 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R800] * 0.729842163338188);
                                    dreugCur[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1000];
                                    dreugCur[currentEar][4] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1250] * 0.261437660063739 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1600] * 0.738562339936261);
                                    dreugCur[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R2000];
                                    dreugCur[currentEar][6] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R2500] * 0.211110730195986 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R3150] * 0.788889269804014);
                                    dreugCur[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R4000];
                                    dreugCur[currentEar][8] = (int)(appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R5000] * 0.21111073019599 +
                                                        appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R6300] * 0.78888926980401);

                                    // Copies the 21-point RECD table.
                                    recdTableSaved[currentEar][0] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R100];
                                    recdTableSaved[currentEar][1] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R125];
                                    recdTableSaved[currentEar][2] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R160];
                                    recdTableSaved[currentEar][3] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R200];
                                    recdTableSaved[currentEar][4] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R250];
                                    recdTableSaved[currentEar][5] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R315];
                                    recdTableSaved[currentEar][6] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R400];
                                    recdTableSaved[currentEar][7] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R500];
                                    recdTableSaved[currentEar][8] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R630];
                                    recdTableSaved[currentEar][9] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R800];
                                    recdTableSaved[currentEar][10] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1000];
                                    recdTableSaved[currentEar][11] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1250];
                                    recdTableSaved[currentEar][12] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R1600];
                                    recdTableSaved[currentEar][13] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R2000];
                                    recdTableSaved[currentEar][14] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R2500];
                                    recdTableSaved[currentEar][15] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R3150];
                                    recdTableSaved[currentEar][16] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R4000];
                                    recdTableSaved[currentEar][17] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R5000];
                                    recdTableSaved[currentEar][18] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R6300];
                                    recdTableSaved[currentEar][19] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R8000];
                                    recdTableSaved[currentEar][20] = appliedRecdCurves[currentEar].cB[CurveType.CurveTypes.R21.R10000];

                                }
                                // The nine RECD band values become the uncorrected RE-to-2cc
                                // record passed to every native call that follows. Values are
                                // truncated to short.
                                for (int i = 0; i < 9; i++)
                                    reTo2ccUnCorr[currentEar].Values[i] = (short)dreugCur[currentEar][i];
                            }
                        }
                        // Conversion HL to SPL

                        if (!useAuricalHlSplConversion)
                        {
                            // Converts thresholds and UCL from HL to SPL for this ear, and loads
                            // points 1 to 9 into the DSL records. The converted UCL goes into
                            // modIn, not uclInSpl, and modIn is what CalcOutput receives when the
                            // UCL is calculated.
                            HlSplConversion.Instance.HL2SPL(thresholdHlCurve, thresholdSplCurve, currentEar);
                            HlSplConversion.Instance.HL2SPL(uclHlCurve, uclSplCurve, currentEar);

                            for (int iu = 0; iu < 9; iu++)
                            {
                                thresholdInSpl[currentEar].Values[iu] = (short)thresholdSplCurve.cB.FftPoints[iu + 1];
                                modIn[currentEar].Values[iu] = (short)uclSplCurve.cB.FftPoints[iu + 1];
                            }
                        }

                        // Fills expi with loudness exponents from the SPL thresholds. Its return
                        // code is overwritten by later calls before it is ever tested.
                        result = UpdateLoundnesExponent(fittingDetails.Dsl4PrescType, thresholdInSpl[currentEar], expi[currentEar]);

                        //Reordering the spectral components 
                        inputLevelInSplDb[currentEar] = new DSLDataRec();
                        // Builds the nine-band stimulus level from 250 Hz to 6 kHz. The index
                        // (int)frequency − 1 relies on the R11 members between R125 and R8000
                        // having the values 1 to 9.
                        int[] stimLevelDsl4 = new int[9];
                        int[] psoCurveDsl4 = new int[9];
                        foreach (CurveType.CurveTypes.R11 frequency in Enum.GetValues(typeof(CurveType.CurveTypes.R11)))
                        {
                            switch (frequency)
                            {
                                case CurveType.CurveTypes.R11.R125:
                                    break;
                                case CurveType.CurveTypes.R11.R8000:
                                    break;
                                default:

                                    CurveType.CurveTypes.R161 correspondingR161 = CurveType.CurveTypes.FrequencytoR161(CurveType.CurveTypes.R11toFrequency(frequency));
                                    // The source for each band is chosen in this order: the
                                    // supplied signal spectrum; undefined for pure-tone signal
                                    // types; otherwise the record's REAR minus REAG at that
                                    // frequency, which gives the input level as output minus gain.
                                    if (signalSpectrums != null && signalSpectrums[currentEar] != null)
                                    {
                                        stimLevelDsl4[((int)frequency) - 1] = signalSpectrums[currentEar].cB[correspondingR161];
                                    }
                                    else if (isSignalTypePureTone(record.SignalType))
                                    {
                                        stimLevelDsl4[((int)frequency) - 1] = (int)UndefInt32.undefInt32;
                                    }
                                    else
                                    {
                                        stimLevelDsl4[((int)frequency) - 1] = record.Measurement[StorageCurveType.REAR].cB[correspondingR161]
                                                                            - record.Measurement[StorageCurveType.REAG].cB[correspondingR161];
                                    }
                                    break;
                            }
                        }
                        // psoCurveDsl4 now refers to the same array as stimLevelDsl4; nothing is
                        // copied.
                        psoCurveDsl4 = stimLevelDsl4;

                        // Only a supplied spectrum gets the normRECD correction, and only when the
                        // fitting mode is not QuietSearch. Levels taken from REAR minus REAG are
                        // copied unchanged.
                        if ((signalSpectrums != null) && (signalSpectrums[currentEar] != null))
                        {
                            OdsTrace.Instance.WriteVerbose(String.Format("Apply(DSL4):  SignalType={0}", signalType.ToString()));
                            CorrectStimulusLevelForDsl4(psoCurveDsl4, (fittingDetails.FittingMode == Types.FittingMode.QuietSearch), inputLevelInSplDb[currentEar]);
                        }
                        else
                        {
                            CopyToDslDataRecord(psoCurveDsl4, inputLevelInSplDb[currentEar]);
                        }

                        // Only Targets and MPO compute and store anything. For every other
                        // calculation type the ear's preparation ends here.
                        switch (calculationType)
                        {
                            case CalculationType.Targets:
                                // ensure HAType-xFormType combination
                                if (useAuricalHlSplConversion)
                                {
                                    switch (fittingDetails.Dsl4Transducer)
                                    {
                                        case Dsl4Transducer.ER3_ER2:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.ERL2Used;
                                            for (int i = 0; i < 9; i++)
                                                stimulusReTec[currentEar].Values[i] = (short)dreugCur[currentEar][i];
                                            break;
                                        case Dsl4Transducer.ER3:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.ERL2Non;
                                            break;
                                        case Dsl4Transducer.TdH39_TdH50_Telephonics:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.TDH;
                                            for (int i = 0; i < 9; i++)
                                                stimulusReTec[currentEar].Values[i] = (short)auresCur[currentEar][i];
                                            break;
                                        case Dsl4Transducer.TdH49:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.TDH;
                                            for (int i = 0; i < 9; i++)
                                                stimulusReTec[currentEar].Values[i] = (short)auresCur[currentEar][i];
                                            break;
                                        case Dsl4Transducer.CIV1:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.TDH;
                                            for (int i = 0; i < 9; i++)
                                                stimulusReTec[currentEar].Values[i] = (short)auresCur[currentEar][i];
                                            break;
                                        case Dsl4Transducer.Eir:
                                            fittingDetails.Dsl4XformType = Dsl4XformType.ERL2Used;
                                            for (int i = 0; i < 9; i++)
                                                stimulusReTec[currentEar].Values[i] = (short)dreugCur[currentEar][i];
                                            break;
                                    }


                                    // The first call corrects the thresholds using the fixed
                                    // Dsl4HAXType.DD value. The second call runs the UCL through
                                    // the same correction, using the configured HA transform type,
                                    // and writes into modIn.
                                    result = CalcThreshold(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4XformType,
                                        (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD, thresholdInSpl[currentEar], stimulusReTec[currentEar],
                                        reTo2ccUnCorr[currentEar], thresholdInSplCorrected[currentEar], lowestInputLevelInSplDbCorrected[currentEar]);

                                    // Rebinds the dictionary entry to the corrected record, so
                                    // CalcUpperLimit and CalcOutput below receive the corrected
                                    // thresholds.
                                    thresholdInSpl[currentEar] = thresholdInSplCorrected[currentEar];

                                    result = CalcThreshold(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4XformType,
                                        (int)fittingDetails.Dsl4HearingAidType, (int)fittingDetails.Dsl4HAXformType, uclInSpl[currentEar],
                                        stimulusReTec[currentEar], reTo2ccUnCorr[currentEar], modIn[currentEar], lowestInputLevelInSplDb[currentEar]);

                                }

                                // Computes the predicted upper limit from the thresholds.
                                // uclInSplCorrected receives the real-ear values that CalcOutput
                                // later uses.
                                result = CalcUpperLimit(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD,
                                                    thresholdInSpl[currentEar], reTo2ccUnCorr[currentEar], uclInSplCorrected[currentEar], uclIn2cc[currentEar]);

                                // Target output is computed and REAR stored only when the
                                // upper-limit call returned a positive value.
                                if (result > 0)
                                {
                                    // The UCL argument is modIn (the audiogram UCL) when the UCL
                                    // is calculated, and the predicted upper limit otherwise. The
                                    // predicted upper limit is always passed as the final limit as
                                    // well.
                                    result = CalcOutput(nMonthsOld, (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD, (int)fittingDetails.Dsl4PrescType,
                                                        (int)fittingDetails.Dsl4LtassType, (int)fittingDetails.Dsl4IDRType, (int)fittingDetails.Dsl4HICompressionThreshold,
                                                         inputLevelInSplDb[currentEar], expi[currentEar], reTo2ccUnCorr[currentEar], thresholdInSpl[currentEar],
                                                        ((fittingDetails.Dsl4AppliedUcl == AppliedUcl.Calculated) ? modIn[currentEar] : uclInSplCorrected[currentEar]),
                                                        uclInSplCorrected[currentEar], targetOut[currentEar], target2ccOut[currentEar]);

                                    for (int jj = 0; jj < 9; jj++)
                                    {

                                        // LcSpl fittings take the real-ear output, and every other
                                        // mode takes the coupler output. Slots 1 to 9 are filled,
                                        // matching the bands 250 Hz to 6 kHz.
                                        targets[jj + 1] = (fittingDetails.FittingMode == Types.FittingMode.LcSpl) ? (targetOut[currentEar].Values[jj]) : (target2ccOut[currentEar].Values[jj]);

                                    }
                                }

                                // cast and store output targets
                                if (result > 0)
                                    CastTargetsToStorage(currentEar, targets, StorageCurveType.REAR, fittingDetails.Dsl4HearingAidType, record, htlExist[currentEar], uclExist[currentEar], AvailableREUR[currentEar], fittingDetails);

                                // cast and store gain targets
                                for (int iCntFRow = 0; iCntFRow < 9; iCntFRow++)
                                {
                                    // Gain targets are output minus input level, using the same
                                    // LcSpl choice. For example, an output of 900 with an input of
                                    // 650 gives 250. This runs even when the upper-limit result
                                    // was not positive.
                                    targets[iCntFRow + 1] = ((fittingDetails.FittingMode == Types.FittingMode.LcSpl) ? targetOut[currentEar].Values[iCntFRow] : target2ccOut[currentEar].Values[iCntFRow]) - inputLevelInSplDb[currentEar].Values[iCntFRow];
                                }

                                // Stores the gain targets as REAG.
                                CastTargetsToStorage(currentEar, targets, StorageCurveType.REAG, fittingDetails.Dsl4HearingAidType, record, htlExist[currentEar], uclExist[currentEar], AvailableREUR[currentEar], fittingDetails);

                                for (int iCntFRow = 0; iCntFRow < 9; iCntFRow++)
                                {
                                    // Subtracting the REUG band values from REAG gives REIG. For
                                    // example, an REAG of 250 with an REUG of 120 gives 130.
                                    targets[iCntFRow + 1] = targets[iCntFRow + 1] - auresCur[currentEar][iCntFRow];
                                }

                                // Stores the result as REIG. Slots 0 and 10 are still undefined.
                                CastTargetsToStorage(currentEar, targets, StorageCurveType.REIG, fittingDetails.Dsl4HearingAidType, record, htlExist[currentEar], uclExist[currentEar], AvailableREUR[currentEar], fittingDetails);
                                break;
                            case CalculationType.MPO:
                                // Replaces the input level with the fixed MPO stimulus, 900 per
                                // band plus normRECD. In QuietSearch mode the overload writes
                                // nothing, and the levels prepared above remain.
                                CorrectStimulusLevelForDsl4(MpoStimulusLevel, (fittingDetails.FittingMode == Types.FittingMode.QuietSearch), inputLevelInSplDb[currentEar]);

                                // Ear specific
                                if (useAuricalHlSplConversion)
                                {
                                    // Same threshold correction as the Targets path, but without
                                    // the transducer mapping, so stimulusReTec stays at
                                    // DslUndefined here.
                                    result = CalcThreshold(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4XformType, (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD,
                                         thresholdInSpl[currentEar], stimulusReTec[currentEar], reTo2ccUnCorr[currentEar], thresholdInSplCorrected[currentEar], lowestInputLevelInSplDbCorrected[currentEar]);
                                    thresholdInSpl[currentEar] = thresholdInSplCorrected[currentEar];
                                    result = CalcThreshold(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4XformType, (int)fittingDetails.Dsl4HearingAidType, (int)fittingDetails.Dsl4HAXformType,
                                         uclInSpl[currentEar], stimulusReTec[currentEar], reTo2ccUnCorr[currentEar], modIn[currentEar], lowestInputLevelInSplDb[currentEar]);
                                }

                                // Unlike the Targets path, CalcOutput runs whatever CalcUpperLimit
                                // returned.
                                result = CalcUpperLimit(nMonthsOld, (int)fittingDetails.Dsl4Transducer, (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD,
                                        thresholdInSpl[currentEar], reTo2ccUnCorr[currentEar], uclInSplCorrected[currentEar], uclIn2cc[currentEar]);

                                result = CalcOutput(nMonthsOld, (int)fittingDetails.Dsl4HearingAidType, (int)Dsl4HAXType.DD, (int)fittingDetails.Dsl4PrescType, (int)fittingDetails.Dsl4LtassType,
                                                        (int)fittingDetails.Dsl4IDRType, (int)fittingDetails.Dsl4HICompressionThreshold, inputLevelInSplDb[currentEar], expi[currentEar],
                                                        reTo2ccUnCorr[currentEar], thresholdInSpl[currentEar], ((fittingDetails.Dsl4AppliedUcl == AppliedUcl.Calculated) ? modIn[currentEar] : uclInSplCorrected[currentEar]),
                                                        uclInSplCorrected[currentEar], targetOut[currentEar], target2ccOut[currentEar]);

                                // The MPO targets use the same LcSpl output choice and are stored
                                // only as REAR.
                                for (int jj = 0; jj < 9; jj++)
                                    targets[jj + 1] = ((fittingDetails.FittingMode == Types.FittingMode.LcSpl) ? targetOut[currentEar].Values[jj] : target2ccOut[currentEar].Values[jj]);

                                CastTargetsToStorage(currentEar, targets, StorageCurveType.REAR, fittingDetails.Dsl4HearingAidType, record, htlExist[currentEar], uclExist[currentEar], AvailableREUR[currentEar], fittingDetails);
                                break;
                        }
                    }
                }
            }
            // null means success. The only error string returned is NoBirthDate.
            return null;
        }
        /// <summary>
        /// isSignalTypePureTone
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private static bool isSignalTypePureTone(SignalType signalType)
        {
            // Counts as pure tone only for PsoDisabled, PureTone125Hz and PureTone250Hz. For
            // these, Apply leaves the stimulus bands undefined.
            bool isPureTone = false;
            if (signalType == SignalType.PsoDisabled || signalType == SignalType.PureTone125Hz || signalType == SignalType.PureTone250Hz)
            {
                isPureTone = true;
            }
            else
            {
                isPureTone = false;
            }

            return isPureTone;
        }
        /// <summary>
        /// UpdateLoundnesExponent
        /// </summary>
        /// <param name="prescType"></param>
        /// <param name="THSPL"></param>
        /// <param name="expo"></param>
        /// <returns></returns>
        public int UpdateLoundnesExponent([System.Runtime.InteropServices.In] Dsl4PrescType prescType, [System.Runtime.InteropServices.In] DSLDataRec THSPL, [System.Runtime.InteropServices.Out] DSLDataRec expo)
        {
            // Holds a status code despite its name. It stays 1 unless the NL2 branch replaces it
            // with the native return value.
            int nMonthsOld = 1;
            if (prescType == Dsl4PrescType.NL2)
            {
                nMonthsOld = GetLoudnessFunction(THSPL, expo);
            }
            else
            {
                // Non-NL2 prescriptions use a constant exponent of 10 in every band.
                for (int i = 0; i < 9; i++)
                    expo.Values[i] = 10;
            }
            return nMonthsOld;
        }
        /// <summary>
        /// CorrectStimulusLevelForDsl4
        /// </summary>
        /// <param name="level"></param>
        /// <param name="couplEnabled"></param>
        /// <param name="inputLevel"></param>
        public void CorrectStimulusLevelForDsl4([System.Runtime.InteropServices.In] int[] level, [System.Runtime.InteropServices.In] bool couplEnabled, [System.Runtime.InteropServices.Out] DSLDataRec inputLevel)
        {
            // Copies nine levels into the record as short. When the coupler flag is false it adds
            // a fixed per-band normRECD offset.
            OdsTrace.Instance.WriteVerbose(String.Format("CorrectStimulusLevelForDsl4() {0}", couplEnabled));
            int[] normRECD = new int[] { 12, 21, 20, 19, -12, 11, 47, -2, 68 };

            for (int i = 0; i < 9; i++)
            {
                // For example, a level of 650 in the first band becomes 650 + 12 = 662 when
                // couplEnabled is false, and stays 650 when it is true.
                inputLevel.Values[i] = (short)level[i];
                if (!couplEnabled)
                {
                    inputLevel.Values[i] += (short)normRECD[i];
                }
            }
        }
        /// <summary>
        /// overload
        /// </summary>
        /// <param name="level"></param>
        /// <param name="CouplEnabled"></param>
        /// <param name="inputLevel"></param>
        public void CorrectStimulusLevelForDsl4([System.Runtime.InteropServices.In] int level, [System.Runtime.InteropServices.In] bool CouplEnabled, [System.Runtime.InteropServices.Out] DSLDataRec inputLevel)
        {
            // Same offsets as the array overload, but the input is a single level scaled by 10.
            int[] normRECD = new int[] { 12, 21, 20, 19, -12, 11, 47, -2, 68 };
            for (int i = 0; i < 9; i++)
            {
                // When CouplEnabled is true nothing is written, so inputLevel keeps whatever it
                // held before the call.
                if (!CouplEnabled)
                {
                    // For example, level 90 becomes 900, and the first band becomes 900 + 12 =
                    // 912.
                    inputLevel.Values[i] = (short)(level * 10);
                    inputLevel.Values[i] += (short)normRECD[i];
                }
            }
        }
        /// <summary>
        /// CopyToDslDataRecord
        /// </summary>
        /// <param name="level"></param>
        /// <param name="inputLevel"></param>
        public void CopyToDslDataRecord([System.Runtime.InteropServices.In] int[] level, [System.Runtime.InteropServices.Out] DSLDataRec inputLevel)
        {
            // Copies the first nine levels without correction, truncating each to short. The level
            // array must hold at least nine entries.
            for (int i = 0; i < 9; i++)
            {
                inputLevel.Values[i] = (short)level[i];
            }
        }

        /// <summary>
        /// Indicates if target rule can predict measured real ear unaided gain.
        /// </summary>
        /// <returns></returns>
        public static bool? CanPredictReug
        {
            // All capability properties return constants, and GetCapabilities casts each nullable
            // result to bool.
            get { return true; }
        }

        /// <summary>
        /// Indicates if target rule can predict measured coupler gain.
        /// </summary>
        /// <returns></returns>
        public static bool? CanPredictMle
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if target rule can predict RECD for Assessment.
        /// </summary>
        /// <returns></returns>
        public static bool? CanPredictRecdh
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates if target rule can predict RECD for Verification.
        /// </summary>
        /// <returns></returns>
        public static bool? CanPredictRecdt
        {
            // The only capability reported as false: predicting RECD for verification.
            // GetPredictedRecd still returns a curve.
            get { return false; }
        }

        /// <summary>
        /// Indicates if target rule supports vocal effort changes.
        /// </summary>
        public static bool? SupportsVocalEffort
        {
            get { return true; }
        }

        ///<summary>
        /// Indicates if target rule is available.
        ///</summary>
        public static bool? IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns current version number in xsd.serializer.SerializableVersion format
        /// </summary>
        public static SerializableVersion GetTargetVersionNumber
        {
            // Builds the version from libraryVersion's major and minor parts, with build and
            // revision set to 0.
            get { return (SerializableVersion)new Version((int)libraryVersion.major, (int)libraryVersion.minor, 0, 0); }
        }

        /// <summary>
        /// Returns target rule name
        /// </summary>
        public override string GetName()
        {
            // Returns the Name held by the base class, which the constructor set from the first
            // base argument.
            return Name;
        }

        /// <summary>
        /// returns target rule capabilities
        /// </summary>
        /// <returns></returns>
        public override TargetRulesCapability GetCapabilities()
        {
            // Packs the static capability flags, the version and the name into one
            // TargetRulesCapability object.
            return new TargetRulesCapability()
            {
                IsAvailable = (bool)IsAvailable,
                CanPredictReug = (bool)CanPredictReug,
                CanPredictRecdh = (bool)CanPredictRecdh,
                CanPredictRecdt = (bool)CanPredictRecdt,
                CanPredictMle = (bool)CanPredictMle,
                SupportsVocalEffort = (bool)SupportsVocalEffort,
                TargetVersion = GetTargetVersionNumber,
                TargetName = GetName()
            };
        }

        #region privateDSL4

        /// <summary>
        /// FromInputLevelToAccusticInputLevel
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private Dsl4AccusticInputLevel FromInputLevelToAccusticInputLevel(string level)
        {
            // Matches the exact strings "40" to "90" in steps of 5, plus the named cases, using
            // the ordinal comparison of a string switch. Any other text, including different
            // casing, throws ArgumentException.
            switch (level)
            {
                case "40":
                    return Dsl4AccusticInputLevel.Db40;

                case "45":
                    return Dsl4AccusticInputLevel.Db45;

                case "50":
                    return Dsl4AccusticInputLevel.Db50;

                case "55":
                    return Dsl4AccusticInputLevel.Db55;

                case "60":
                    return Dsl4AccusticInputLevel.Db60;

                case "65":
                    return Dsl4AccusticInputLevel.Db65;

                case "70":
                    return Dsl4AccusticInputLevel.Db70;

                case "75":
                    return Dsl4AccusticInputLevel.Db75;

                case "80":
                    return Dsl4AccusticInputLevel.Db80;

                case "85":
                    return Dsl4AccusticInputLevel.Db85;

                case "90":
                    return Dsl4AccusticInputLevel.Db90;

                case "AvgSpeech":
                    return Dsl4AccusticInputLevel.AvgSpeech;

                case "LoudSpeech":
                    return Dsl4AccusticInputLevel.LoudSpeech;

                case "FFTStim":
                    return Dsl4AccusticInputLevel.FFTStim;

                case "NoData":
                    return Dsl4AccusticInputLevel.NoData;

                default:
                    throw new ArgumentException("AccusticInputLevel is not supported. AccusticInputLevel=" + level);
            }
        }

        /// <summary>
        /// Two input resolutions: Audiometric9Point is 0 and Thirdoctave21Point is 1.
        /// </summary>
        private enum InputResolution : uint
        {
            Audiometric9Point = 0,
            Thirdoctave21Point
        }
        /// <summary>
        /// TransferTargetsToStorage
        /// </summary>
        /// <param name="tEar"></param>
        /// <param name="target"></param>
        /// <param name="storageCurveType"></param>
        /// <param name="hearingAidType"></param>
        /// <param name="sRecord"></param>
        /// <param name="htlExist"></param>
        /// <param name="uclExist"></param>
        /// <param name="measuredReurAvailable"></param>
        /// <param name="fittingDetails"></param>
        private void CastTargetsToStorage(Ear tEar, int[] target, StorageCurveType storageCurveType, Dsl4HearingAidType hearingAidType, RecordEntry sRecord, bool htlExist, UclExistence uclExist, bool measuredReurAvailable, FittingDetailsSettings fittingDetails)
        {
            // Local alias for the record. All writes below go to sRecord's Measurement and
            // FittingDetailsPublic.
            RecordEntry TargetRule = sRecord; // for "old" tola compability
            // Resets every point of the target curve to undefined first, so failed or skipped
            // conditions leave no stale values from an earlier calculation.
            for (int i = 0; i < TargetRule.Measurement[storageCurveType].cB.Length; i++)
                TargetRule.Measurement[storageCurveType].cB.FftPoints[i] = (int)UndefInt32.undefInt32;
            // Values are written only when thresholds exist and the UCL state is UclExist or
            // NoUcl. Any other UclExistence value leaves the curve undefined.
            if (htlExist)
            {
                if (uclExist == UclExistence.UclExist || uclExist == UclExistence.NoUcl)
                {
                    // Stamps the record's public fitting details with DSL4 rule data, the coupler
                    // type and the aid type. FromDslHearingAidTypeToTHIType throws for aid types
                    // it does not map.
                    TargetRule.FittingDetailsPublic.ManufCode = TManufCode.Human;
                    TargetRule.FittingDetailsPublic.DevTypeCode = 4;
                    TargetRule.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;
                    TargetRule.FittingDetailsPublic.RuleName = EnumTypeConverter.ConvertToString(RemHit200.TFittingRule.DSL4);
                    TargetRule.FittingDetailsPublic.FittingRule = RemHit200.TFittingRule.DSL4;
                    TargetRule.FittingDetailsPublic.HIType = FromDslHearingAidTypeToTHIType(hearingAidType);
                    TargetRule.FittingDetailsPublic.VentDiam = (short)UndefInt32.undefInt32;
                    // Only 11-point target arrays are expanded into the 161-point curve. An array
                    // of any other length leaves the curve undefined after the reset above.
                    if (target.Length == 11)
                        CurveHelpers.CastR11CurveToR161(target, TargetRule.Measurement[storageCurveType].cB.FftPoints);
                    // QuietSearch converts the stored points from the Type3 coupler to the
                    // configured coupler type. The conversion result must have at least as many
                    // points as the curve.
                    if (fittingDetails.FittingMode == Types.FittingMode.QuietSearch)
                    {
                        int[] coupled = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(TargetRule.Measurement[storageCurveType].cB.FftPoints, RemHit200.TCouplerType.Type3, fittingDetails.CouplerType);
                        for (int i = 0; i < TargetRule.Measurement[storageCurveType].cB.Length; i++)
                            TargetRule.Measurement[storageCurveType].cB.FftPoints[i] = coupled[i];
                    }
                }
            }
        }
        /// <summary>
        /// Interpolates a 21-point curve to 11 points and keeps nine of them: 250, 500, 1000, 1500,
        /// 2000, 3000, 4000, 6000 and 8000 Hz. Unlike Apply's bands, this set skips 750 Hz and
        /// includes 8 kHz.
        /// </summary>
        public static void CastR21CurveTo9Curve(Curve curve21, int[] curve9)
        {
            // The curve allocated here is replaced at once by the interpolation result.
            Curve calcTarget = new Curve(CurveType.CurveTypes.Resolution.R11);
            calcTarget = CurveHelpers.InterpolateR21CurveToR11(curve21);
            curve9[0] = calcTarget.cB[CurveType.CurveTypes.R11.R250];
            curve9[1] = calcTarget.cB[CurveType.CurveTypes.R11.R500];
            curve9[2] = calcTarget.cB[CurveType.CurveTypes.R11.R1000];
            curve9[3] = calcTarget.cB[CurveType.CurveTypes.R11.R1500];
            curve9[4] = calcTarget.cB[CurveType.CurveTypes.R11.R2000];
            curve9[5] = calcTarget.cB[CurveType.CurveTypes.R11.R3000];
            curve9[6] = calcTarget.cB[CurveType.CurveTypes.R11.R4000];
            curve9[7] = calcTarget.cB[CurveType.CurveTypes.R11.R6000];
            curve9[8] = calcTarget.cB[CurveType.CurveTypes.R11.R8000];
        }

        /// <summary>
        /// linear (dB) interpolation in log frequency 
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="ear"></param>
        /// <returns></returns>
        int Interpolation(int frequency, Ear ear)
        {
            // An empty per-ear list gives undefined, and a single point gives its level at every
            // frequency.
            if (tmpTarget[ear].Count == 0)
            {
                return (int)UndefInt32.undefInt32;
            }
            if (tmpTarget[ear].Count == 1)
            {
                return tmpTarget[ear][0].Level;
            }

            // Interpolation is linear in level over log10 of frequency. Frequencies below or above
            // the stored range are extrapolated from the first two or last two points.
            double logFrequency = Math.Log10(frequency);

            // parameters for interpolation are dependent on the result of search for the frequency in the stored frequencies
            // (two for interpolation and two for extrapolation are currently available) 
            // default case
            double dbLevelVal0 = 0;
            // Stays 0 if no segment matches. That cannot happen for frequencies inside the range
            // when the points are sorted.
            double dbLevelVal1 = 0;
            double logFreqVal0 = 0;		// Closest smallest frequency to the requested one
            double logFreqVal1 = 0;       // Closest largest frequency to the requested one

            // low extrapolation condition. --> frequency is less than the smallest of the existing frequencys
            if (frequency < tmpTarget[ear][0].Frequency)
                SetInterpolationParameters(ear, 0, 1, out dbLevelVal0, out dbLevelVal1, out logFreqVal0, out logFreqVal1);
            else if (frequency > tmpTarget[ear][tmpTarget[ear].Count - 1].Frequency)
                SetInterpolationParameters(ear, tmpTarget[ear].Count - 2, tmpTarget[ear].Count - 1, out dbLevelVal0, out dbLevelVal1, out logFreqVal0, out logFreqVal1);
            else
            {
                // Finds the first segment whose bounds include the frequency. A frequency equal to
                // a stored point therefore returns that point's level.
                for (int idx = 0; idx < tmpTarget[ear].Count - 1; ++idx)
                {
                    // If frequency equals to one of the stored frequencies or inside two frequencies
                    if (frequency <= tmpTarget[ear][(idx + 1)].Frequency && frequency >= tmpTarget[ear][idx].Frequency)
                    {
                        SetInterpolationParameters(ear, idx, idx + 1, out dbLevelVal0, out dbLevelVal1, out logFreqVal0, out logFreqVal1);
                        break;
                    }
                }
            }

            // For example, 100 at 1000 Hz and 200 at 2000 Hz give 150 at 1414 Hz: (100 × (3.3010 −
            // 3.1505) + 200 × (3.1505 − 3.0)) / 0.3010 = 150. The int cast truncates toward zero.
            return ((int)(((dbLevelVal0 * (logFreqVal1 - logFrequency)) + (dbLevelVal1 * (logFrequency - logFreqVal0))) / (logFreqVal1 - logFreqVal0)));

        }

        /// <summary>
        /// Converts DSL cB values outside the valid range to undefined.
        /// </summary>
        /// <param name="cb"></param>
        /// <returns></returns>
        private int ConvertDslUndefinedCbValues(int cb)
        {
            // Values strictly beyond ±9990 become undefined, so −9990 and 9990 themselves pass
            // through. Only the high side is logged as an error; for example, 9991 is logged and
            // returned as undefined.
            if (cb < -9990 || cb > 9990)
            {
                if (cb > 9990)
                    OdsTrace.Instance.WriteError(String.Format("DSL target rule returned invalid result: {0} cB. Converts to UndefInt32", cb.ToString()));
                return (int)UndefInt32.undefInt32;
            }
            return cb;
        }

        /// <summary>
        /// SetInterpolationParameters
        /// </summary>
        /// <param name="Ear"></param>
        /// <param name="IdxLo"></param>
        /// <param name="IdxHi"></param>
        /// <param name="LevelLo"></param>
        /// <param name="LevelHi"></param>
        /// <param name="FreqLogLo"></param>
        /// <param name="FreqLogHi"></param>
        void SetInterpolationParameters(Ear Ear, int IdxLo, int IdxHi, out double LevelLo, out double LevelHi, out double FreqLogLo, out double FreqLogHi)
        {
            // Reads the two neighbouring points' levels and the log10 of their frequencies for
            // Interpolation.
            LevelLo = tmpTarget[Ear][IdxLo].Level;
            LevelHi = tmpTarget[Ear][IdxHi].Level;
            FreqLogLo = Math.Log10(tmpTarget[Ear][IdxLo].Frequency);
            FreqLogHi = Math.Log10(tmpTarget[Ear][IdxHi].Frequency);
        }

        /// <summary>
        /// FromDslHearingAidTypeToTHIType
        /// </summary>
        /// <param name="hearingAidType"></param>
        /// <returns></returns>
        public static RemHit200.THIType FromDslHearingAidTypeToTHIType(Dsl4HearingAidType hearingAidType)
        {
            // Maps the four aid styles to their THIType, and NoTransition to HIUnknown. Any other
            // value throws ArgumentException.
            switch (hearingAidType)
            {
                case Dsl4HearingAidType.CIC:
                    return RemHit200.THIType.HIHPLPCIC;
                case Dsl4HearingAidType.ITC:
                    return RemHit200.THIType.HIHPLPITC;
                case Dsl4HearingAidType.ITE:
                    return RemHit200.THIType.HIHPLPITE;
                case Dsl4HearingAidType.BTE:
                    return RemHit200.THIType.HIHPLPBTE;
                case Dsl4HearingAidType.NoTransition:
                    return RemHit200.THIType.HIUnknown;
                default:
                    throw new ArgumentException("hearingAidType not supported. hearingAidType=" + hearingAidType);
            }
        }

        /// <summary>
        /// ResponseConvert
        /// </summary>
        /// <param name="response_int"></param>
        /// <returns></returns>
        private string ResponseConvert(int response_int)
        {
            // Turns a native status code into a message name: 0 gives null, codes 1 to 6 give
            // named strings, and any other code also gives null.
            string returnString = null;

            switch (response_int)
            {
                case 0: returnString = null; break; // DSL_NO_ERROR
                case 1: returnString = "OutOfMemory"; break; //DSL_OUT_OF_MEMORY
                case 2: returnString = "DslInvalidDir"; break; // DSL_INVALID_DIR
                case 3: returnString = "DslBadDirName"; break; // DSL_BAD_DIR_NAME
                case 4: returnString = "DslAlreadyInit"; break; // DSL_ALREADY_INITIALIZED
                case 5: returnString = "DslUninitialized"; break; // DSL_UNINITIALIZED
                case 6: returnString = "DslUnexpected"; break; // DSL_UNEXPECTED_ERROR 
                default:
                    break;
            }

            return returnString;
        }

        #endregion

        #region predictTargets

        /// <summary>
        /// GetPredictedReug
        /// </summary>
        /// <param name="fittingDetails"></param>
        /// <returns></returns>
        public override Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
        {
            // Evaluates a ninth-degree polynomial in frequency (Hz) at each 21-point frequency and
            // truncates the result to int. For example, 1000 Hz gives about 26.06, which is stored
            // as 26. R21toFrequency((R21)i) relies on the enum values running from 0 to 20.
            Curve reug = new Curve(CurveType.CurveTypes.Resolution.R21);
            for (int i = 0; i < reug.cB.FftPoints.Length; i++)
            {
                int frequency = CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i);
                reug.cB.FftPoints[i] = (int)(-41.0502 + 34.4514 * Math.Pow(10, -2) * Math.Pow(frequency, 1) - 71.7689 * Math.Pow(10, -5) * Math.Pow(frequency, 2) + 70.3034 * Math.Pow(10, -8) * Math.Pow(frequency, 3) - 34.2292 * Math.Pow(10, -11) * Math.Pow(frequency, 4) + 93.1492 * Math.Pow(10, -15) * Math.Pow(frequency, 5) - 14.9408 * Math.Pow(10, -18) * Math.Pow(frequency, 6) + 14.0574 * Math.Pow(10, -22) * Math.Pow(frequency, 7) - 71.8195 * Math.Pow(10, -27) * Math.Pow(frequency, 8) + 15.3867 * Math.Pow(10, -31) * Math.Pow(frequency, 9));
            }

            return reug;
        }
        /// <summary>
        /// Always returns the verification RECD. A request for assessment is only logged, and the
        /// result does not change.
        /// </summary>
        public override Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            if (recdPurpose == RecdPurpose.Assessment)
                OdsTrace.Instance.WriteVerbose("RECD: DSL4:GetPredictedRecd() was asked for RECD for Assessment but returns RECD for Verification!");
            // The result is a 9-point curve, and Apply's 9-point RECD branch copies it point for
            // point.
            Curve recd = new Curve(CurveType.CurveTypes.Resolution.R9);

            DateTime birthDate = GetCurrentBirthdate(fittingDetails);
            DateTime nowDate = DateTime.Now;

            // Unlike the age in Apply, this subtracts a month when the day of the month has not
            // yet been reached. For example, a month difference of 3 with today's day lower than
            // the birth day gives 2.
            int nMonthsOld = ((nowDate.Year - birthDate.Year) * 12) + nowDate.Month - birthDate.Month;

            if (nowDate.Day - birthDate.Day < 0)
                nMonthsOld -= 1;

            DSLDataRec stim = new DSLDataRec();
            DSLDataRec reTo2ccUnCorr = new DSLDataRec();
            DSLDataRec reTo2cc = new DSLDataRec();

            // Each band of the stimulus record is set to 500, and both RE-to-2cc records start at
            // DslUndefined before the native call fills the corrected one.
            for (int i = 0; i < 9; i++)
            {
                stim.Values[i] = 500;
                reTo2ccUnCorr.Values[i] = reTo2cc.Values[i] = DslUndefined;
            }

            GetRETo2cc(nMonthsOld, (int)fittingDetails.Dsl4HearingAidType, (int)fittingDetails.Dsl4HAXformType, stim, reTo2ccUnCorr, reTo2cc);

            // Copies every entry of reTo2cc.Values into the curve, so the 9-point curve must have
            // at least as many points as the record holds.
            for (int i = 0; i < reTo2cc.Values.Length; i++)
            {
                recd.cB.FftPoints[i] = reTo2cc.Values[i];
            }

            return recd;
        }
        /// <summary>
        /// GetMle
        /// </summary>
        /// <param name="fittingDetails"></param>
        /// <returns></returns>
        public override Curve GetMle(FittingDetailsSettings fittingDetails)
        {
            // Fixed age of 216 months (18 years), independent of the client's birthdate.
            int nMonthsOld = 216;

            DSLDataRec stim = new DSLDataRec();
            DSLDataRec reTo2ccUnCorr = new DSLDataRec();
            DSLDataRec thcorr = new DSLDataRec();
            DSLDataRec tEREO = new DSLDataRec();

            for (int i = 0; i < 9; i++)
            {
                stim.Values[i] = 500;
                reTo2ccUnCorr.Values[i] = thcorr.Values[i] = tEREO.Values[i] = DslUndefined;
            }

            // Both native calls get the same stimulus and inputs, with a transform type of 0 in
            // both.
            GetRETo2cc(nMonthsOld, (int)fittingDetails.Dsl4HearingAidType, 0, stim, reTo2ccUnCorr, thcorr);
            GetTEREO(nMonthsOld, (int)fittingDetails.Dsl4HearingAidType, 0, stim, reTo2ccUnCorr, tEREO);

            // Starts every point at DslUndefined, so bands without a TEREO value keep DslUndefined
            // rather than UndefInt32.
            CBCurve cb = new CBCurve(Enumerable.Repeat(DslUndefined, 9).ToArray());
            Curve pred = new Curve(cb);

            for (int i = 0; i < 9; i++)
            {
                // The MLE in each band is TEREO minus the corrected RE-to-2cc value. For example,
                // 300 − 100 gives 200.
                if (tEREO.Values[i] != DslUndefined)
                    pred.cB.FftPoints[i] = tEREO.Values[i] - thcorr.Values[i];
            }
            return pred;
        }

        /// <summary>
        /// Public wrappers that pass their arguments unchanged to the private native functions and
        /// ignore the return codes, so those functions can be called from outside this class.
        /// </summary>
        public void testGetRETo2cc(int Month, int HAType, int HAXformType, DSLDataRec TH, DSLDataRec RETo2ccUnCorr, DSLDataRec ReTo2cc)
        {
            GetRETo2cc(Month, HAType, HAXformType, TH, RETo2ccUnCorr, ReTo2cc);
        }
        public void testGetTEREO(int Month, int HAType, int HAXformType, DSLDataRec TH, DSLDataRec RETo2ccUnCorr, DSLDataRec TEREO)
        {
            GetTEREO(Month, HAType, HAXformType, TH, RETo2ccUnCorr, TEREO);
        }
        /// <summary>
        /// Calls CalcThreshold with caller-supplied records. The caller must allocate the ReMap and
        /// CoupMap output records.
        /// </summary>
        public void testCalcThreshold(int Month, int Transducer, int XformType, int HAType, int HAXformType, DSLDataRec TH, DSLDataRec HLToSPLUnCorr, DSLDataRec RETo2ccUnCorr, DSLDataRec ReMap, DSLDataRec CoupMap)
        {
            CalcThreshold(Month, Transducer, XformType, HAType, HAXformType, TH, HLToSPLUnCorr, RETo2ccUnCorr, ReMap, CoupMap);
        }
        public void testGetSpeechSpectrum(int Ltass, DSLDataRec inputLevel)
        {
            GetSpeechSpectrum(Ltass, inputLevel);
        }
        /// <summary>
        /// Calls CalcUpperLimit. PredUCL and PredUCL2cc receive the real-ear and coupler upper
        /// limits.
        /// </summary>
        public void testCalcUpperLimit(int Month, int Transducer, int HAType, int HAXformType, DSLDataRec ReMap, DSLDataRec RETo2ccUnCorr, DSLDataRec PredUCL, DSLDataRec PredUCL2cc)
        {
            CalcUpperLimit(Month, Transducer, HAType, HAXformType, ReMap, RETo2ccUnCorr, PredUCL, PredUCL2cc);
        }

        /// <summary>
        /// Only route to CalcLtass in the shown code.
        /// </summary>
        public void testCalcLtass(int Month, int HAType, int HAXformType, int Ltass, DSLDataRec RETo2ccUnCorr, DSLDataRec RELtass, DSLDataRec CoupLtass)
        {
            CalcLtass(Month, HAType, HAXformType, Ltass, RETo2ccUnCorr, RELtass, CoupLtass);
        }

        /// <summary>
        /// Calls CalcOutput with every argument supplied by the caller. The argument order matches
        /// CalcOutput: input, exponents, RECD, threshold map, UCL, upper limit, then the two output
        /// records.
        /// </summary>
        public void testCalcOutput(int Month, int HAType, int HAXformType, int PrescType, int Ltass, int iDRType, int CTType, DSLDataRec inputLevel, DSLDataRec expoOut, DSLDataRec RETo2ccUnCorr,
            DSLDataRec ReMap, DSLDataRec UCLSPL, DSLDataRec PredUCL, DSLDataRec targetOut, DSLDataRec target2ccOut)
        {
            CalcOutput(Month, HAType, HAXformType, PrescType, Ltass, iDRType, CTType, inputLevel, expoOut, RETo2ccUnCorr, ReMap, UCLSPL, PredUCL, targetOut, target2ccOut);
        }
        #endregion
        #endregion
    }
}
