/*
 * Wraps a native DSL m[i/o] prescription library behind the TargetRule interface. It turns
 * audiograms, real-ear curves and signal spectra into the fixed-length arrays the library expects,
 * calls ComputeTarget, and writes the results back into storage records or returned curves. Apply
 * is the main path: first it derives a 24-point input spectrum per ear, then for each measured ear
 * it fills threshold, UCL, bone-conduction, REUG and RECD arrays and runs one, two or three
 * library calls, depending on calculation type and fitting mode. Results come back interleaved by
 * ear in caller-allocated unmanaged buffers and are copied into managed arrays.
 * CastTargetsToStorage fills the per-ear tmpTarget scratch curve, which Interpolation then reads,
 * and puts the results onto the record's curve resolution. The prediction helpers make the same
 * native call with empty audiogram inputs to get REUG, RECD or adult-equivalent levels, and a
 * separate native call gives the microphone location effect.
 */
using NorsaVel.GenericXmlSerializer;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using IxbeVel.MediaConfiguration;
using BriteMex.Data.Rem_200;
using BriteMex.Data.Common;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Rem.Data;
using NorsaVel.BinarySerializer;
using IxbeVel.MeasurementMetaData.Interface;
using RemHit = BriteMex.Data.RemHit;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// The constructor loads and initialises the native library. Every later ComputeTarget call
    /// passes the data for both ears together, and DslUndefined marks each point that has no value,
    /// both in inputs and in stored curves.
    /// </summary>
    public class DSLTargetRule : TargetRule
    {
        #region Defines
        /// <summary>
        /// Sentinel for a point with no value. It is used in every array exchanged with the native
        /// library and in the stored curves. ConvertDslUndefinedCbValues maps out-of-range results
        /// onto it, and the 24-point vectors hold it multiplied by ten.
        /// </summary>
        private const int DslUndefined = -32767;
        /// <summary>
        /// Fixed level passed as level_dB_ to ComputeTarget in the MPO calculation, in place of the
        /// caller's per-ear level.
        /// </summary>
        private const int Mpo = 90;
        /// <summary>
        /// Length of the audiometric arrays: thresholds, UCL, bone conduction, 9-point REUG/RECD,
        /// redd and nHl2eHl. Apply and GetAdultEquivalentAudiogram fill the threshold and UCL
        /// arrays from positions 1 to 9 of an 11-point audiogram array.
        /// </summary>
        private const uint DslCurveLength = 9;
        /// <summary>
        /// Length of the 11-point audiogram buffer filled by the TargetRule helpers. Its first and
        /// last positions are never passed to the library.
        /// </summary>
        private const uint DslCurveLength11 = 11;
        /// <summary>
        /// Number of third-octave points per ear. Each native output buffer holds this many values
        /// for each ear, interleaved, so its length is DslCurveLength21 * earCount.
        /// </summary>
        private const uint DslCurveLength21 = 21;
        private const uint DslCurveLength161 = 161;
        private const uint Adults_mo = 216;
        #endregion Defines

        /// <summary>
        /// Used as the stride when reading interleaved results. The value for ear e at Dsl21 index
        /// i sits at e + i * earCount; with two ears, index 3 of the second ear is at 1 + 3 * 2 =
        /// 7.
        /// </summary>
        private int earCount = Types.EarValues.Count;
        /// <summary> temporary target storage</summary>
        internal int[] tmpTarget21_dB = new int[DSLTargetRule.DslCurveLength21];

        /// <summary>
        /// Frequencies are here in Dsl list. The list has no 10000 Hz frequency!
        /// </summary>
        private int[] Dsl21 = new int[]{ 200,  250,  315,  400,  500,  630,  750,  800, 1000,
                                        1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000,
                                        6000, 6300, 8000};
        /// <summary>
        /// 24-point grid matching the positions of an IntVector24. It adds 125, 160 and 10000 Hz to
        /// the Dsl21 frequencies, so every Dsl21 frequency occurs here, which lets
        /// TransformR21ToDsl21 fill all 21 slots.
        /// </summary>
        private readonly int[] ansiFrequencies = new int[]{ 125, 160, 200, 250, 315, 400, 500,
                                                            630,  750, 800, 1000, 1250, 1500,
                                                            1600, 2000, 2500, 3000, 3150, 4000,
                                                            5000, 6000, 6300, 8000, 10000 };
        /// <summary>
        /// Per-ear scratch curve shared as instance state. CastTargetsToStorage rebuilds it from a
        /// library result and then calls Interpolation, which reads it, so for a given ear the fill
        /// must come before any interpolation.
        /// </summary>
        private Dictionary<Ear, ToneAudiogramCurve> tmpTarget = new Dictionary<Ear, ToneAudiogramCurve> { { Ear.Left, new ToneAudiogramCurve() }, { Ear.Right, new ToneAudiogramCurve() } };

        #region DLL imports
        /// <summary>
        /// Returns the packed version number that the constructor stores in libraryVersion.full.
        /// </summary>
        [DllImport("IDSLmio.dll", EntryPoint = "Version")]
        extern private static UInt32 Version();

        /// <summary>
        /// Must return zero before ComputeTarget can be relied on. It takes a directory string and
        /// an HL-to-SPL table in cB, both marshalled as shown.
        /// </summary>
        [DllImport("IDSLmio.dll", CharSet = CharSet.Ansi)]
        extern private static Int32 Init(string sDirectory, [MarshalAs(UnmanagedType.LPArray)]Int32[] hl2spl_cB_);

        [DllImport("IDSLmio.dll")]
        extern private static Int32 Exit();

        /// <summary>
        /// Core native call. Inputs for both ears go in together. The five ref IntPtr arguments are
        /// unmanaged buffers that the caller allocates with AllocCoTaskMem, seeds with
        /// Marshal.Copy, reads back after the call and frees with FreeCoTaskMem. Each output buffer
        /// holds DslCurveLength21 values per ear, interleaved. The Int32 result is a status code
        /// that ResponseConvert turns into null on success or an error name.
        /// </summary>
        [DllImport("IDSLmio.dll")]
        extern private static Int32 ComputeTarget(
            Int32 level_dB_,
            DSLElement[] levelLeft,
            DSLElement[] levelRight,
            bool AnyInputLevel,
            InputParams inputParams,
            Int32[] htlLeft, Int32[] htlRight,
            Int32[] uclLeft, Int32[] uclRight,
            Int32[] bctLeft, Int32[] bctRight,
            Int32[] reugLeft, Int32[] reugRight,
            InputResolution inputResolutionReugLeft, InputResolution inputResolutionReugRight,
            Int32[] recdLeft, Int32[] recdRight,
            InputResolution inputResolutionRecdLeft, InputResolution inputResolutionRecdRight,
            Int32[] redd, Int32[] nHl2eHl, ref IntPtr targetGains_cB_, ref IntPtr uclBuffer_cB_, ref IntPtr recdBuffer_cB_, ref IntPtr reugBuffer_cB_, ref IntPtr adultEquivalentHlBuffer_cB_);

        /// <summary>
        /// Fills a caller-provided DSLElement array with the microphone location effect for the
        /// given mold code. GetMle passes 21 elements and casts DslHearingAidType to int for the
        /// mold.
        /// </summary>
        [DllImport("IDSLmio.dll", CharSet = CharSet.Ansi)]
        private static extern int report_mic_location_effect([Out, MarshalAs(UnmanagedType.LPArray)] DSLElement[] mle, int mold);
        
        #endregion DLL imports

        /// <summary>
        /// These values reach the native library as integers, so the explicit numbers must stay.
        /// SetupInputParamsDsl and GetPredictedRecd reach Ha1Tip to Ha2Mold by adding 1 to
        /// DslRecdType, and Sf0 to Sf90 by adding 5 to DslReugOrientation.
        /// </summary>
        private enum AcousticTransformProcedure
        {
            /// <summary>
            /// Zero, so a freshly created InputParams carries this procedure until one is set.
            /// </summary>
            Default = 0,
            Ha1Tip = 1,
            Ha2Tip = 2,
            Ha1Mold = 3,
            Ha2Mold = 4,
            Sf0 = 5,
            Sf45 = 6,
            Sf90 = 7
        }

        /// <summary>
        /// Speech is zero. An InputParams that is never given a signal, as when SetupInputParamsDsl
        /// sees a non-Targets calculation or an unlisted signal type, therefore sends Speech.
        /// </summary>
        private enum VerificationSignal : uint
        {
            Speech = 0,
            PureTone = 1,
            SpeechNoise = 2
        }

        /// <summary>
        /// Selects the transform the library applies. SetupInputParamsDsl uses Recd for InSight
        /// fittings and Reug otherwise, and GetPredictedRecd always uses Recd.
        /// </summary>
        private enum AcousticTransform
        {
            Recd = 0,
            Redd = 1,
            Reug = 2,
            DirectRecd = 3,
        }

        /// <summary>
        /// Tells the library how many points a REUG or RECD input array carries. Audiometric9Point
        /// goes with the 9-point arrays that MapCurve fills, Thirdoctave21Point with 21-point
        /// arrays.
        /// </summary>
        private enum InputResolution : uint
        {
            Audiometric9Point = 0,
            Thirdoctave21Point = 1
        }

        /// <summary>
        /// Passed by value to ComputeTarget with sequential layout. The field order and types
        /// define the native struct, so fields must not be reordered, added or retyped unless the
        /// library agrees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct InputParams
        {
            /// <summary>
            /// Whole months between birthdate and now. A negative value, such as from a birthdate
            /// later than today, makes Apply return NoBirthDate before any native call.
            /// </summary>
            public int age_mo;

            public ClientType client;

            public DslTransducer transducer;

            public AcousticTransform acousticTransform;

            public AcousticTransformProcedure recdAcousticTransformProcedure;

            public AcousticTransformProcedure reugAcousticTransformProcedure;

            public DslHearingAidType mold;

            public CompressionType circuit;

            public DslProgramType environment;

            public Aurality aurality;

            public DslVerificationFormat verificationFormat;

            public VerificationSignal verificationSignal;

            public DslVentingType venting;

            /// <summary>
            /// Number of compression channels, taken from the fitting details, except in
            /// GetPredictedRecd, which sends 1.
            /// </summary>
            public uint compressionChannels;

            /// <summary>
            /// Set true only by GetPredictedRecd, when the RECD is requested for verification.
            /// </summary>
            public bool reportRecdForAssessment;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="storage">Storage</param>
        public DSLTargetRule(Data.Storage storage)
            : base("DSL m[i/o] v5", new string[] { "Dsl\\DSLmio.dll", "Dsl\\IDSLmio.dll" }, storage)
        {
            // Any exception during loading, such as a missing DLL or entry point, is caught and
            // logged, so construction still completes and the object exists without an initialised
            // library.
            try // to load the plugin
            {
                // Version is read before Init. The base class exposes its major and minor parts,
                // which feed the log line and GetTargetVersionNumber.
                libraryVersion.full = Version();

                // No directory is given; the ISO 389-7 FFT points supply the HL-to-SPL table in
                // cB. Only a zero reply is logged; a non-zero reply is not reported.
                if (Init(null, Iso_389_7.cB.FftPoints) == 0)
                {
                    OdsTrace.Instance.WriteInfo(string.Format("DSL m[i/o] v{0:d}.{1:d} loaded", libraryVersion.major, libraryVersion.minor));
                }
            }
            catch (Exception e)
            {
                // The logged error joins the localised no-DLL message with the full exception
                // text, stack trace included.
                string message = StringResource.ErrNoDll;
                OdsTrace.Instance.WriteError(message + ":\n" + e.ToString());
            }
        }

        private void CopyArray(int[] dst_cB_, int[] src_cB_)
        {
            if (0 != src_cB_.Length)
            {
                for (int i = 0; i < src_cB_.Length; ++i)
                {
                    dst_cB_[i] = src_cB_[i];
                }
            }
        }

        /// <summary>
        /// Places computed targets into the internal data structure.
        /// </summary>
        /// <param name="target">targets</param>
        /// <param name="storageCurveType">Target ID</param>
        /// <param name="hearingAidType">Hearing aid style</param>
        /// <param name="ventingType">Venting type</param>
        /// <param name="ear">Ear</param>
        /// <param name="record">Record to work on</param>
        /// <param name="htlExist">Hearing threshold levels exist</param>
        /// <param name="uclExist">Uncomfortable loudness levels exist</param>
        /// <param name="measuredReurAvailable">Measured REUR</param>
        private void CastTargetsToStorage(int[] target, StorageCurveType storageCurveType, DslHearingAidType hearingAidType, DslVentingType ventingType, Ear ear, Storage.RecordEntry record, Dictionary<Ear, bool> htlExist, Dictionary<Ear, UclExistence> uclExist, Dictionary<Ear, bool> measuredReurAvailable, FittingDetailsSettings fittingDetails, SignalType signalType)
        {
            // All three guards return before anything is written, so a null record, a negative
            // record ID or an ear without measured REUR leaves both the scratch curve and the
            // stored curve as they were.
            if (null == record)
            {
                return;
            }
            if (record.ID < 0)
            {
                return;
            }
            if (!measuredReurAvailable[ear])
            {
                return;
            }

            // Rebuilds the scratch curve from the interleaved result at the Dsl21 frequency of
            // each index. Only entries not equal to DslUndefined are added, each passed through
            // ConvertDslUndefinedCbValues, so a result such as 12000 still becomes a point but
            // with level DslUndefined.
            tmpTarget[ear].ClearCurve();
            for (int i = 0; i < Dsl21.Length; i++)
            {
                if (target[(uint)ear + i * earCount] != DslUndefined)
                {
                    tmpTarget[ear].SetPoint(Dsl21[i], ConvertDslUndefinedCbValues(target[(uint)ear + i * earCount]));
                }
            }

            // The whole stored curve is reset to DslUndefined first. If the threshold or UCL
            // conditions below fail, the record ends up with a fully undefined curve rather than
            // the previous result.
            for (int i = 0; i < record.Measurement[storageCurveType].cB.Length; ++i)
            { 
                record.Measurement[storageCurveType].cB.FftPoints[i] = DslUndefined;
            }
            // tmpTarget21_dB is an instance field reused on every call, so it is reset each time
            // before the matching slots are filled.
            for (int i = 0; i < DslCurveLength21; ++i)
            {
                tmpTarget21_dB[i] = DSLTargetRule.DslUndefined;
            }
            // Targets are written only when the ear has thresholds and its UCL state is UclExist
            // or NoUcl. Any other UclExistence value leaves the cleared curve in the record.
            if (htlExist[ear])
            {
                if ((UclExistence.UclExist == uclExist[ear]) || (UclExistence.NoUcl == uclExist[ear]))
                {
                    // The record's public fitting details get fixed manufacturer, device-type and
                    // fitting-rule codes, plus this fitting's coupler, hearing aid style, vent
                    // size and signal type.
                    record.FittingDetailsPublic.ManufCode = (TManufCode)0x60;
                    record.FittingDetailsPublic.DevTypeCode = 4;
                    record.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;
                    record.FittingDetailsPublic.RuleName = EnumTypeConverter.ConvertToString((RemHit.RemHit200.TFittingRule)101);
                    record.FittingDetailsPublic.FittingRule = (RemHit.RemHit200.TFittingRule)101;
                    // Both mapping helpers throw ArgumentException for a style or vent they do not
                    // list. Nothing here catches it, so it propagates out of Apply.
                    record.FittingDetailsPublic.HIType = FromDslHearingAidTypeToTHIType(hearingAidType);
                    record.FittingDetailsPublic.VentDiam = FromDslVentingTypeToVentDiam(ventingType);
                    record.SignalType = signalType;
                    // For each Dsl21 frequency from index 1 on, this finds the R21 slot with the
                    // same frequency and fills it by interpolating on the scratch curve. Index 0
                    // (200 Hz) is skipped, and R21 slots with no matching frequency stay
                    // DslUndefined. A frequency that is already a scratch point returns that
                    // point's level exactly, so only frequencies whose result was undefined get
                    // new values from their neighbours.
                    for (int i = 1; i < DslCurveLength21; ++i)
                    {
                        for (int j = 0; j < DslCurveLength21; ++j)
                        {
                            if (Dsl21[i] == CurveTypes.R21toFrequency((CurveTypes.R21)j))
                            {
                                tmpTarget21_dB[j] = Interpolation(CurveTypes.R21toFrequency((CurveTypes.R21)j), ear);
                            }
                        }
                    }
                    // Expands the 21-point result into the record's 161-point storage curve.
                    CurveHelpers.CastR21CurveToR161Curve(tmpTarget21_dB, record.Measurement[storageCurveType].cB.FftPoints);
                    // In InSight mode the stored curve is converted from the HL2 coupler to the
                    // fitting's coupler. Only indices from 3 upward take the converted values;
                    // indices 0 to 2 keep the unconverted ones.
                    if (fittingDetails.FittingMode == Types.FittingMode.InSight)
                    {
                        var temp = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(record.Measurement[storageCurveType].cB.FftPoints, RemHit.RemHit200.TCouplerType.HL2, fittingDetails.CouplerType);
                        for (int i = 3; i < record.Measurement[storageCurveType].cB.Length; i++)
                        {
                            record.Measurement[storageCurveType].cB.FftPoints[i] = temp[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates Interpolation in cB
        /// </summary>
        /// <param name="frequency">The desired frequency in Hz. Must be in the range f_min in HTL &lt;= frequency &lt;= f_max in HTL</param>
        /// <param name="ear">target to use ear</param>
        /// <returns>Interpolation</returns>
        private int Interpolation(int frequency, Ear ear)
        {
            //Exceptional cases:
            if (tmpTarget[ear].Count == 0)
            {
                // With no scratch points there is nothing to interpolate, so DslUndefined is
                // returned and the R21 slot stays undefined.
                return DslUndefined;
            }
            if (tmpTarget[ear].Count == 1)
            {
                // A single point acts as a flat level at every frequency.
                return tmpTarget[ear][0].Level;
            }

            //Prepare interpolation:
            double FreqLog = Math.Log10(frequency);
            // Interpolation is linear in level against log10 of frequency. The four values are set
            // from one pair of adjacent scratch points by SetInterpolationParameters.
            double LevelLo = 0.0, LevelHi = 0.0, FreqLogLo = 0.0, FreqLogHi = 0.0;

            //Special cases: The desired frequency is smaller than the lowest frequency in the tone audiogram
            if (frequency < tmpTarget[ear][0].Frequency)
            {
                // Below the first point, the line through the first two points is extended
                // downward. This extrapolates rather than clamping to the first level.
                SetInterpolationParameters(ear, 0, 1, out LevelLo, out LevelHi, out FreqLogLo, out FreqLogHi);
            }

            //Special case: The desired frequency is larger than the highest frequency in the tone audiogram
            else if (frequency > tmpTarget[ear][tmpTarget[ear].Count - 1].Frequency)
            {
                // Above the last point, the line through the last two points is extended upward,
                // again without clamping.
                SetInterpolationParameters(ear, tmpTarget[ear].Count - 2, tmpTarget[ear].Count - 1, out LevelLo, out LevelHi, out FreqLogLo, out FreqLogHi);
            }

            //General case: The desired frequency is in the tone audiogram
            else
            {
                // Finds the first segment whose two ends bracket the frequency, both inclusive. A
                // frequency equal to a point's frequency matches the segment ending at that point
                // and returns that point's level.
                for (int i = 0; i < tmpTarget[ear].Count - 1; i++)
                {

                    if ((frequency <= tmpTarget[ear][i + 1].Frequency) && (frequency >= tmpTarget[ear][i].Frequency))
                    {
                        SetInterpolationParameters(ear, i, i + 1, out LevelLo, out LevelHi, out FreqLogLo, out FreqLogHi);
                        break;
                    }
                }
            }

            // Example: between points at 1000 Hz level 200 and 2000 Hz level 300, at 1500 Hz the
            // log position is (3.1761 - 3) / 0.30103 = 0.585, giving 200 + 0.585 * 100 = 258.5.
            // The cast to int truncates toward zero, so the result is 258.
            return (int)(((LevelLo * (FreqLogHi - FreqLog)) + (LevelHi * (FreqLog - FreqLogLo))) / (FreqLogHi - FreqLogLo));
        }

        /// <summary>
        /// Helper method to retrieve the parameters that are needed for the interpoplation
        /// </summary>
        /// <param name="Ear">Ear</param>
        /// <param name="IdxLo">index level to interpolate with</param>
        /// <param name="IdxHi">Index to high level</param>
        /// <param name="LevelLo">Low level</param>
        /// <param name="LevelHi">High level</param>
        /// <param name="FreqLogLo">Low frequenct in logarithm units</param>
        /// <param name="FreqLogHi">High frequenct in logarithm units</param>
        private void SetInterpolationParameters(Ear Ear, int IdxLo, int IdxHi, out double LevelLo, out double LevelHi, out double FreqLogLo, out double FreqLogHi)
        {
            // Reads two points by index from the ear's scratch curve. Interpolation only calls
            // this with at least two points and valid adjacent indices.
            LevelLo = tmpTarget[Ear][IdxLo].Level;
            LevelHi = tmpTarget[Ear][IdxHi].Level;
            FreqLogLo = Math.Log10(tmpTarget[Ear][IdxLo].Frequency);
            FreqLogHi = Math.Log10(tmpTarget[Ear][IdxHi].Frequency);
        }

        /// <summary>
        /// Maps DslVentingType to ventDiam
        /// </summary>
        /// <param name="ventingType">venting type</param>
        /// <returns>vent type</returns>
        /// <exception cref="ArgumentException"> venting type not supported </exception>
        private short FromDslVentingTypeToVentDiam(DslVentingType ventingType)
        {
            // Each supported vent type maps to a fixed short that goes into the record's VentDiam.
            // Any other value throws ArgumentException, which CastTargetsToStorage does not catch.
            switch (ventingType)
            {
                case DslVentingType.Small:
                {
                    return 10;
                }
                case DslVentingType.Medium:
                {
                    return 20;
                }
                case DslVentingType.Large:
                {
                    return 35;
                }
                case DslVentingType.Closed:
                {
                    return 0;
                }
                case DslVentingType.Power:
                {
                    return 70;
                }
                default:
                {
                    throw new ArgumentException("DslVentingType is not supported. ventingType=" + ventingType);
                }
            }
        }

        /// <summary>
        /// Maps DSL hearing aid type to record format hearing aid type
        /// </summary>
        /// <param name="hearingAidType">Hearing aid style</param>
        /// <returns>Record hearing aid type</returns>
        /// <exception cref="ArgumentException"> Hearing aid type not supported </exception>
        public static RemHit.RemHit200.THIType FromDslHearingAidTypeToTHIType(DslHearingAidType hearingAidType)
        {
            // Several DSL styles share one record type: Itm and Ite both give ITE, and Cic and Iic
            // both give CIC, so the record cannot tell them apart. Unlisted styles throw
            // ArgumentException. This method is public and static, so other classes can call it
            // without an instance.
            switch(hearingAidType)
            {
                case DslHearingAidType.Bte_ear_level:
                {
                    return RemHit.RemHit200.THIType.BTE;
                }
                case DslHearingAidType.Cic_in_ear:
                {
                    return RemHit.RemHit200.THIType.CIC;
                }
                case DslHearingAidType.Itm_in_canal:
                {
                    return RemHit.RemHit200.THIType.ITE;
                }
                case DslHearingAidType.Ite_in_ear:
                {
                    return RemHit.RemHit200.THIType.ITE;
                }
                case DslHearingAidType.Itc_in_canal:
                {
                    return RemHit.RemHit200.THIType.ITC;
                }
                case DslHearingAidType.Hc_hearing_aid_coupled_to_HC:
                {
                    return RemHit.RemHit200.THIType.HC;
                }
                case DslHearingAidType.Iic_invisible_in_canal:
                {
                    return RemHit.RemHit200.THIType.CIC;
                }
                default:
                {
                    throw new ArgumentException("hearingAidType not supported. hearingAidType=" + hearingAidType);
                }
            }
        }

        /// <summary>
        /// Converts a DSL response integer type to the corresponding string.
        /// </summary>
        /// <param name="response_int">Response</param>
        /// <returns>Text describing the response from the DSL prediction</returns>
        private string ResponseConvert(int response_int)
        {
            // Null means the library call succeeded. Every caller in this class tests the result
            // for null to decide whether to go on.
            string response = null;
            // Codes 1 to 6 become fixed names that Apply returns to its caller. A code outside 0
            // to 6 falls through the switch and also returns null, so callers treat it like
            // success.
            switch (response_int)
            {
                case 0:
                {
                    response = null;
                    break;
                }
                case 1:
                {
                    response = "OutOfMemory";
                    break;
                }
                case 2:
                {
                    response = "DslInvalidDir";
                    break;
                }
                case 3:
                {
                    response = "DslBadDirName";
                    break;
                }
                case 4:
                {
                    response = "DslAlreadyInit";
                    break;
                }
                case 5:
                {
                    response = "DslUninitialized";
                    break;
                }
                case 6:
                {
                    response = "DslUnexpected";
                    break;
                }
            }
            return response;
        }

        /// <summary>
        /// Calculate an HL audiogram from an SPL audiogram.
        /// </summary>
        /// <param name="audiogram">Audiogram</param>
        /// <param name="hl2spl">hl2spl</param>
        /// <returns>Returns the HL audiogram if successful. If the conversion could not be made, null is returned.</returns>
        private ToneAudiogramCurve AudiogramConversion(ToneAudiogramCurve audiogram, IntVector21 hl2spl)
        {
            if (null == audiogram)
            {
                return null;
            }
            if (null == hl2spl)
            {
                return null;
            }

            if (audiogram.Count > 0)
            {
                if (audiogram[0].Frequency != 125)
                {
                    audiogram.SetPoint(125, audiogram[0].Level);
                }
                if (audiogram[audiogram.Count - 1].Frequency != 10000)
                {
                    audiogram.SetPoint(10000, audiogram[audiogram.Count - 1].Level);
                }
            }
            
            ToneAudiogramCurve level = new ToneAudiogramCurve();
            for (int x = 0; x < audiogram.Count; x++)
            {
                for (int y = 0; y < DslCurveLength21; y++)
                {
                    if (audiogram[x].Frequency == CurveTypes.R21toFrequency((CurveTypes.R21)y))
                    {
                        level.SetPoint(audiogram[x].Frequency, audiogram[x].Level - hl2spl[y]);
                    }
                    if (y != (DslCurveLength21 - 1) && audiogram[x].Frequency > CurveTypes.R21toFrequency((CurveTypes.R21)y) && audiogram[x].Frequency < CurveTypes.R21toFrequency((CurveTypes.R21)(y + 1)))
                    {
                        double interpolation = ((hl2spl[y] * (Math.Log10(CurveTypes.R21toFrequency((CurveTypes.R21)(y + 1))) - Math.Log10(audiogram[x].Frequency)) + (hl2spl[y + 1] * (Math.Log10(audiogram[x].Frequency) - Math.Log10(CurveTypes.R21toFrequency((CurveTypes.R21)y))))));
                        interpolation = interpolation / (Math.Log10(CurveTypes.R21toFrequency((CurveTypes.R21)(y + 1))) - Math.Log10(CurveTypes.R21toFrequency((CurveTypes.R21)y)));
                        interpolation = audiogram[x].Level - interpolation;
                        level.SetPoint(audiogram[x].Frequency, (int)interpolation);
                    }
                }
            }
            return level;
        }

        /// <summary>
        /// Fills the signal levels (target SPL minus target gain) from the record curves.
        /// </summary>
        /// <param name="targetSplFromRecord">Needs to be set with a curve from a record</param>
        /// <param name="targetGainFromRecord">Needs to be set with a curve from a record</param>
        /// <param name="signalLevels">needs to be memory allocated outside this class, with the resolution of targetSplFromRecord</param>
        /// <exception cref="NotSupportedException">This exception is thrown when the Curves resolution is not R21 or R161</exception>
        private static void FillSignalLevelFromRecord(Curve targetSplFromRecord, Curve targetGainFromRecord, [Out] Curve signalLevels)
        {
            // Each signal level is stored target SPL minus stored target gain, for example 650 -
            // 200 = 450 cB. A point undefined in either input gives DslUndefined. signalLevels
            // must already have the same resolution and enough points, since it is written by
            // index.
            if (CurveTypes.Resolution.R21 == targetSplFromRecord.Resolution)
            {
                foreach (CurveTypes.R21 freq in Enum.GetValues(typeof(CurveTypes.R21)))
                {
                    // set N/A level DSL undefined for the Signal = target storage - gain storage 
                    signalLevels.cB.FftPoints[(int)freq] = ((targetSplFromRecord.cB[(int)freq] != DslUndefined) && (targetGainFromRecord.cB[(int)freq] != DslUndefined))
                               ? targetSplFromRecord.cB[(int)freq] - targetGainFromRecord.cB[(int)freq] : DslUndefined;
                }
            }
            else if (CurveTypes.Resolution.R161 == targetSplFromRecord.Resolution)
            {
                // The R161 branch walks every point by index, whereas the R21 branch walks the R21
                // enumeration values.
                for (int pointCount = 0; pointCount < CurveTypes.R2Length(CurveTypes.Resolution.R161); ++pointCount)
                {
                    signalLevels.cB.FftPoints[pointCount] = ((targetSplFromRecord.cB[pointCount] != DslUndefined) && (targetGainFromRecord.cB[pointCount] != DslUndefined))
                               ? targetSplFromRecord.cB[pointCount] - targetGainFromRecord.cB[pointCount] : DslUndefined;
                }
            }
            else
            {
                // Any resolution other than R21 or R161 throws. Apply only calls this after
                // checking for those two resolutions.
                throw new NotSupportedException("DSL - FillSignalLevelFromRecord - Unsupported Resolution  ");
            }
        }

        /// <summary>
        /// Converts a R161 or R21 curve to a R24 curve. First intitializes the points that are not set.
        /// </summary>
        /// <param name="signalLevels">Needs to be set with a curve from a record</param>
        /// <returns>A R24 curve of type IntVector24, contains functions to work with the curve</returns>
        /// <exception cref="NotSupportedException">This exception is thrown when the Curves resolution is not R21 or R161</exception>
        private static IntVector24 FillInputLevel24(Curve signalLevels)
        {
            // The vector starts fully undefined, so if the conversion below is skipped the caller
            // still gets a valid vector where every point reads as missing.
            IntVector24 InputLevel24 = new IntVector24();
            InitializeVector24(InputLevel24);
            if (CurveTypes.Resolution.R21 == signalLevels.Resolution)
            {
                // Conversion runs only when neither the largest nor the smallest point is
                // DslUndefined. Otherwise the vector stays all undefined, and Apply then marks the
                // signal as unavailable.
                if ((signalLevels.cB.Max != DslUndefined) && (signalLevels.cB.Min != DslUndefined))
                {
                    CurveHelpers.ConvertR21ToR24(signalLevels, InputLevel24);
                }
            }
            else if (CurveTypes.Resolution.R161 == signalLevels.Resolution)
            {
                if ((signalLevels.cB.Max != DslUndefined) && (signalLevels.cB.Min != DslUndefined))
                {
                    CurveHelpers.ConvertR161ToR24(signalLevels, InputLevel24);
                }
            }
            else
            {
                // Only R21 and R161 curves are accepted, matching FillSignalLevelFromRecord.
                throw new NotSupportedException("DSL - FillInputLevel24 - Unsupported Resolution  ");
            }
            return InputLevel24;
        }

        /// <summary>
        /// Intializes the vector. Here the DSL undefined value is set. 
        /// If a value is not set. And the vector is used. In other functions. Then the DSL undefined value is used.
        /// </summary>
        /// <param name="InputLevel24">Needs to be set with a curve from a record</param>
        private static void InitializeVector24([Out] IntVector24 InputLevel24)
        {
            for (int i = 0; i < InputLevel24.Count; i++)
            {
                // Stored as DslUndefined * 10, which is -327670, because readers divide by 10:
                // Apply tests value / 10 == DslUndefined to count missing points and divides by 10
                // again for each DSLElement level.
                InputLevel24[i] = (DslUndefined * 10);
            }
        }

        /// <summary>
        /// Setup of
        /// </summary>
        /// <param name="calculationType">Filtering type</param>
        /// <param name="signalType">The Media Configuration Signal Type</param>
        /// <param name="fittingMode">Fitting mode</param>
        /// <param name="fittingDetails">Fitting details</param>
        /// <returns>Parameters for the dll</returns>
        private InputParams SetupInputParamsDsl(CalculationType calculationType,SignalType signalType, Types.FittingMode fittingMode, FittingDetailsSettings fittingDetails)
        {
            InputParams inputParamsDsl = new InputParams();
            // The age is whole calendar months, minus one when today's day of the month is before
            // the birth day. For example, five years and one month after a birth on the 20th, on
            // the 10th: 5 * 12 + 1 = 61, then 10 - 20 < 0 gives 60.
            DateTime bDay = GetCurrentBirthdate(fittingDetails);
            DateTime today = DateTime.Now;
            inputParamsDsl.age_mo = ((today.Year - bDay.Year) * 12 + today.Month - bDay.Month);
            if ((today.Day - bDay.Day) < 0)
            {
                inputParamsDsl.age_mo -= 1;
            }
            
            // The client, channels, vent, aurality, circuit, transducer and style come straight
            // from the fitting details. RECD reporting is always off here; only GetPredictedRecd
            // can turn it on.
            inputParamsDsl.client = fittingDetails.DslClientType;
            inputParamsDsl.compressionChannels = (UInt32)fittingDetails.DslNumberOfChannels;
            inputParamsDsl.venting = fittingDetails.DslVentingType;
            inputParamsDsl.aurality = fittingDetails.DslAmplification;
            inputParamsDsl.circuit = fittingDetails.DslCompressionType;
            inputParamsDsl.transducer = fittingDetails.CurrentTransducer;
            inputParamsDsl.mold = fittingDetails.DslHearingAidType;
            inputParamsDsl.reportRecdForAssessment = false;
            
            // InSight fittings use the RECD transform; every other mode uses REUG. Apply later
            // overrides verificationFormat for each call of a Targets or MPO calculation.
            if(fittingMode == Types.FittingMode.InSight)
            {
                inputParamsDsl.acousticTransform = AcousticTransform.Recd;
                inputParamsDsl.verificationFormat = DslVerificationFormat.ReagPlusIG_ReAg_HL;
            }
            else
            {
                inputParamsDsl.acousticTransform = AcousticTransform.Reug;
                inputParamsDsl.verificationFormat = DslVerificationFormat.Targets_RealEar_ReugModule;
            }
            // Only Targets calculations choose a signal. Speech-like signal types map to Speech,
            // and pink noise, white noise and calibration tones map to PureTone, the same set
            // isSignalTypePureTone accepts. Any other type, or any other calculation, leaves the
            // default Speech.
            if (CalculationType.Targets == calculationType)
            {
                switch (signalType)
                {
                    case SignalType.Speechnoise:
                    case SignalType.Speech:
                    case SignalType.User:
                    case SignalType.CustomWav:
                    case SignalType.Amos:
                    case SignalType.SspnHl3:
                    case SignalType.SspnHl1:
                    case SignalType.Esspn:
                        {
                            inputParamsDsl.verificationSignal = VerificationSignal.Speech;
                            break;
                        }
                    case SignalType.LrPinknoise:
                    case SignalType.Whitenoise:
                    case SignalType.Calibrationtones:
                        {
                            inputParamsDsl.verificationSignal = VerificationSignal.PureTone;
                            break;
                        }
                }
            }
            inputParamsDsl.environment = fittingDetails.DslProgramType;
            // Offsets into AcousticTransformProcedure: a DslRecdType of 0 becomes 1 (Ha1Tip), and
            // a DslReugOrientation of 0 becomes 5 (Sf0).
            inputParamsDsl.recdAcousticTransformProcedure = (AcousticTransformProcedure)(int)(fittingDetails.DslRecdType + 1);
            inputParamsDsl.reugAcousticTransformProcedure = (AcousticTransformProcedure)(int)(fittingDetails.DslReugOrientation + 5);

            return inputParamsDsl;
        }

        /// <summary>
        /// Returns null on success, NoBirthDate for a negative age, or the error name from the
        /// first failing library call, in which case later ears are not processed. Target results
        /// go into the left and right records; PredictedUCL results go into the ref UCL curves.
        /// </summary>
        public override string Apply(Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogramData, Storage.RecordEntry leftRecord, Storage.RecordEntry rightRecord, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, CalculationType calculationType, ref ToneAudiogramCurve predictedUclLeft, ref ToneAudiogramCurve predictedUclRight, int curveId, FittingDetailsSettings fittingDetails, Dictionary<Ear, Curve> signalSpectrums, EarStates measurementEar, ILoudnessScalingDataSetPair loudnessScalingData)        
        {
            DSLTargetRule.InputParams DslInput = new DSLTargetRule.InputParams();
            // Seed arrays for the five unmanaged output buffers, each holding 21 points per ear,
            // interleaved. Apply only copies the target and UCL buffers back into managed arrays.
            int[] predictedUcl = new int[DslCurveLength21 * Types.EarValues.Count];
            int[] recdResult = new int[DslCurveLength21 * Types.EarValues.Count];
            int[] reugResult = new int[DslCurveLength21 * Types.EarValues.Count];
            int[] adultEquivalentHl = new int[DslCurveLength21 * Types.EarValues.Count];
            var htlCurve = new Dictionary<Ear, int[]>();
            var uclCurve = new Dictionary<Ear, int[]>();
            var bctCurve = new Dictionary<Ear, int[]>();
            var reugCurve = new Dictionary<Ear, int[]>();
            var reugCurve9 = new Dictionary<Ear, int[]>();
            var recdCurves = new Dictionary<Ear, int[]>();
            var recdCurves9 = new Dictionary<Ear, int[]>();
            var inputLevel_cB21 = new Dictionary<Ear, DSLElement[]>();
            var signalAvailable = new Dictionary<Ear, bool>();
            var htlExist = new Dictionary<Ear, bool>();
            // Every ear starts as having measured REUR and no line of Apply changes that, so the
            // REUR guard in CastTargetsToStorage passes for both ears.
            var measuredReurAvailable = new Dictionary<Ear, bool>() { { Ear.Left, true }, { Ear.Right, true } };
            // Starting as NoUcl lets CastTargetsToStorage write targets when no UCL is read.
            // AudiogramToArray11 replaces the value whenever the MCL curve is used.
            var uclErist = new Dictionary<Ear, UclExistence>() { { Ear.Left, UclExistence.NoUcl }, { Ear.Right, UclExistence.NoUcl } };
            var reugIs9Point = new Dictionary<Ear, bool>() { { Ear.Left, false }, { Ear.Right, false } };
            var recdIs9Point = new Dictionary<Ear, bool>() { { Ear.Left, false }, { Ear.Right, false } };
            // Both inputs start at 21-point resolution; an ear switches to Audiometric9Point only
            // when MapCurve reports a 9-point curve.
            var reugAccuracy = new Dictionary<Ear, InputResolution>() { { Ear.Left, InputResolution.Thirdoctave21Point }, { Ear.Right, InputResolution.Thirdoctave21Point } };
            var recdAccuracy = new Dictionary<Ear, InputResolution>() { { Ear.Left, InputResolution.Thirdoctave21Point }, { Ear.Right, InputResolution.Thirdoctave21Point } };
            // audiogram11 is one buffer shared by the HTL, UCL and bone-conduction reads. Each
            // read copies its positions 1 to 9 out before the next helper call overwrites it.
            int[] audiogram11 = null;
            int[] redd = null;
            int[] nHl2eHl = null;
            int[] tmpTarget_cB_ = null;
            int dllReply = 0;
            string sRetVal = null;            
            Types.FittingMode fittingMode = fittingDetails.FittingMode;


            foreach (Ear ear in Types.EarValues)
            {
                htlCurve[ear] = new int[DslCurveLength];
                uclCurve[ear] = new int[DslCurveLength];
                bctCurve[ear] = new int[DslCurveLength];
                reugCurve[ear] = new int[DslCurveLength21];
                reugCurve9[ear] = new int[DslCurveLength];                
                recdCurves[ear] = new int[DslCurveLength21];
                recdCurves9[ear] = new int[DslCurveLength];
            }
            audiogram11 = new int[DslCurveLength11];
            redd = new int[DslCurveLength];
            nHl2eHl = new int[DslCurveLength];
            // tmpTarget_cB_ is shared across ears and calls. Each unmanaged target buffer is
            // seeded from it, so for the second ear the buffer starts with the first ear's last
            // result.
            tmpTarget_cB_ = new int[DslCurveLength21 * Types.EarValues.Count];
            // No REDD or nHL-to-eHL data is supplied; all nine points are DslUndefined for every
            // call Apply makes.
            for (int i = 0; i < DslCurveLength; ++i)
            {
                redd[i] = DslUndefined;
                nHl2eHl[i] = DslUndefined;
            }

            var inputLevelElements = new Dictionary<Ear, DSLElement[]>();
            // 24 elements per ear, one for each ansiFrequencies entry, even though the dictionary
            // that later holds them is named cB21.
            inputLevelElements[Ear.Left] = new DSLElement[DslCurveLength21 + 3];
            inputLevelElements[Ear.Right] = new DSLElement[DslCurveLength21 + 3];

            var inputLevel24 = new Dictionary<Ear, IntVector24>();
            inputLevel24[Ear.Left] = new IntVector24();
            inputLevel24[Ear.Right] = new IntVector24();

            int numberOfSamplesToReduceWith = 0;
            foreach (Ear ear in Types.EarValues)
            {
                // The missing-point counter is reset for each ear, because signalAvailable
                // compares it with the full vector length.
                numberOfSamplesToReduceWith = 0;
                InitializeVector24(inputLevel24[ear]);
                // Only measured ears get an input spectrum. For a monaural measurement, the other
                // ear is copied from it after this loop.
                if ((Types.ToEarStates(ear) == measurementEar) || (measurementEar == EarStates.LeftRight))
                {
                    Storage.RecordEntry record = (ear == Ear.Left) ? leftRecord : rightRecord;

                    if (null != record)
                    {
                        // The record's CfgDSL curve serves as target SPL and its CfgDSL_REUR__REAG
                        // curve as target gain; their difference is the signal level when no
                        // spectrum is supplied.
                        Curve targetMicSignal = record.Measurement[StorageCurveType.CfgDSL].Clone();
                        Curve targetMicGainCurve = record.Measurement[StorageCurveType.CfgDSL_REUR__REAG].Clone();
                        Curve recordFittingSignalCurve = new Curve(CurveTypes.Resolution.R161);
                        Curve recordFittingSignalCurve21 = new Curve(CurveTypes.Resolution.R21);

                        // The order of checks matters. MPO and pure-tone records discard any
                        // supplied spectrum by setting the parameter itself to null, which also
                        // changes the FittingDetails step in the next loop. Otherwise a supplied
                        // spectrum wins, and failing that the spectrum is derived from the record.
                        // A discarded spectrum leaves the vector all undefined.
                        if(calculationType == CalculationType.MPO)
                        {
                            signalSpectrums = null;
                        }
                        else if (isSignalTypePureTone(record.SignalType))
                        {
                            signalSpectrums = null;
                        }
                        else if (((signalSpectrums != null) && (signalSpectrums[ear] != null)))
                        {
                            // A supplied spectrum is assumed to be R161 and is used only when
                            // neither its maximum nor its minimum is DslUndefined; otherwise the
                            // undefined vector stays.
                            if ((signalSpectrums[ear].cB.Max != DslUndefined) && (signalSpectrums[ear].cB.Min != DslUndefined))
                            {                                                                
                                CurveHelpers.ConvertR161ToR24(signalSpectrums[ear], inputLevel24[ear]);
                            }                            
                        }
                        else if (CurveTypes.Resolution.R161 == targetMicSignal.Resolution)
                        {
                            FillSignalLevelFromRecord(targetMicSignal, targetMicGainCurve, recordFittingSignalCurve);
                            inputLevel24[ear] = FillInputLevel24(recordFittingSignalCurve);                            
                        }
                        else if (CurveTypes.Resolution.R21 == targetMicSignal.Resolution)
                        {
                            FillSignalLevelFromRecord(targetMicSignal, targetMicGainCurve, recordFittingSignalCurve21);
                            inputLevel24[ear] = FillInputLevel24(recordFittingSignalCurve21);                            
                        }
                        else
                        {
                            // A record whose CfgDSL curve is neither R161 nor R21 stops Apply with
                            // an exception, even before any library call.
                            throw new NotSupportedException("DSL - Unsupported Resolution  ");
                        }
                    }
                    // Each of the 24 points becomes a DSLElement with its ANSI frequency and the
                    // stored value divided by ten, so 655 becomes 65.5. Undefined points are
                    // counted. With a null record the whole vector is undefined and every point
                    // counts.
                    for (int i = 0; i < ansiFrequencies.Length; ++i)
                    {
                        if ((inputLevel24[ear][i] / 10) == DSLTargetRule.DslUndefined)
                        {
                            numberOfSamplesToReduceWith++;
                            
                        }
                        inputLevelElements[ear][i].Freq = (short)ansiFrequencies[i];
                        inputLevelElements[ear][i].Level = (double)inputLevel24[ear][i] / 10;
                    }
                    inputLevel_cB21[ear] = inputLevelElements[ear];
                    // False only when all 24 points are undefined; a single defined point makes
                    // the signal available.
                    signalAvailable[ear] = (numberOfSamplesToReduceWith == inputLevel24[ear].Count) ? false : true;
                }
            }
            // The native call needs input levels for both ears. Without this copy, the unmeasured
            // ear would have no entry and the inputLevel_cB21 lookups for ComputeTarget would
            // throw KeyNotFoundException.
            if ((measurementEar == EarStates.Monaural_LEFT) || (measurementEar == EarStates.Monaural_RIGHT))
            {
                inputLevel_cB21[Types.OppositeEar(Types.ToEar(measurementEar))] = inputLevel_cB21[Types.ToEar(measurementEar)];
                signalAvailable[Types.OppositeEar(Types.ToEar(measurementEar))] = signalAvailable[Types.ToEar(measurementEar)];
            }

            foreach (Ear ear in Types.EarValues)
            {
                if ((Types.ToEarStates(ear) == measurementEar) || (measurementEar == EarStates.LeftRight))
                {
                    Storage.RecordEntry record = (ear == Ear.Left) ? leftRecord : rightRecord;
                    int numberOfSamples;
                    if(null != record)
                    {
                        // With a supplied spectrum, the record gets a clone of the DSL input
                        // parameters carrying that spectrum and the presented level times ten (65
                        // becomes 650). Otherwise it gets the shared fittingDetails.DslInputParams
                        // object itself.
                        if (((signalSpectrums != null) && (signalSpectrums[ear] != null)))
                        {
                            Data.FittingDetails_200_5.FittingDetailsDsl localDetails = (Data.FittingDetails_200_5.FittingDetailsDsl)fittingDetails.DslInputParams.Clone();
                            localDetails.SignalSpectrum.SetCurve(signalSpectrums[ear]);
                            localDetails.PresentedLevelRms = level_dB_[ear] * 10;
                            record.FittingDetails = localDetails;
                        }
                        else
                        {
                            record.FittingDetails = fittingDetails.DslInputParams;
                        }                        
                    }
                    // Only used as the argument to Marshal.SizeOf<int> in each case below.
                    numberOfSamples = tmpTarget_cB_.Length;

                    SignalType signalType;
                    // The signal type comes from the left record when it exists, otherwise from
                    // the right. With no records at all Esspn is used, which SetupInputParamsDsl
                    // maps to Speech.
                    if ((null == leftRecord) && (null == rightRecord))
                    {
                        signalType = SignalType.Esspn;
                    }
                    else
                    {
                        signalType = (null != leftRecord) ? leftRecord.SignalType : rightRecord.SignalType;
                    }

                    // The parameters are rebuilt for each ear because the Targets and MPO cases
                    // change verificationFormat and verificationSignal between calls.
                    DslInput = SetupInputParamsDsl(calculationType, signalType, fittingMode, fittingDetails);
                    
                    if (DslInput.age_mo < 0)
                    {
                        return "NoBirthDate";
                    }

                    // Thresholds come from the ear's monaural HL curve. htlExist records whether
                    // the helper found any, and CastTargetsToStorage writes nothing for an ear
                    // without them.
                    htlExist[ear] = TargetRule.InterpolateHtl2Array11((audiogramData[(ear == Ear.Left) ? EarStates.Monaural_LEFT : EarStates.Monaural_RIGHT])[AudiogramCurveType.HL], audiogram11, false);

                    // Positions 1 to 9 of the 11-point buffer become the nine thresholds. The
                    // 9-point REUG/RECD arrays are reset here so that a previous ear's mapping
                    // does not carry over.
                    for (int i = 0; i < DslCurveLength; ++i)
                    {
                        htlCurve[ear][i] = audiogram11[i + 1];
                        reugCurve9[ear][i] = DslUndefined;
                        recdCurves9[ear][i] = DslUndefined;
                    }
                    for (int i = 0; i < DslCurveLength21; ++i)
                    {
                        reugCurve[ear][i] = DslUndefined;
                        recdCurves[ear][i] = DslUndefined;
                    }
                    // An ear without thresholds has its record targets cleared for Targets and
                    // MPO. The library is still called below, and CastTargetsToStorage then leaves
                    // the curve undefined.
                    if (htlExist[ear] == false)
                    {
                        //This can happen if we have no targets
                        if ((CalculationType.Targets == calculationType) || (CalculationType.MPO == calculationType))
                        {
                            if (null != record)
                            {
                                TargetRule.ClearTargets(record);
                            }
                        }
                    }

                    // For target and MPO calculations, the measured MCL curve serves as UCL only
                    // when the fitting applies predicted UCL. Otherwise the nine UCL points are
                    // sent as DslUndefined.
                    if ((CalculationType.Targets == calculationType) || (CalculationType.MPO == calculationType))
                    {
                        if(fittingDetails.DslAppliedUcl == AppliedUcl.PredictedUcl)
                        {
                            //DSL needs the ucl, since it uses the ucl as part of the prediction
                            uclErist[ear] = TargetRule.AudiogramToArray11((audiogramData[(ear == Ear.Left) ? EarStates.Monaural_LEFT : EarStates.Monaural_RIGHT])[AudiogramCurveType.MCL], audiogram11, true);
                            for (int i = 0; i < DslCurveLength; ++i)
                            {
                                uclCurve[ear][i] = audiogram11[i + 1];
                            }                            
                        }
                        else
                        {
                            //do not use the UCL. Set to unspecified
                            for (int i = 0; i < DslCurveLength; ++i)
                            {
                                uclCurve[ear][i] = DslUndefined;
                            }
                        }
                    }
                    else
                    {
                        //DSL needs the ucl, since it uses the ucl as part of the prediction when we try to predict the UCL
                        uclErist[ear] = TargetRule.AudiogramToArray11((audiogramData[(ear == Ear.Left) ? EarStates.Monaural_LEFT : EarStates.Monaural_RIGHT])[AudiogramCurveType.MCL], audiogram11, true);
                        for (int i = 0; i < DslCurveLength; ++i)
                        {
                            uclCurve[ear][i] = audiogram11[i + 1];
                        }                        
                    }
                        
                    // Bone-conduction thresholds are sent only when the fitting enables them. The
                    // existence result of this read is not kept.
                    if (fittingDetails.DslUseBoneConduction)
                    {
                        TargetRule.AudiogramToArray11((audiogramData[(ear == Ear.Left) ? EarStates.Monaural_LEFT : EarStates.Monaural_RIGHT])[AudiogramCurveType.BC], audiogram11, false);
                        for (int i = 0; i < DslCurveLength; ++i)
                        {
                            bctCurve[ear][i] = audiogram11[i + 1];
                        }                        
                    }
                    else
                    {
                        for (int i = 0; i < DslCurveLength; ++i)
                        {
                            bctCurve[ear][i] = DslUndefined;
                        }
                    }
                    // A REUG is mapped only when REUR is applied and a curve was supplied for this
                    // ear. MapCurve fills both the 9-point and 21-point arrays and returns true
                    // only for a 9-point source.
                    if (CalculationType.PredictedUCL != calculationType)
                    {
                        //Update REAG mic effect only if applied REUR is Predicted or Measured
                        if(fittingDetails.AppliedReur.AppliedReur != RemHit.Rem200_1.TAppliedReur.NoReur && appliedReugCurves.ContainsKey(ear))
                        {
                            reugIs9Point[ear] = MapCurve(appliedReugCurves[ear], reugCurve9[ear], reugCurve[ear]);
                        }
                    }
                    // RECD follows the same rule as REUG, keyed on the applied RECD setting and
                    // the supplied RECD curves.
                    if (CalculationType.PredictedUCL != calculationType)
                    {
                        if (fittingDetails.AppliedRecd.AppliedRecd != RemHit.Rem200_3.TAppliedRecd.NoRecd && appliedRecdCurves.ContainsKey(ear))
                        {
                            recdIs9Point[ear] = MapCurve(appliedRecdCurves[ear], recdCurves9[ear], recdCurves[ear]);
                        }
                    }

                    // Each side gets the mapped 9-point array with Audiometric9Point, or a
                    // 21-point array with Thirdoctave21Point. The 21-point array is all
                    // DslUndefined when no REUR (or RECD) is applied; otherwise
                    // TransformR21ToDsl21 puts it onto the DSL grid.
                    int[] reugExistsLeft;
                    int[] reugExistsRight;

                    if (reugIs9Point[Ear.Left])
                    {
                        reugExistsLeft = reugCurve9[ear];
                        reugAccuracy[Ear.Left] = InputResolution.Audiometric9Point;
                    }
                    else
                    {
                        reugExistsLeft = (fittingDetails.AppliedReur.AppliedReur == RemHit.Rem200_1.TAppliedReur.NoReur) ? new int[] { DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined } : TransformR21ToDsl21(reugCurve[ear]);
                        reugAccuracy[Ear.Left] = InputResolution.Thirdoctave21Point;
                    }
                    if (reugIs9Point[Ear.Right])
                    {
                        reugExistsRight = reugCurve9[ear];
                        reugAccuracy[Ear.Right] = InputResolution.Audiometric9Point;
                    }
                    else
                    {
                        reugExistsRight = (fittingDetails.AppliedReur.AppliedReur == RemHit.Rem200_1.TAppliedReur.NoReur) ? new int[] { DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined } : TransformR21ToDsl21(reugCurve[ear]);
                        reugAccuracy[Ear.Right] = InputResolution.Thirdoctave21Point;
                    }

                    int[] recdExistsLeft;
                    int[] recdExistsRight;

                    if (recdIs9Point[Ear.Left])
                    {
                        recdExistsLeft = recdCurves9[ear];
                        recdAccuracy[Ear.Left] = InputResolution.Audiometric9Point;
                    }
                    else
                    {
                        recdExistsLeft = (fittingDetails.AppliedRecd.AppliedRecd == RemHit.Rem200_3.TAppliedRecd.NoRecd) ? new int[] { DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined } : TransformR21ToDsl21(recdCurves[ear]);
                        recdAccuracy[Ear.Left] = InputResolution.Thirdoctave21Point;
                    }
                    if (recdIs9Point[Ear.Right])
                    {
                        recdExistsRight = recdCurves9[ear];
                        recdAccuracy[Ear.Right] = InputResolution.Audiometric9Point;
                    }
                    else
                    {
                        recdExistsRight = (fittingDetails.AppliedRecd.AppliedRecd == RemHit.Rem200_3.TAppliedRecd.NoRecd) ? new int[] { DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined, DslUndefined } : TransformR21ToDsl21(recdCurves[ear]);
                        recdAccuracy[Ear.Right] = InputResolution.Thirdoctave21Point;
                    }

                    // Unlisted calculation types skip the native call for this ear and go on to
                    // the next.
                    switch (calculationType)
                    {
                        case CalculationType.Targets:
                            {
                                // Marshal.SizeOf<int>(x) gives the size of an int whatever x
                                // holds, so each buffer is 4 bytes times its element count, for
                                // example 4 * 42 = 168 bytes with two ears.
                                IntPtr targetGainsBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(numberOfSamples) * tmpTarget_cB_.Length);
                                IntPtr uclBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(predictedUcl.Length) * predictedUcl.Length);
                                IntPtr reugBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reugResult.Length) * reugResult.Length);
                                IntPtr adultBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultEquivalentHl.Length) * adultEquivalentHl.Length);
                                IntPtr recdBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recdResult.Length) * recdResult.Length);
                                // Seeds every unmanaged buffer with the current managed contents
                                // before the call.
                                Marshal.Copy(tmpTarget_cB_, 0, targetGainsBuffer, tmpTarget_cB_.Length);
                                Marshal.Copy(predictedUcl, 0, uclBuffer, predictedUcl.Length);
                                Marshal.Copy(recdResult, 0, recdBuffer, recdResult.Length);
                                Marshal.Copy(reugResult, 0, reugBuffer, reugResult.Length);
                                Marshal.Copy(adultEquivalentHl, 0, adultBuffer, adultEquivalentHl.Length);

                                // Setup additional parameters, prior to target calculation
                                if (fittingMode == Types.FittingMode.RealEar)
                                {
                                    DslInput.verificationFormat = DslVerificationFormat.Targets_RealEar_ReugModule;
                                }
                                else if (fittingMode == Types.FittingMode.InSight)
                                {
                                    DslInput.verificationFormat = DslVerificationFormat.InsertionGain_RECDbased;
                                }

                                // First call, in Targets_RealEar_ReugModule or
                                // InsertionGain_RECDbased format. Its result is stored as CfgDSL.
                                dllReply = ComputeTarget(level_dB_[ear], inputLevel_cB21[Ear.Left], inputLevel_cB21[Ear.Right], signalAvailable[ear], DslInput, htlCurve[Ear.Left], htlCurve[Ear.Right], uclCurve[Ear.Left], uclCurve[Ear.Right], bctCurve[Ear.Left], bctCurve[Ear.Right], reugExistsLeft, reugExistsRight, reugAccuracy[Ear.Left], reugAccuracy[Ear.Right], recdExistsLeft, recdExistsRight, recdAccuracy[Ear.Left], recdAccuracy[Ear.Right], redd, nHl2eHl, ref targetGainsBuffer, ref uclBuffer, ref recdBuffer, ref reugBuffer, ref adultBuffer);

                                sRetVal = ResponseConvert(dllReply);

                                if (null == sRetVal)
                                {
                                    // The interleaved target result is copied out and stored as
                                    // the record's CfgDSL curve.
                                    Marshal.Copy(targetGainsBuffer, tmpTarget_cB_, 0, tmpTarget_cB_.Length);
                                    CastTargetsToStorage(tmpTarget_cB_, StorageCurveType.CfgDSL, fittingDetails.DslHearingAidType, fittingDetails.DslVentingType, ear, record, htlExist, uclErist, measuredReurAvailable, fittingDetails, signalType);

                                    // setup inputs correctly for call #2
                                    if (fittingMode == Types.FittingMode.RealEar)
                                    {
                                        DslInput.verificationFormat = DslVerificationFormat.ERG_TYPICAL_ClosedWithReug;
                                    }
                                    else if (fittingMode == Types.FittingMode.InSight)
                                    {
                                        DslInput.verificationFormat = DslVerificationFormat.ReagPlusIG_ReAg_HL;
                                    }

                                    //Second call to DSL
                                    dllReply = ComputeTarget(level_dB_[ear], inputLevel_cB21[Ear.Left], inputLevel_cB21[Ear.Right], signalAvailable[ear], DslInput, htlCurve[Ear.Left], htlCurve[Ear.Right], uclCurve[Ear.Left], uclCurve[Ear.Right], bctCurve[Ear.Left], bctCurve[Ear.Right], reugExistsLeft, reugExistsRight, reugAccuracy[Ear.Left], reugAccuracy[Ear.Right], recdExistsLeft, recdExistsRight, recdAccuracy[Ear.Left], recdAccuracy[Ear.Right], redd, nHl2eHl, ref targetGainsBuffer, ref uclBuffer, ref recdBuffer, ref reugBuffer, ref adultBuffer);

                                    // Second call, in ERG_TYPICAL_ClosedWithReug or
                                    // ReagPlusIG_ReAg_HL format. On success its result becomes
                                    // CfgDSL_REUR__REAG.
                                    sRetVal = ResponseConvert(dllReply);
                                }
                                else
                                {
                                    // A failing first call returns its error name at once, and the
                                    // remaining ears are not processed.
                                    return sRetVal;
                                }

                                int[] target = new int[DslCurveLength21];
                                // sRetVal here still holds the second call's status.
                                if (sRetVal == null)
                                {
                                    // The second call's result overwrites tmpTarget_cB_ before it
                                    // is stored.
                                    Marshal.Copy(targetGainsBuffer, tmpTarget_cB_, 0, tmpTarget_cB_.Length);

                                    // In InSight mode, the scratch curve is rebuilt from call 2's
                                    // raw values. target is filled only where the raw value is
                                    // defined.
                                    if (fittingMode == Types.FittingMode.InSight && measuredReurAvailable[ear])
                                    {
                                        tmpTarget[ear].ClearCurve();
                                        for (int i = 0; i < Dsl21.Length; ++i)
                                        {
                                            if (tmpTarget_cB_[(uint)ear + i * (UInt32)earCount] != DslUndefined)
                                            {
                                                tmpTarget[ear].SetPoint(Dsl21[i], tmpTarget_cB_[(uint)ear + i * earCount]);
                                                target[i] = tmpTarget_cB_[(uint)ear + i * earCount];
                                            }
                                        }

                                    }
                                    // Stores the second call's result as CfgDSL_REUR__REAG. In
                                    // InSight mode this is also the curve the DIFF step below
                                    // subtracts from.
                                    CastTargetsToStorage(tmpTarget_cB_, StorageCurveType.CfgDSL_REUR__REAG, fittingDetails.DslHearingAidType, fittingDetails.DslVentingType, ear, record, htlExist, uclErist, measuredReurAvailable, fittingDetails, signalType);

                                    // Only RealEar fittings make the third call, in ReagDiff
                                    // format. In InSight mode dllReply still holds the second
                                    // call's status.
                                    if (fittingMode != Types.FittingMode.InSight)
                                    {
                                        // setup correct input paramters for the third call
                                        DslInput.verificationFormat = DslVerificationFormat.ReagDiff;

                                        // Third call to DSL
                                        dllReply = ComputeTarget(level_dB_[ear], inputLevel_cB21[Ear.Left], inputLevel_cB21[Ear.Right], signalAvailable[ear], DslInput, htlCurve[Ear.Left], htlCurve[Ear.Right], uclCurve[Ear.Left], uclCurve[Ear.Right], bctCurve[Ear.Left], bctCurve[Ear.Right], reugExistsLeft, reugExistsRight, reugAccuracy[Ear.Left], reugAccuracy[Ear.Right], recdExistsLeft, recdExistsRight, recdAccuracy[Ear.Left], recdAccuracy[Ear.Right], redd, nHl2eHl, ref targetGainsBuffer, ref uclBuffer, ref recdBuffer, ref reugBuffer, ref adultBuffer);
                                    }
                                }
                                else
                                {
                                    return sRetVal;
                                }

                                // Evaluated again so that a failing third call is caught. For
                                // InSight this repeats the second call's null result.
                                sRetVal = ResponseConvert(dllReply);

                                if (sRetVal == null)
                                {
                                    // RealEar stores the third call's result directly as
                                    // CfgDSL_DIFF.
                                    if (fittingMode == Types.FittingMode.RealEar)
                                    {
                                        // This call is the only use for the third call in the DSL rule.
                                        Marshal.Copy(targetGainsBuffer, tmpTarget_cB_, 0, tmpTarget_cB_.Length);
                                        CastTargetsToStorage(tmpTarget_cB_, StorageCurveType.CfgDSL_DIFF, fittingDetails.DslHearingAidType, fittingDetails.DslVentingType, ear, record, htlExist, uclErist, measuredReurAvailable, fittingDetails, signalType);
                                    }
                                    else if (record != null) // Compute DIFF curve for InSight mode
                                    {
                                        // InSight first stores the second call's result as
                                        // CfgDSL_DIFF. The loop below then overwrites every point
                                        // with REUR__REAG minus REUG.
                                        CastTargetsToStorage(tmpTarget_cB_, StorageCurveType.CfgDSL_DIFF, fittingDetails.DslHearingAidType, fittingDetails.DslVentingType, ear, record, htlExist, uclErist, measuredReurAvailable, fittingDetails, signalType);

                                        Curve targetCurve = new Curve(CurveTypes.Resolution.R161);
                                        // When no REUG was mapped for this ear, a predicted REUG
                                        // from the library replaces it; both are 21-point arrays.
                                        if (CurveHelpers.IsCurveEmpty(reugCurve[ear], DslUndefined))
                                        {
                                            reugCurve[ear] = GetPredictedReug(fittingDetails).cB.FftPoints;
                                        }
                                        // Expands the 21-point REUG to 161 points so it can be
                                        // subtracted point by point.
                                        CurveHelpers.CastR21CurveToR161Curve(reugCurve[ear], targetCurve.cB.FftPoints);

                                        // setup diff curve
                                        for (int i = 0; i < record.Measurement[StorageCurveType.CfgDSL_REUR__REAG].cB.FftPoints.Length; ++i)
                                        {
                                            // Each point of the DIFF curve is REUR__REAG minus
                                            // REUG where REUR__REAG is defined, for example 450 -
                                            // 120 = 330. Points where REUR__REAG is undefined stay
                                            // DslUndefined.
                                            if (record.Measurement[StorageCurveType.CfgDSL_REUR__REAG].cB.FftPoints[i] != DslUndefined)
                                            {
                                                record.Measurement[StorageCurveType.CfgDSL_DIFF].cB.FftPoints[i] = record.Measurement[StorageCurveType.CfgDSL_REUR__REAG].cB.FftPoints[i] - targetCurve.cB.FftPoints[i];
                                            }
                                            else
                                            {
                                                record.Measurement[StorageCurveType.CfgDSL_DIFF].cB.FftPoints[i] = DslUndefined;
                                            }
                                        }
                                    }

                                    // Success path: all five unmanaged buffers are released before
                                    // the next ear reuses the names with new allocations.
                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                }
                                else
                                {
                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                    // A failing last call frees its buffers and returns the error
                                    // name.
                                    return sRetVal;
                                }
                                break;
                            }

                        // Single call with the parameters as built. The signal is not changed
                        // here, so SetupInputParamsDsl leaves it at Speech for this calculation.
                        case CalculationType.PredictedUCL:
                            {
                                IntPtr targetGainsBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(numberOfSamples) * tmpTarget_cB_.Length);
                                IntPtr uclBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(predictedUcl.Length) * predictedUcl.Length);
                                IntPtr reugBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reugResult.Length) * reugResult.Length);
                                IntPtr recdBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recdResult.Length) * recdResult.Length);
                                IntPtr adultBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultEquivalentHl.Length) * adultEquivalentHl.Length);
                                Marshal.Copy(tmpTarget_cB_, 0, targetGainsBuffer, tmpTarget_cB_.Length);
                                Marshal.Copy(predictedUcl, 0, uclBuffer, predictedUcl.Length);
                                Marshal.Copy(recdResult, 0, recdBuffer, recdResult.Length);
                                Marshal.Copy(reugResult, 0, reugBuffer, reugResult.Length);
                                Marshal.Copy(adultEquivalentHl, 0, adultBuffer, adultEquivalentHl.Length);

                                ToneAudiogramCurve hl = new ToneAudiogramCurve();
                                // Same inputs as for targets, but only the UCL buffer is read back
                                // afterwards.
                                dllReply = ComputeTarget(level_dB_[ear], inputLevel_cB21[Ear.Left], inputLevel_cB21[Ear.Right], signalAvailable[ear], DslInput, htlCurve[Ear.Left], htlCurve[Ear.Right], uclCurve[Ear.Left], uclCurve[Ear.Right], bctCurve[Ear.Left], bctCurve[Ear.Right], reugExistsLeft, reugExistsRight, reugAccuracy[Ear.Left], reugAccuracy[Ear.Right], recdExistsLeft, recdExistsRight, recdAccuracy[Ear.Left], recdAccuracy[Ear.Right], redd, nHl2eHl, ref targetGainsBuffer, ref uclBuffer, ref recdBuffer, ref reugBuffer, ref adultBuffer);

                                sRetVal = ResponseConvert(dllReply);

                                if (sRetVal == null)
                                {
                                    // The predicted UCL comes back interleaved by ear, in SPL.
                                    Marshal.Copy(uclBuffer, predictedUcl, 0, predictedUcl.Length);
                                    EarStates m = ((ear == Ear.Left) ? EarStates.Monaural_LEFT : EarStates.Monaural_RIGHT);
                                    // Points are kept only when the HL audiogram has visible
                                    // points and the UCL state is UclExist or NoUcl. Otherwise an
                                    // empty curve is returned for this ear.
                                    if (audiogramData[m][AudiogramCurveType.HL].AnyVisiblePoints)
                                    {
                                        if ((UclExistence.UclExist == uclErist[ear]) || (UclExistence.NoUcl == uclErist[ear]))
                                        {
                                            for (int i = 0; i < DslCurveLength21; ++i)
                                            {
                                                for (int j = 0; j < DslCurveLength11; ++j)
                                                {
                                                    // Keeps Dsl21 frequencies that are also R11
                                                    // frequencies and whose value is above -2000, which
                                                    // drops DslUndefined entries.
                                                    if ((Dsl21[i] == CurveTypes.R11toFrequency((CurveTypes.R11)j)) && (predictedUcl[(uint)ear + i * earCount] > -2000))
                                                    {
                                                        hl.SetPoint(Dsl21[i], predictedUcl[(uint)ear + i * earCount]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Each kept level is converted from SPL to HL for this ear
                                    // before the curve is handed back.
                                    for (int i = 0; i < hl.Count; i++)
                                    {
                                        ((TonePoint)hl[i]).Level = HlSplConversion.Instance.SPL2HL(hl[i].Frequency, hl[i].Level, ear);
                                    }
                                    // Replaces the caller's curve for this ear through the ref
                                    // parameter; the other ear's curve is left alone.
                                    if (ear == Ear.Left)
                                    {
                                        predictedUclLeft = hl;
                                    }
                                    else
                                    {
                                        predictedUclRight = hl;
                                    }

                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                }
                                else
                                {
                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                    return sRetVal;
                                }
                               
                                break;
                            }
                        // MPO clears the record's targets first, then makes one call at the fixed
                        // Mpo level with a PureTone signal. Its result is stored as CfgDSL.
                        case CalculationType.MPO:
                            {
                                TargetRule.ClearTargets(record);
                                IntPtr targetGainsBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(numberOfSamples) * tmpTarget_cB_.Length);
                                IntPtr uclBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(predictedUcl.Length) * predictedUcl.Length);
                                IntPtr reugBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reugResult.Length) * reugResult.Length);
                                IntPtr recdBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recdResult.Length) * recdResult.Length);
                                IntPtr adultBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultEquivalentHl.Length) * adultEquivalentHl.Length);
                                Marshal.Copy(tmpTarget_cB_, 0, targetGainsBuffer, tmpTarget_cB_.Length);
                                Marshal.Copy(predictedUcl, 0, uclBuffer, predictedUcl.Length);
                                Marshal.Copy(recdResult, 0, recdBuffer, recdResult.Length);
                                Marshal.Copy(reugResult, 0, reugBuffer, reugResult.Length);
                                Marshal.Copy(adultEquivalentHl, 0, adultBuffer, adultEquivalentHl.Length);

                                // Only RealEar and InSight set a format here; other modes keep the
                                // one SetupInputParamsDsl chose.
                                switch (fittingDetails.FittingMode)
                                {
                                    case Types.FittingMode.RealEar: DslInput.verificationFormat = DslVerificationFormat.Targets_RealEar_ReugModule; break;
                                    case Types.FittingMode.InSight: DslInput.verificationFormat = DslVerificationFormat.InsertionGain_RECDbased; break;
                                }

                                DslInput.verificationSignal = VerificationSignal.PureTone;

                                dllReply = ComputeTarget(Mpo, inputLevel_cB21[Ear.Left], inputLevel_cB21[Ear.Right], signalAvailable[ear], DslInput, htlCurve[Ear.Left], htlCurve[Ear.Right], uclCurve[Ear.Left], uclCurve[Ear.Right], bctCurve[Ear.Left], bctCurve[Ear.Right], reugExistsLeft, reugExistsRight, reugAccuracy[Ear.Left], reugAccuracy[Ear.Right], recdExistsLeft, recdExistsRight, recdAccuracy[Ear.Left], recdAccuracy[Ear.Right], redd, nHl2eHl, ref targetGainsBuffer, ref uclBuffer, ref recdBuffer, ref reugBuffer, ref adultBuffer);

                                sRetVal = ResponseConvert(dllReply);

                                if (sRetVal == null)
                                {
                                    Marshal.Copy(targetGainsBuffer, tmpTarget_cB_, 0, tmpTarget_cB_.Length);
                                    // The MPO result goes into CfgDSL under the same threshold and
                                    // UCL conditions as targets.
                                    CastTargetsToStorage(tmpTarget_cB_, StorageCurveType.CfgDSL, fittingDetails.DslHearingAidType, fittingDetails.DslVentingType, ear, record, htlExist, uclErist, measuredReurAvailable, fittingDetails, signalType);
                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                }
                                else
                                {
                                    Marshal.FreeCoTaskMem(targetGainsBuffer);
                                    Marshal.FreeCoTaskMem(uclBuffer);
                                    Marshal.FreeCoTaskMem(recdBuffer);
                                    Marshal.FreeCoTaskMem(reugBuffer);
                                    Marshal.FreeCoTaskMem(adultBuffer);
                                    return sRetVal;
                                }
                                
                                break;
                            }
                    }
                }
            }
            // Null tells the caller that every processed ear succeeded.
            return null;
        }

        /// <summary>
        /// Both ears get the same thresholds from positions 1 to 9 of the given 11-point audiogram,
        /// with no UCL, no bone conduction and no RECD. The REUG comes from reugCurve when one is
        /// given. The call uses a level of 50, and the adult-equivalent buffer comes back as an
        /// 11-point array.
        /// </summary>
        public override int[] GetAdultEquivalentAudiogram(int[] audiogram, FittingDetailsSettings fittingDetails, Curve reugCurve, Curve recdCurve)
        {
            var htlCurves = new Dictionary<Ear, int[]>();
            var uclCurves = new Dictionary<Ear, int[]>();
            var bctCurves = new Dictionary<Ear, int[]>();
            var reugCurves = new Dictionary<Ear, int[]>();
            var recdCurves = new Dictionary<Ear, int[]>();
            var inputLevels = new Dictionary<Ear, DSLElement[]>();

            // Passed as false, so the library is told that no input level is present, even though
            // each point is filled with 50.
            bool anyInputLevel = false;
            foreach (Ear ear in Types.EarValues)
            {
                htlCurves[ear] = new int[DslCurveLength];
                uclCurves[ear] = new int[DslCurveLength];
                bctCurves[ear] = new int[DslCurveLength];
                reugCurves[ear] = new int[DslCurveLength21];
                recdCurves[ear] = new int[DslCurveLength21];
                inputLevels[ear] = new DSLElement[DslCurveLength21];

                foreach (CurveTypes.R21 freq in Enum.GetValues(typeof(CurveTypes.R21)))
                {
                    inputLevels[ear][((int)freq)].Freq = (Int16)CurveTypes.R21toFrequency(freq);
                    inputLevels[ear][((int)freq)].Level = 50;
                }

                // Only thresholds are supplied. UCL and bone conduction are all DslUndefined.
                for (int i = 0; i < DslCurveLength; ++i)
                {
                    htlCurves[ear][i] = audiogram[i + 1];
                    uclCurves[ear][i] = DslUndefined;
                    bctCurves[ear][i] = DslUndefined;
                }
                for (int i = 0; i < DslCurveLength21; ++i)
                {
                    // The first 21 FftPoints of reugCurve are copied as they stand, whatever its
                    // resolution; with no curve every point is DslUndefined.
                    if(reugCurve != null)
                    {
                        reugCurves[ear][i] = reugCurve.cB.FftPoints[i];
                    }
                    else
                    {
                        reugCurves[ear][i] = DslUndefined;
                    }
                    
                    recdCurves[ear][i] = DslUndefined;
                }
            }
            // As in Apply, no REDD or nHL-to-eHL data is supplied.
            var redd = new int[DslCurveLength];
            var nHl2eHl = new int[DslCurveLength];
            for (int i = 0; i < DslCurveLength; ++i)
            {
                redd[i] = DslUndefined;
                nHl2eHl[i] = DslUndefined;
            }
            Types.FittingMode fittingMode = Types.FittingMode.RealEar;
            
            // Built as a RealEar fitting with an Esspn signal, so the speech verification signal
            // is used.
            DSLTargetRule.InputParams DslInput = SetupInputParamsDsl(CalculationType.Targets, SignalType.Esspn, fittingMode, fittingDetails);

            // The age is recomputed here by the same rule SetupInputParamsDsl uses.
            DateTime bDay = GetCurrentBirthdate(fittingDetails);
            DateTime today = DateTime.Now;
            DslInput.age_mo = ((today.Year - bDay.Year) * 12 + today.Month - bDay.Month);
            if((today.Day - bDay.Day) < 0)
            {
                DslInput.age_mo -= 1;
            }

            // Five zero-seeded buffers, each 21 points per ear, are allocated for the native call;
            // only the adult-equivalent buffer is read back.
            int[] target_cB_ = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr targetGains_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(target_cB_.Length) * target_cB_.Length);
            Marshal.Copy(target_cB_, 0, targetGains_cB_, target_cB_.Length);

            int[] ucl = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr uclPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(ucl.Length) * ucl.Length);
            Marshal.Copy(ucl, 0, uclPtr, ucl.Length);

            int[] recd = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr recdPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recd.Length) * recd.Length);
            Marshal.Copy(recd, 0, recdPtr, recd.Length);

            int[] reug = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr reugPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reug.Length) * reug.Length);
            Marshal.Copy(reug, 0, reugPtr, reug.Length);

            int[] adultCurve = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr adultEquivalentHlBuffer_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultCurve.Length) * adultCurve.Length);
            Marshal.Copy(adultCurve, 0, adultEquivalentHlBuffer_cB_, adultCurve.Length);

            // The status code of this call is not checked.
            ComputeTarget(50, inputLevels[Ear.Left], inputLevels[Ear.Right], anyInputLevel, DslInput, htlCurves[Ear.Left], htlCurves[Ear.Right], uclCurves[Ear.Left], uclCurves[Ear.Right], bctCurves[Ear.Left], bctCurves[Ear.Right], reugCurves[Ear.Left], reugCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, recdCurves[Ear.Left], recdCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, redd, nHl2eHl, ref targetGains_cB_, ref uclPtr, ref recdPtr, ref reugPtr, ref adultEquivalentHlBuffer_cB_);

            Marshal.Copy(adultEquivalentHlBuffer_cB_, adultCurve, 0, adultCurve.Length);

            Marshal.FreeCoTaskMem(targetGains_cB_);
            Marshal.FreeCoTaskMem(uclPtr);
            Marshal.FreeCoTaskMem(recdPtr);
            Marshal.FreeCoTaskMem(reugPtr);
            Marshal.FreeCoTaskMem(adultEquivalentHlBuffer_cB_);

            // Each R11 slot takes the value at offset 0 of the interleaved pair for the matching
            // Dsl21 frequency, keeping only values strictly between -200 and 1200. Slots with no
            // match or an out-of-range value stay 0.
            var adult11 = new int[DslCurveLength11];
            for (int i = 0; i < DslCurveLength21; i++)
            {
                for (int j = 0; j < DslCurveLength11; j++)
                {
                    if ((Dsl21[i] == CurveTypes.R11toFrequency((CurveTypes.R11)j)) && (adultCurve[i * earCount] > -200) && (adultCurve[i * earCount] < 1200))
                    {
                        adult11[j] = adultCurve[i * earCount];
                    }
                }
            }

            return adult11;
        }

        /// <summary>
        /// Splits a REUG or RECD curve into a 9-point audiometric array and a 21-point third-octave
        /// array. It returns true only when an R161 source holds an 11-point pattern, meaning only
        /// the 9-point array is meaningful. Any resolution other than R161 is read as R21.
        /// </summary>
        private static bool MapCurve(Curve sourceCurve, int[] targetCurve9 = null, int[] targetCurve21 = null)
        {
            var isNotReProjected = false;

            // In the 161-point grid, index 8k matches index k of the 21-point grid, so 32, 56, 80,
            // 104 and 128 correspond to R21 indices 4, 7, 10, 13 and 16.
            if(sourceCurve.Resolution == CurveTypes.Resolution.R161)
            {
                // A 21-point pattern gives 21 values directly from every eighth index. Four of the
                // nine audiometric values are blends of two neighbouring third-octave points.
                if(CurveHelpers.CurveIs21PointIn161PointCurve(sourceCurve))
                {
                    targetCurve9[0] = sourceCurve.cB[32];
                    targetCurve9[1] = sourceCurve.cB[56];
                    // Fixed weights that sum to 1. For example, with cB[64] = 100 and cB[72] =
                    // 200: 0.270 * 100 + 0.730 * 200 = 172.98, truncated to 172.
                    targetCurve9[2] = (int)((sourceCurve.cB[64] * 0.270157836661812) + (sourceCurve.cB[72] * 0.729842163338188));
                    targetCurve9[3] = sourceCurve.cB[80];
                    targetCurve9[4] = (int)((sourceCurve.cB[88] * 0.261437660063739) + (sourceCurve.cB[96] * 0.738562339936261));
                    targetCurve9[5] = sourceCurve.cB[104];
                    targetCurve9[6] = (int)((sourceCurve.cB[112] * 0.211110730195986) + (sourceCurve.cB[120] * 0.788889269804014));
                    targetCurve9[7] = sourceCurve.cB[128];
                    targetCurve9[8] = (int)((sourceCurve.cB[136] * 0.21111073019599) + (sourceCurve.cB[144] * 0.78888926980401));
                    targetCurve21[0] = sourceCurve.cB[0];
                    targetCurve21[1] = sourceCurve.cB[8];
                    targetCurve21[2] = sourceCurve.cB[16];
                    targetCurve21[3] = sourceCurve.cB[24];
                    targetCurve21[4] = sourceCurve.cB[32];
                    targetCurve21[5] = sourceCurve.cB[40];
                    targetCurve21[6] = sourceCurve.cB[48];
                    targetCurve21[7] = sourceCurve.cB[56];
                    targetCurve21[8] = sourceCurve.cB[64];
                    targetCurve21[9] = sourceCurve.cB[72];
                    targetCurve21[10] = sourceCurve.cB[80];
                    targetCurve21[11] = sourceCurve.cB[88];
                    targetCurve21[12] = sourceCurve.cB[96];
                    targetCurve21[13] = sourceCurve.cB[104];
                    targetCurve21[14] = sourceCurve.cB[112];
                    targetCurve21[15] = sourceCurve.cB[120];
                    targetCurve21[16] = sourceCurve.cB[128];
                    targetCurve21[17] = sourceCurve.cB[136];
                    targetCurve21[18] = sourceCurve.cB[144];
                    targetCurve21[19] = sourceCurve.cB[152];
                    targetCurve21[20] = sourceCurve.cB[160];
                }
                else
                {
                    // Not a 21-point pattern: the nine values are read directly, including indices
                    // 70, 94, 118 and 142, which lie between the third-octave points.
                    targetCurve9[0] = sourceCurve.cB[32];
                    targetCurve9[1] = sourceCurve.cB[56];
                    targetCurve9[2] = sourceCurve.cB[70];
                    targetCurve9[3] = sourceCurve.cB[80];
                    targetCurve9[4] = sourceCurve.cB[94];
                    targetCurve9[5] = sourceCurve.cB[104];
                    targetCurve9[6] = sourceCurve.cB[118];
                    targetCurve9[7] = sourceCurve.cB[128];
                    targetCurve9[8] = sourceCurve.cB[142];
                    // The result is provisionally true. It goes back to false below when the curve
                    // is not an 11-point pattern and the 21-point array is filled.
                    isNotReProjected = true;
                    // For an 11-point curve the 21-point array is left untouched, so it keeps
                    // whatever the caller put in, which Apply sets to DslUndefined.
                    if (!CurveHelpers.CurveIs11PointIn161PointCurve(sourceCurve))
                    {
                        targetCurve21[0] = sourceCurve.cB[0];
                        targetCurve21[1] = sourceCurve.cB[8];
                        targetCurve21[2] = sourceCurve.cB[16];
                        targetCurve21[3] = sourceCurve.cB[24];
                        targetCurve21[4] = sourceCurve.cB[32];
                        targetCurve21[5] = sourceCurve.cB[40];
                        targetCurve21[6] = sourceCurve.cB[48];
                        targetCurve21[7] = sourceCurve.cB[56];
                        targetCurve21[8] = sourceCurve.cB[64];
                        targetCurve21[9] = sourceCurve.cB[72];
                        targetCurve21[10] = sourceCurve.cB[80];
                        targetCurve21[11] = sourceCurve.cB[88];
                        targetCurve21[12] = sourceCurve.cB[96];
                        targetCurve21[13] = sourceCurve.cB[104];
                        targetCurve21[14] = sourceCurve.cB[112];
                        targetCurve21[15] = sourceCurve.cB[120];
                        targetCurve21[16] = sourceCurve.cB[128];
                        targetCurve21[17] = sourceCurve.cB[136];
                        targetCurve21[18] = sourceCurve.cB[144];
                        targetCurve21[19] = sourceCurve.cB[152];
                        targetCurve21[20] = sourceCurve.cB[160];
                        isNotReProjected = false;
                    }
                }
            }
            else
            {
                // R21 source: the same mapping as the 21-point R161 branch, with R21 index k in
                // place of R161 index 8k.
                targetCurve9[0] = sourceCurve.cB[4];
                targetCurve9[1] = sourceCurve.cB[7];
                targetCurve9[2] = (int)((sourceCurve.cB[8] * 0.270157836661812) + (sourceCurve.cB[9] * 0.729842163338188));
                targetCurve9[3] = sourceCurve.cB[10];
                targetCurve9[4] = (int)((sourceCurve.cB[11] * 0.261437660063739) + (sourceCurve.cB[12] * 0.738562339936261));
                targetCurve9[5] = sourceCurve.cB[13];
                targetCurve9[6] = (int)((sourceCurve.cB[14] * 0.211110730195986) + (sourceCurve.cB[15] * 0.788889269804014));
                targetCurve9[7] = sourceCurve.cB[16];
                targetCurve9[8] = (int)((sourceCurve.cB[17] * 0.21111073019599) + (sourceCurve.cB[18] * 0.78888926980401));
                targetCurve21[0] = sourceCurve.cB[0];
                targetCurve21[1] = sourceCurve.cB[1];
                targetCurve21[2] = sourceCurve.cB[2];
                targetCurve21[3] = sourceCurve.cB[3];
                targetCurve21[4] = sourceCurve.cB[4];
                targetCurve21[5] = sourceCurve.cB[5];
                targetCurve21[6] = sourceCurve.cB[6];
                targetCurve21[7] = sourceCurve.cB[7];
                targetCurve21[8] = sourceCurve.cB[8];
                targetCurve21[9] = sourceCurve.cB[9];
                targetCurve21[10] = sourceCurve.cB[10];
                targetCurve21[11] = sourceCurve.cB[11];
                targetCurve21[12] = sourceCurve.cB[12];
                targetCurve21[13] = sourceCurve.cB[13];
                targetCurve21[14] = sourceCurve.cB[14];
                targetCurve21[15] = sourceCurve.cB[15];
                targetCurve21[16] = sourceCurve.cB[16];
                targetCurve21[17] = sourceCurve.cB[17];
                targetCurve21[18] = sourceCurve.cB[18];
                targetCurve21[19] = sourceCurve.cB[19];
                targetCurve21[20] = sourceCurve.cB[20];
            }

            // Apply uses this flag to choose between the 9-point array with Audiometric9Point and
            // the 21-point array with Thirdoctave21Point.
            return isNotReProjected;
        }

        /// <summary>
        /// Puts a 21-point REUG or RECD onto the order of Dsl21 by passing it through the 24-point
        /// ANSI grid. Every Dsl21 frequency occurs in ansiFrequencies, so every output slot is
        /// written.
        /// </summary>
        private int[] TransformR21ToDsl21(int[] reugLeft)
        {
            // The input must have at least as many elements as an R21 curve has points; missing
            // entries cause an index error.
            Curve reugLeftCurve = new Curve(CurveTypes.Resolution.R21);
            for (int i = 0; i < reugLeftCurve.cB.FftPoints.Length; i++)
            {
                reugLeftCurve.cB.FftPoints[i] = reugLeft[i];
            }

            int[] reug = new int[DslCurveLength21];
            IntVector24 reugLeft24 = new IntVector24();
            // The 24-point vector starts at the undefined value times ten, so any point the
            // conversion does not set reads as -327670.
            InitializeVector24(reugLeft24);
            CurveHelpers.ConvertR21ToR24(reugLeftCurve, reugLeft24);

            // Copies each ANSI point whose frequency is also in Dsl21, so 125, 160 and 10000 Hz
            // are dropped.
            for (int i = 0; i < ansiFrequencies.Length; ++i)
            {
                for (int j = 0; j < Dsl21.Length; ++j)
                {
                    if (ansiFrequencies[i] == Dsl21[j])
                    {
                        reug[j] = reugLeft24[i];
                    }
                }
            }

            return reug;

        }
        
        private static bool Is11PointCurve(Curve curve)
        {
            if (CurveTypes.Resolution.R161 == curve.Resolution)
            {
                for (int i = 0; i < curve.cB.Length; i++)
                {
                    switch (i)
                    {
                        case 8:
                        case 32:
                        case 56:
                        case 70:
                        case 80:
                        case 94:
                        case 104:
                        case 118:
                        case 128:
                        case 142:
                        case 152:
                        { 
                            break;
                        }
                        default:
                        {
                            if (curve.cB.FftPoints[i] != DSLTargetRule.DslUndefined)
                            {
                                return false;
                            }
                            break;
                        }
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
        /// Returns the target capability for this target. Added due to consistensy. Alway returns true.  
        /// </summary>
        public static bool? CanPredictReug { get { return true; } }

        /// <summary>
        /// Returns the target capability for this target. Added due to consistensy. Alway returns true.  
        /// </summary>
        public static bool? CanPredictRecdh { get { return true; } }

        /// <summary>
        /// Returns the target capability for this target. Added due to consistensy. Alway returns true.  
        /// </summary>
        public static bool? CanPredictRecdt { get { return true; } }

        /// <summary>
        /// Returns the target capability for this target. Added due to consistensy. Alway returns true.  
        /// </summary>
        public static bool? CanPredictMle { get { return true; } }

        /// <summary>
        /// Returns the target capability for this target. Added due to consistensy. Alway returns true.  
        /// </summary>
        public static bool? SupportsVocalEffort { get { return true; } }

        /// <summary>
        /// Returns true if this targetRule is available 
        /// </summary>
        public static bool? IsAvailable { get { return true; } }
        
        /// <summary>
        /// This property retrieves the version of the target rule library
        /// </summary>
        public static SerializableVersion GetTargetVersionNumber { get { return (SerializableVersion)new Version((int)libraryVersion.major, (int)libraryVersion.minor, 0, 0); } }       

        /// <summary>
        /// Name is the label given to the base constructor.
        /// </summary>
        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        /// Every flag is a nullable static that always returns true, so the casts to bool never
        /// meet null. The version comes from the library loaded in the constructor.
        /// </summary>
        public override TargetRulesCapability GetCapabilities()
        {
            return new TargetRulesCapability
            {
                IsAvailable = (bool)IsAvailable,
                CanPredictReug = (bool)CanPredictReug,
                CanPredictRecdh = (bool)CanPredictRecdh,
                CanPredictRecdt = (bool)CanPredictRecdt,
                CanPredictMle = (bool)CanPredictMle,
                SupportsVocalEffort = (bool)SupportsVocalEffort,
                TargetVersion = GetTargetVersionNumber,
                TargetName = GetName(),
            };
        }

        /// <summary>
        /// Asks the library for a predicted REUG with no audiogram, no input level and a level of
        /// DslUndefined. Thresholds, UCL, bone conduction, REUG, RECD, redd and nHl2eHl are left at
        /// zero, not DslUndefined.
        /// </summary>
        public override Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
        {
            var htlCurves = new Dictionary<Ear, int[]>();
            var uclCurves = new Dictionary<Ear, int[]>();
            var bctCurves = new Dictionary<Ear, int[]>();
            var reugCurves = new Dictionary<Ear, int[]>();
            var recdCurves = new Dictionary<Ear, int[]>();
            var inputLevels = new Dictionary<Ear, DSLElement[]>();

            bool anyInputLevel = false;
            foreach (Ear ear in Types.EarValues)
            {
                htlCurves[ear] = new int[DslCurveLength];
                uclCurves[ear] = new int[DslCurveLength];
                bctCurves[ear] = new int[DslCurveLength];
                reugCurves[ear] = new int[DslCurveLength21];
                recdCurves[ear] = new int[DslCurveLength21];
                inputLevels[ear] = new DSLElement[DslCurveLength21];
                

                // Input levels are all DslUndefined at the R21 frequencies, and anyInputLevel is
                // false.
                foreach (CurveTypes.R21 freq in Enum.GetValues(typeof(CurveTypes.R21)))
                {
                    inputLevels[ear][((int)freq)].Freq = (Int16)CurveTypes.R21toFrequency(freq);
                    inputLevels[ear][((int)freq)].Level = DSLTargetRule.DslUndefined;
                }
            }

            var redd = new int[DslCurveLength];
            var nHl2eHl = new int[DslCurveLength];
            Types.FittingMode fittingMode = Types.FittingMode.RealEar;

            // Built as a RealEar fitting, so the REUG transform and format are used, with the
            // fitting's style, vent and orientation.
            DSLTargetRule.InputParams DslInput = SetupInputParamsDsl(CalculationType.Targets, SignalType.Esspn, fittingMode, fittingDetails);

            // The age is recomputed here by the same rule SetupInputParamsDsl uses.
            DateTime bDay = GetCurrentBirthdate(fittingDetails);
            DateTime today = DateTime.Now;
            DslInput.age_mo = ((today.Year - bDay.Year) * 12 + today.Month - bDay.Month);
            if ((today.Day - bDay.Day) < 0)
            {
                DslInput.age_mo -= 1;
            }

            int[] target_cB_ = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr targetGains_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(target_cB_.Length) * target_cB_.Length);
            Marshal.Copy(target_cB_, 0, targetGains_cB_, target_cB_.Length);

            int[] ucl = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr uclPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(ucl.Length) * ucl.Length);
            Marshal.Copy(ucl, 0, uclPtr, ucl.Length);

            int[] recd = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr recdPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recd.Length) * recd.Length);
            Marshal.Copy(recd, 0, recdPtr, recd.Length);

            int[] reug = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr reugPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reug.Length) * reug.Length);
            Marshal.Copy(reug, 0, reugPtr, reug.Length);

            int[] adultCurve = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr adultEquivalentHlBuffer_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultCurve.Length) * adultCurve.Length);
            Marshal.Copy(adultCurve, 0, adultEquivalentHlBuffer_cB_, adultCurve.Length);

            // The status code of this call is not checked. Only the REUG buffer is read back
            // afterwards.
            ComputeTarget(DSLTargetRule.DslUndefined, inputLevels[Ear.Left], inputLevels[Ear.Right], anyInputLevel, DslInput, htlCurves[Ear.Left], htlCurves[Ear.Right], uclCurves[Ear.Left], uclCurves[Ear.Right], bctCurves[Ear.Left], bctCurves[Ear.Right], reugCurves[Ear.Left], reugCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, recdCurves[Ear.Left], recdCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, redd, nHl2eHl, ref targetGains_cB_, ref uclPtr, ref recdPtr, ref reugPtr, ref adultEquivalentHlBuffer_cB_);

            Marshal.Copy(reugPtr, reug, 0, reug.Length);

            Marshal.FreeCoTaskMem(targetGains_cB_);
            Marshal.FreeCoTaskMem(uclPtr);
            Marshal.FreeCoTaskMem(recdPtr);
            Marshal.FreeCoTaskMem(reugPtr);
            Marshal.FreeCoTaskMem(adultEquivalentHlBuffer_cB_);

            Curve predictedCurve = new Curve(CurveTypes.Resolution.R21);
            for (int i = 0; i < DslCurveLength21; ++i)
            {
                // Reads offset 0 of each interleaved pair (index i * 2) and turns out-of-range
                // values into DslUndefined.
                predictedCurve.cB.FftPoints[i] = ConvertDslUndefinedCbValues(reug[(i * 2)]);
            }
            return predictedCurve;
        }

        /// <summary>
        /// Asks the library for a predicted RECD with empty audiogram and input data. The
        /// parameters are built here rather than by SetupInputParamsDsl: monaural, linear, one
        /// channel, quiet program, RECD transform, speech signal. Only the RECD buffer is read
        /// back.
        /// </summary>
        public override Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            Curve predictedCurve = new Curve(CurveTypes.Resolution.R21);
            var htlCurves = new Dictionary<Ear, int[]>();
            var uclCurves = new Dictionary<Ear, int[]>();
            var bctCurves = new Dictionary<Ear, int[]>();
            var reugCurves = new Dictionary<Ear, int[]>();
            var recdCurves = new Dictionary<Ear, int[]>();
            var inputLevels = new Dictionary<Ear, DSLElement[]>();

            bool anyInputLevel = false;
            foreach (Ear ear in Types.EarValues)
            {
                htlCurves[ear] = new int[DslCurveLength];
                uclCurves[ear] = new int[DslCurveLength];
                bctCurves[ear] = new int[DslCurveLength];
                reugCurves[ear] = new int[DslCurveLength21];
                recdCurves[ear] = new int[DslCurveLength21];
                inputLevels[ear] = new DSLElement[DslCurveLength21];

                // Unlike GetPredictedReug, the REUG and RECD inputs here are explicitly
                // DslUndefined, and so are the redd and nHl2eHl arrays below.
                foreach (CurveTypes.R21 freq in Enum.GetValues(typeof(CurveTypes.R21)))
                {
                    reugCurves[ear][(int)freq] = DslUndefined;
                    recdCurves[ear][(int)freq] = DslUndefined;
                    inputLevels[ear][((int)freq)].Freq = (Int16)CurveTypes.R21toFrequency(freq);
                    inputLevels[ear][((int)freq)].Level = DSLTargetRule.DslUndefined;
                }
            }

            var redd = new int[DslCurveLength];
            var nHl2eHl = new int[DslCurveLength];
            for (int i = 0; i < DslCurveLength; ++i)
            {
                redd[i] = DslUndefined;
                nHl2eHl[i] = DslUndefined;
            }

            DSLTargetRule.InputParams DslInput = new InputParams();
            // Only a verification purpose asks the library to report the RECD for assessment.
            DslInput.reportRecdForAssessment = (recdPurpose == RecdPurpose.Verification) ? true : false;
            DslInput.aurality = Aurality.Monaural;
            DslInput.circuit = CompressionType.Linear;
            DslInput.client = fittingDetails.DslClientType;
            DslInput.compressionChannels = 1;
            DslInput.environment = DslProgramType.Quiet_1;
            DslInput.mold = fittingDetails.DslHearingAidType;
            DslInput.recdAcousticTransformProcedure = (AcousticTransformProcedure)(int)(fittingDetails.DslRecdType + 1);
            DslInput.acousticTransform = AcousticTransform.Recd;
            DslInput.reugAcousticTransformProcedure = (AcousticTransformProcedure)(int)(fittingDetails.DslReugOrientation + 5);
            DslInput.transducer = fittingDetails.CurrentTransducer;
            DslInput.venting = fittingDetails.DslVentingType;
            DslInput.verificationFormat = DslVerificationFormat.ERG_TYPICAL_ClosedWithReug;
            DslInput.verificationSignal = VerificationSignal.Speech;
            DslInput.client = fittingDetails.DslClientType;

            DateTime bDay = GetCurrentBirthdate(fittingDetails);
            DateTime today = DateTime.Now;
            DslInput.age_mo = ((today.Year - bDay.Year) * 12 + today.Month - bDay.Month);
            if ((today.Day - bDay.Day) < 0)
            {
                DslInput.age_mo -= 1;
            }

            int[] target_cB_ = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr targetGains_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(target_cB_.Length) * target_cB_.Length);
            Marshal.Copy(target_cB_, 0, targetGains_cB_, target_cB_.Length);

            int[] ucl = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr uclPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(ucl.Length) * ucl.Length);
            Marshal.Copy(ucl, 0, uclPtr, ucl.Length);

            int[] recd = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr recdPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(recd.Length) * recd.Length);
            Marshal.Copy(recd, 0, recdPtr, recd.Length);

            int[] reug = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr reugPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(reug.Length) * reug.Length);
            Marshal.Copy(reug, 0, reugPtr, reug.Length);

            int[] adultCurve = new int[DslCurveLength21 * Types.EarValues.Count];
            IntPtr adultEquivalentHlBuffer_cB_ = Marshal.AllocCoTaskMem(Marshal.SizeOf<int>(adultCurve.Length) * adultCurve.Length);
            Marshal.Copy(adultCurve, 0, adultEquivalentHlBuffer_cB_, adultCurve.Length);

            // The status code of this call is not checked.
            ComputeTarget(DSLTargetRule.DslUndefined, inputLevels[Ear.Left], inputLevels[Ear.Right], anyInputLevel, DslInput, htlCurves[Ear.Left], htlCurves[Ear.Right], uclCurves[Ear.Left], uclCurves[Ear.Right], bctCurves[Ear.Left], bctCurves[Ear.Right], reugCurves[Ear.Left], reugCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, recdCurves[Ear.Left], recdCurves[Ear.Right], InputResolution.Thirdoctave21Point, InputResolution.Thirdoctave21Point, redd, nHl2eHl, ref targetGains_cB_, ref uclPtr, ref recdPtr, ref reugPtr, ref adultEquivalentHlBuffer_cB_);


            Marshal.Copy(recdPtr, recd, 0, recd.Length);

            // Every value is range-checked; values above 9990 are logged before becoming
            // DslUndefined.
            for (int i = 0; i < recd.Length; i++)
            {
                recd[i] = ConvertDslUndefinedCbValues(recd[i]);
            }

            Marshal.FreeCoTaskMem(targetGains_cB_);
            Marshal.FreeCoTaskMem(uclPtr);
            Marshal.FreeCoTaskMem(recdPtr);
            Marshal.FreeCoTaskMem(reugPtr);
            Marshal.FreeCoTaskMem(adultEquivalentHlBuffer_cB_);

            // Takes offset 0 of each interleaved pair. These values have already been converted,
            // so the second conversion leaves them unchanged.
            for (int i = 0; i < DslCurveLength21; ++i)
            {
                predictedCurve.cB.FftPoints[i] = ConvertDslUndefinedCbValues(recd[(i * 2)]);
            }
            return predictedCurve;
        }

        /// <summary>
        /// Values outside -9990 to 9990 become DslUndefined. Only values above 9990 are logged; low
        /// values such as DslUndefined itself pass quietly. For example, 9990 is kept, 12000 is
        /// logged and returns -32767, and -32767 returns -32767 without a log.
        /// </summary>
        private int ConvertDslUndefinedCbValues(int cb)
        {
            if (cb < -9990 || cb > 9990)
            {
                if (cb > 9990) // A too high value is reported as an error from the DSL.
                    OdsTrace.Instance.WriteError($"DSL target rule returned invalid result: {cb.ToString()} cB. Converts to UndefInt32");
                return DSLTargetRule.DslUndefined;
            }
            else
            {
                return cb;
            }
        }

        /// <summary>
        /// True for calibration tones, LR pink noise and white noise, the same types
        /// SetupInputParamsDsl maps to PureTone. Apply discards any supplied spectrum for these
        /// record signal types.
        /// </summary>
        private static bool isSignalTypePureTone(SignalType signalType)
        {
            bool data = false;

            switch (signalType)
            {
                case SignalType.Calibrationtones:
                case SignalType.LrPinknoise:
                case SignalType.Whitenoise:
                {
                    data = true;
                    break;
                }
                default:
                {
                    data = false;
                    break;
                }
            }
            return data;
        }

        private int[] GetPredictedRecd9(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            var predictedCurve = GetPredictedRecd(fittingDetails, recdPurpose);

            return new int[]
            {
                predictedCurve.cB[4],
                predictedCurve.cB[7],
                (int)((predictedCurve.cB[8] * 0.270157836661812) + (predictedCurve.cB[9] * 0.729842163338188)),
                predictedCurve.cB[10],
                (int)((predictedCurve.cB[11] * 0.261437660063739) + (predictedCurve.cB[12] * 0.738562339936261)),
                predictedCurve.cB[13],
                (int)((predictedCurve.cB[14] * 0.211110730195986) + (predictedCurve.cB[15] * 0.788889269804014)),
                predictedCurve.cB[16],
                (int)((predictedCurve.cB[17] * 0.21111073019599) + (predictedCurve.cB[18] * 0.78888926980401))
            };
        }

        private int[] GetPredictedRecd19(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            var predictedCurve = GetPredictedRecd(fittingDetails, recdPurpose).cB.FftPoints;

            var cB19Points = new int[19];

            for (int i = 0; i < 19; i++)
            {
                cB19Points[i] = predictedCurve[i + 1];
            }

            return cB19Points;
        }

        /// <summary>
        /// Gets the microphone location effect for the fitting's hearing aid style straight from
        /// the library, with no prior ComputeTarget call. The status code of
        /// report_mic_location_effect is not checked.
        /// </summary>
        public override Curve GetMle(FittingDetailsSettings fittingDetails)
        {
            DSLElement[] mle = new DSLElement[DslCurveLength21];
            Curve mleCurve = new Curve(CurveTypes.Resolution.R21);
            DSLTargetRule.report_mic_location_effect(mle, (int)fittingDetails.DslHearingAidType);

            for (int i = 0; i < mleCurve.cB.Length; i++)
            {
                // Each defined level is converted by RemMath.NaldBTocB; undefined levels stay
                // DslUndefined. The loop runs over the 21 points of the R21 curve, matching the
                // array length.
                mleCurve.cB[i] = (mle[i].Level != DslUndefined) ? RemMath.NaldBTocB((double)(mle[i].Level)) : DslUndefined;
            }
            return mleCurve;
        }
    }
}
