/*
 * Turns print-layout placeholders for real-ear measurement reports into display strings. GetValue
 * reads a Key attribute and, where needed, ear, test type, curve index, frequency and target type,
 * then returns one string, or an empty string when there is nothing to show. Measurement records
 * and the audiogram are pulled lazily from the action sequence assigned to Data, cloned, converted
 * and cached per ear; assigning a different sequence clears every cache. Levels are kept as
 * integers ten times the shown unit, with InvalidValue marking a missing point, and cBTodB rounds
 * them to whole units only at the end. The four view objects set through IViewOptionEx.ViewOptions
 * drive HL/SPL conversion, A-weighting, colours and curve visibility, so they must be assigned
 * before GetValue runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Collections;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.RemHit;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using static BriteMex.Plugin.Rem.Data.Storage;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using TCouplerType = BriteMex.Data.RemHit.RemHit200.TCouplerType;
using TFittingRule = BriteMex.Data.RemHit.RemHit200.TFittingRule;
using GraphType = BriteMex.Plugin.Shared.Vsm.Types.GraphType;
using AudiogramCurveType = BriteMex.Plugin.Shared.Vsm.Types.AudiogramCurveType;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
    /// <summary>
    /// One instance serves many GetValue calls for the same Data sequence. The per-ear Record
    /// caches, the audiogram cache and the Recd curves are kept between calls and rebuilt only
    /// after Data changes.
    /// </summary>
    internal class KeyValueProvider : IKeyValueProvider, IViewOptionEx
    {
        /// <summary>
        /// Each member name is the literal text accepted in the Key attribute, parsed by
        /// Utility.GetEnum, and SupportedKeys publishes these same names. Renaming a member
        /// therefore changes the key text that layouts must use.
        /// </summary>
        private enum ValueKeys
        {
            OnTarget,
            Response,
            Target,
            SII,
            Comment,
            UserComment,
            FittingRule,
            RMS,
            HLAudio,
            SPLTres,
            Delta,
            UCL,
            HTL,
            NRLegend,
            DataFormat,
            REMDate,
            Recd,
            UsedRecd,
            CouplerDate,
            CouplerType,
            RecdCouplerType,
            CouplerFittingUsed,
            CouplerFittingUsedForCurve,
            CurveColor,
            ForegroundForCurveColor,
        }

        /// <summary>
        /// Names are parsed from the Frequency attribute. FrequencyValueFromEnum maps every member
        /// except rms to hertz. calcLevelForR21 answers rms with null, while FrequencyValueFromEnum
        /// throws for it.
        /// </summary>
        private enum Frequencies
        {
            f_125_Hz,
            f_250_Hz,
            f_500_Hz,
            f_750_Hz,
            f1000_Hz,
            f1500_Hz,
            f2000_Hz,
            f3000_Hz,
            f4000_Hz,
            f6000_Hz,
            f8000_Hz,
            rms
        }

        /// <summary>
        /// Parsed from the TargetType attribute. It picks both the measured curve, through
        /// GetCurveTypeFromTarget, and the target curve, through GetTarget, that a table cell
        /// compares.
        /// </summary>
        private enum TargetType
        {
            AR,
            AG,
            IG
        }

        /// <summary>
        /// Marker for a missing point in curves, levels and rule codes. checkValue and the direct
        /// comparisons treat it as no value, and Subtract copies it into result points.
        /// </summary>
        private const int InvalidValue = -32767;

        /// <summary>
        /// Assigned only through the Data property, whose setter also drops every cache derived
        /// from it.
        /// </summary>
        private IEnumerable<IAction> data;
        // data variables Recd channel left
        private Curve recdCurveLeft;
        // data variables Recd channel right
        private Curve recdCurveRight;

        /// <summary>
        /// These four fields are null until the ViewOptions setter runs. remView supplies
        /// FittingMode and curve colours; the other three supply scale, weighting and visibility
        /// for the Aided, FreeStyle and NoiseReduction test types.
        /// </summary>
        private RemView remView;
        private RearView rearView;
        private FreeStyleView freeStyleView;
        private NoiseReductionView noiseReductionView;
        /// <summary>
        /// Type names in the same order as the ViewOptions array: Rear, NoiseReduction, FreeStyle,
        /// RemPlugin.
        /// </summary>
        string[] optionTypes = { "BriteMex.Plugin.Rem.Rear",
                                     "BriteMex.Plugin.Rem.NoiseReduction",
                                     "BriteMex.Plugin.Rem.FreeStyle",
                                     "BriteMex.Plugin.Rem.RemPlugin",
                                     };

        /// <summary>
        /// Shared calculator that GetNRLegend uses to compare the output curves of two entries.
        /// </summary>
        private RMS rms = new RMS();

        /// <summary>
        /// Gives the hertz value of a table column, used to index curves and for HL/SPL and
        /// A-weighting lookups. rms is the only member without a frequency and throws
        /// ArgumentOutOfRangeException here.
        /// </summary>
        private int FrequencyValueFromEnum(Frequencies enumfreq)
        {
            switch (enumfreq)
            {
                case Frequencies.f_125_Hz:
                    return 125;
                case Frequencies.f_250_Hz:
                    return 250;
                case Frequencies.f_500_Hz:
                    return 500;
                case Frequencies.f_750_Hz:
                    return 750;
                case Frequencies.f1000_Hz:
                    return 1000;
                case Frequencies.f1500_Hz:
                    return 1500;
                case Frequencies.f2000_Hz:
                    return 2000;
                case Frequencies.f3000_Hz:
                    return 3000;
                case Frequencies.f4000_Hz:
                    return 4000;
                case Frequencies.f6000_Hz:
                    return 6000;
                case Frequencies.f8000_Hz:
                    return 8000;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected value");
            }
        }

        /// <summary>
        /// Setting a different sequence reference clears both measurement caches, the audiogram
        /// cache and both Recd curves, so the next GetValue rebuilds them. Assigning the same
        /// reference keeps the caches, so changes made inside an unchanged sequence are not seen.
        /// </summary>
        public IEnumerable<IAction> Data
        {
            get { return this.data; }
            set
            {
                if (this.data != value)
                {
                    this.data = value;
                    this.remMeasurementDataCacheLeft = null;
                    this.remMeasurementDataCacheRight = null;
                    this.audiogramCache = null;
                    this.recdCurveLeft = null;
                    this.recdCurveRight = null;
                }
            }
        }

        /// <summary>
        /// Each case fetches raw values through the helpers below and applies any HL/SPL or
        /// weighting conversion while the value is still in stored units. Only then does it round
        /// to whole units with cBTodB. An empty string stands for missing data, an invalid point or
        /// a key with no case.
        /// </summary>
        public string GetValue(string[,] valueKeys)
        {
            ValueKeys key = Utility.GetEnum<ValueKeys>(Utility.GetAttribute("Key", valueKeys));
            EarStates earState = 0x00;
            string earState_str = Utility.GetAttribute("EarStates", valueKeys);
            if (earState_str != "")
            {
                earState = Utility.GetEnum<EarStates>(earState_str);
            }
            TestType testType = TestType.Aided;
            int curveIndex = -1;
            // int.TryParse writes 0 into curveIndex when the attribute is missing or not a number,
            // so the -1 above never survives and curve 0 is the default.
            int.TryParse(Utility.GetAttribute("CurveIndex", valueKeys), out curveIndex);
            // A missing or empty TestType attribute means Aided; only non-empty text is parsed.
            string testType_str = Utility.GetAttribute("TestType", valueKeys);
            if (testType_str == "" || testType_str == null)
                testType_str = "Aided";
            else
                testType = Utility.GetEnum<TestType>(testType_str);
            
            switch (key)
            {
                // Both target and response must exist and be valid. Each is rounded to whole units
                // first and subtracted afterwards: a response of 653 and a target of 600 become 65
                // and 60, giving 5. The target always comes from the Aided entries, while the
                // response uses the requested test type. remView.FittingMode filters out records
                // made in another fitting mode.
                case ValueKeys.OnTarget:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        int? target = GetTarget(targetType, earState, freq, curveIndex, remView.FittingMode);
                        int? result = GetLeveldB(testType, earState, freq, GetCurveTypeFromTarget(targetType), curveIndex, remView.FittingMode);
                        
                        if ((result == InvalidValue)
                            || (target == InvalidValue)
                            || (!result.HasValue || !target.HasValue))
                        {
                            return string.Empty;
                        }
                        
                        result = cBTodB(result);
                        target = cBTodB(target);
                        
                        int? onTarget = result - target;
                        return onTarget.ToString();
                    }
                // Reads the measured curve that matches the target type, at the requested
                // frequency and curve index.
                case ValueKeys.Response:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        StorageCurveType storageCurveType = GetCurveTypeFromTarget(targetType);
                        int? result = GetLeveldB(testType, earState, freq, storageCurveType, curveIndex, remView.FittingMode);
                        if (result.HasValue && checkValue(result))
                        {
                            // Measured values are displayed HL When displaying SPL (NR, FS and REAR)
                            if ((((testType == TestType.Aided) && rearView.ViewModeScale == GraphType.SPL)
                                || ((testType == TestType.FreeStyle) && freeStyleView.ViewModeScale == GraphType.SPL
                                    || (testType == TestType.NoiseReduction) && noiseReductionView.ViewModeScale == GraphType.SPL))
                                && targetType == TargetType.AR)
                            {
                                // The conversion runs only for the AR target type, and only when
                                // the graph for the current test type is in SPL (the rear view
                                // stands for Aided). It works on the stored value, before
                                // rounding.
                                result = Logic.DspLibrary.HlSplConversion.Instance.SPL2HL(FrequencyValueFromEnum(freq), result.Value, Types.ToEar(earState));
                            }
                            // For free-style tests with A-weighting, the frequency's correction is
                            // multiplied by ten to match the stored units and truncated toward
                            // zero before it is added. For example, a correction of -3.25 adds
                            // -32.
                            if ((testType == TestType.FreeStyle) && freeStyleView.UseFrequencyWeighting == Types.FrequencyWeighting.A)
                            {
                                result += (int)(10.0 * RemMath.AWeightingCorrection(FrequencyValueFromEnum(freq)));
                            }
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }
                        
                        return string.Empty;
                    }
                // Unlike Response, only the rear view's scale decides the SPL-to-HL conversion
                // here, whatever the test type. The target itself always comes from the Aided
                // entries.
                case ValueKeys.Target:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        int? result = GetTarget(targetType, earState, freq, curveIndex, remView.FittingMode);
                        if (result.HasValue && checkValue(result))
                        {
                            if (rearView.ViewModeScale == GraphType.SPL && targetType == TargetType.AR)
                            {
                                result = Logic.DspLibrary.HlSplConversion.Instance.SPL2HL(FrequencyValueFromEnum(freq), result.Value, Types.ToEar(earState));
                            }
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }
                        
                        return string.Empty;
                    }
                // GetSSI returns the entry's SII fraction, shown as a percentage rounded half up:
                // 0.456 gives (int)(45.6 + 0.5) = 46%. Square brackets mark a binaural
                // measurement, and a stored InvalidValue prints a dash instead of a number.
                case ValueKeys.SII:
                    {
                        double? sii = GetSSI(testType, earState, curveIndex);
                        if (sii.HasValue)
                        {
                            if (sii != InvalidValue)
                            {
                                string start = "";
                                string trailingSign = "";
                                if (IsBinaural(testType, earState, curveIndex))
                                {
                                    start = "[";
                                    trailingSign = "]";
                                }
                                return StringResource.StrSii + ": " + start + (int)(sii * 100 + 0.5) + "%" + trailingSign;
                            }
                            else
                            {
                                return StringResource.StrSii + ": " + "-";
                            }
                        }
                        return string.Empty;
                    }
                // Returned as HTML colour text. GetCurveColor falls back to white for a missing or
                // hidden curve.
                case ValueKeys.CurveColor:
                    {
                        return ColorTranslator.ToHtml(GetCurveColor(testType, earState, curveIndex));
                    }
                // Text drawn on top of a curve colour gets whichever of black or white
                // Coloring.GetBlackOrWhite picks for that colour.
                case ValueKeys.ForegroundForCurveColor:
                    {
                        return ColorTranslator.ToHtml(Coloring.GetBlackOrWhite(GetCurveColor(testType, earState, curveIndex)));
                    }
                // A-weighting changes only free-style comments; every other test type gets the
                // unweighted format.
                case ValueKeys.Comment:
                    {
                        if (testType == TestType.FreeStyle)
                        {
                            return GetComment(testType, earState, curveIndex, freeStyleView.UseFrequencyWeighting);
                        }
                        else
                        {
                            return GetComment(testType, earState, curveIndex, Types.FrequencyWeighting.None);
                        }
                    }
                case ValueKeys.UserComment:
                    {
                        return GetUserComment(testType, earState, curveIndex); ;
                    }
                // Empty unless both this curve and the next index exist; see GetNRLegend.
                case ValueKeys.NRLegend:
                    {
                        return GetNRLegend(testType, earState, curveIndex);
                    }
                // The weighting is A only for free-style tests with A selected, and only then is
                // the value computed from the target type's curve. Otherwise GetRmsValue returns
                // the record's measured level, so the target type only matters with A-weighting.
                case ValueKeys.RMS:
                    {
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        StorageCurveType storageCurveType = GetCurveTypeFromTarget(targetType);
                        Types.FrequencyWeighting frequencyWeighting = (testType == TestType.FreeStyle && freeStyleView.UseFrequencyWeighting == Types.FrequencyWeighting.A) ? freeStyleView.UseFrequencyWeighting : Types.FrequencyWeighting.None;
                        int? result = GetRmsValue(curveIndex, testType, earState, storageCurveType, frequencyWeighting, remView.FittingMode);
                        if (result.HasValue && checkValue(result))
                        {
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }
                        return string.Empty;
                    }
                // GetDeltaValue reports curves that cannot be subtracted as Int32.MinValue,
                // printed as the not-available text. Its other values are already whole units,
                // because Subtract rounds each point, so no cBTodB is applied here.
                case ValueKeys.Delta:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int? result = GetDeltaValue(curveIndex, testType, earState, freq, remView.FittingMode);
                        if (result.HasValue && result == Int32.MinValue)
                        {
                            return StringResource.strNA;
                        }
                        if (result.HasValue && checkValue(result))
                            return result.Value.ToString();

                        return string.Empty;
                    }
                // Hearing level from the audiogram, converted to SPL for the ear by GetSPLValue
                // and then rounded.
                case ValueKeys.SPLTres:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int? result = GetSPLValue(earState, freq);
                        if (result.HasValue && checkValue(result))
                        {
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }

                        return string.Empty;
                    }
                // Hearing level at the exact column frequency, rounded, with no scale conversion.
                case ValueKeys.HLAudio:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int? result = GetHLValue(earState, freq);
                        if (result.HasValue && checkValue(result))
                        {
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }

                        return string.Empty;
                    }
                // Uses the same hearing level as HLAudio, but converts it to SPL when the current
                // test type's graph is in HL, so the table shows the scale the graph does not.
                // DataFormat supplies the matching unit label. The parsed target type plays no
                // part in the result.
                case ValueKeys.HTL:
                    {
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int? result = GetHLValue(earState, freq);
                        if (result.HasValue && checkValue(result))
                        {
                            if (((testType == TestType.Aided) && rearView.ViewModeScale == GraphType.HL)
                                || ((testType == TestType.FreeStyle) && freeStyleView.ViewModeScale == GraphType.HL
                                    || (testType == TestType.NoiseReduction) && noiseReductionView.ViewModeScale == GraphType.HL))
                            {
                                result = Logic.DspLibrary.HlSplConversion.Instance.HL2SPL(FrequencyValueFromEnum(freq), result.Value, Types.ToEar(earState));
                            } 
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }
                        return string.Empty;
                    }
                // Same scale rule as HTL, applied to the uncomfortable level curve of the
                // audiogram.
                case ValueKeys.UCL:
                    {
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int? result = GetUCLValue(earState, freq);
                        if (result.HasValue && checkValue(result))
                        {
                            if (((testType == TestType.Aided) && rearView.ViewModeScale == GraphType.HL)
                                || ((testType == TestType.FreeStyle) && freeStyleView.ViewModeScale == GraphType.HL
                                    || (testType == TestType.NoiseReduction) && noiseReductionView.ViewModeScale == GraphType.HL))
                            {
                                result = Logic.DspLibrary.HlSplConversion.Instance.HL2SPL(FrequencyValueFromEnum(freq), result.Value, Types.ToEar(earState));
                            }
                            result = cBTodB(result);
                            return result.Value.ToString();
                        }

                        return string.Empty;
                    }

                // Label for the unit of the threshold cells: SPL when the test type's graph is in
                // HL, otherwise HL. This matches the conversions done in the HTL and UCL cases.
                case ValueKeys.DataFormat:
                    {
                        TargetType targetType = Utility.GetEnum<TargetType>(Utility.GetAttribute("TargetType", valueKeys));
                        if (((testType == TestType.Aided) && rearView.ViewModeScale == GraphType.HL)
                            || ((testType == TestType.FreeStyle) && freeStyleView.ViewModeScale == GraphType.HL
                                || (testType == TestType.NoiseReduction) && noiseReductionView.ViewModeScale == GraphType.HL))
                        {
                            return StringResource.strTableSPL;
                        }
                        return StringResource.strTableHL;
                    }
                // Newest entry time for the test type and ear; see GetREMMeasuredDate for the
                // fallback.
                case ValueKeys.REMDate:
                    {
                        return GetREMMeasuredDate(testType, earState);
                    }
                // CalcRecdValues builds the Recd curve once per ear, and it is kept until Data
                // changes. The value is read at the R11 position for the column frequency. Ear
                // states other than Left and Right print nothing.
                case ValueKeys.Recd:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        CurveTypes.R11 rcustom = CurveTypes.FrequencyToR11(FrequencyValueFromEnum(freq));
                        if (earState == EarStates.Left)
                        {
                            if (recdCurveLeft == null)
                                recdCurveLeft = CalcRecdValues(earState);
                            if (checkValue((int)recdCurveLeft.cB[rcustom]))
                            {
                                return cBTodB(recdCurveLeft.cB[rcustom]).ToString();
                            }
                        }
                        if (earState == EarStates.Right)
                        {
                            if (recdCurveRight == null)
                                recdCurveRight = CalcRecdValues(earState);
                            if (checkValue((int)recdCurveRight.cB[rcustom]))
                            {
                                return cBTodB(recdCurveRight.cB[rcustom]).ToString();
                            }
                        }
                        return string.Empty;
                    }
                // Reads the Recd curve stored on the ear's record, not the one computed from
                // coupler entries. GetUsedRecdValue returns InvalidValue when there is none,
                // giving an empty cell.
                case ValueKeys.UsedRecd:
                    {
                        Frequencies freq = Utility.GetEnum<Frequencies>(Utility.GetAttribute("Frequency", valueKeys));
                        int appliedRecdLevel = GetUsedRecdValue(earState, freq);
                        if (checkValue(appliedRecdLevel))
                        {
                           return cBTodB(appliedRecdLevel).ToString();
                        }
                        else
                            return string.Empty;
                    }
                // Coupler details are held per ear, so any ear state other than Left or Right
                // prints nothing. The same rule applies to the two cases that follow.
                case ValueKeys.CouplerDate:
                    {
                        if (earState == EarStates.Left || earState == EarStates.Right)
                            return GetCouplerDate(earState);
                        return string.Empty;
                    }
                case ValueKeys.CouplerType:
                    {
                        if (earState == EarStates.Left || earState == EarStates.Right)
                            return GetCouplerType(testType, earState);
                        return string.Empty;
                    }
                case ValueKeys.RecdCouplerType:
                    {
                        if (earState == EarStates.Left || earState == EarStates.Right)
                            return GetRecdCouplerType(earState);
                        return string.Empty;
                    }
                // Prints "True" or an empty string, so a layout can use it as a flag for one
                // curve.
                case ValueKeys.CouplerFittingUsedForCurve:
                    {
                        return CouplerFittingUsedForCurve(testType, earState, curveIndex);
                    }
                // Same flag, but set when any entry of the test type for that ear used coupler
                // fitting.
                case ValueKeys.CouplerFittingUsed:
                    {
                        return CouplerFittingUsed(testType, earState);
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Yields every ValueKeys name lazily, in declaration order; these are the key texts
        /// GetValue can parse.
        /// </summary>
        public IEnumerable<string> SupportedKeys
        {
            get { foreach (ValueKeys key in Enum.GetValues(typeof(ValueKeys))) yield return key.ToString(); }
        }

        string[] IViewOptionEx.OptionTypes { get { return optionTypes; } }
        /// <summary>
        /// The array order is rear, noise reduction, free style, RemView, matching optionTypes. The
        /// setter needs at least four elements. A null element is replaced by a new default view,
        /// and an element of the wrong type throws ArgumentException after the earlier elements
        /// have already been assigned.
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            get { return new object[] { rearView, noiseReductionView, freeStyleView, remView }; }
            set
            {
                if (value[0] == null)
                    rearView = new RearView();
                else
                {
                    if (!(value[0] is RearView))
                        throw new ArgumentException();
                    rearView = (RearView)value[0];
                }
                if (value[1] == null)
                    noiseReductionView = new NoiseReductionView();
                else
                {
                    if (!(value[1] is NoiseReductionView))
                        throw new ArgumentException();
                    noiseReductionView = (NoiseReductionView)value[1];
                }
                if (value[2] == null)
                    freeStyleView = new FreeStyleView();
                else
                {
                    if (!(value[2] is FreeStyleView))
                        throw new ArgumentException();
                    freeStyleView = (FreeStyleView)value[2];
                }
                if (value[3] == null)
                    remView = new RemView();
                else
                {
                    if (!(value[3] is RemView))
                        throw new ArgumentException();
                    remView = (RemView)value[3];
                }
            }
        }

        /// <summary>
        /// Returns "True" only when an entry exists at curveIndex and was measured in coupler
        /// fitting mode. The entry is checked through GetValueOrNull before the indexer is used.
        /// </summary>
        private string CouplerFittingUsedForCurve(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            if (recordEntries != null &&
                recordEntries.GetValueOrNull(curveIndex) != null &&
                recordEntries[curveIndex].FittingMode == Types.FittingMode.Couplerfitting)
            {
                return "True";
            }

            return "";
        }

        /// <summary>
        /// Scans the entries of the test type for that ear and stops at the first one in coupler
        /// fitting mode.
        /// </summary>
        private string CouplerFittingUsed(TestType testType, EarStates earState)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            if (recordEntries != null)
            {
              foreach (KeyValuePair<int, RecordEntry> entry in recordEntries)
              {
                  if (entry.Value.FittingMode == Types.FittingMode.Couplerfitting)
                  {
                      return "True";
                  }
              }
            }
            return "";
        }

        /// <summary>
        /// GetMeasurementData is called here only to fill the ear's cache; its return value is
        /// ignored. The coupler type comes from the cached record, not from the coupler entries.
        /// </summary>
        private string GetRecdCouplerType(EarStates earState)
        {
            if (earState == EarStates.Left)
            {
                if (remMeasurementDataCacheLeft == null)
                {
                    GetMeasurementData(TestType.Coupler, earState);
                }
                if (remMeasurementDataCacheLeft != null)
                {
                    return EnumTypeConverter.ConvertToString(remMeasurementDataCacheLeft.CouplerCurveCouplerType);
                }
            } else if (earState == EarStates.Right)
            {
                if (remMeasurementDataCacheRight == null)
                {
                    GetMeasurementData(TestType.Coupler, earState);
                }
                if (remMeasurementDataCacheRight != null)
                {
                    return EnumTypeConverter.ConvertToString(remMeasurementDataCacheRight.CouplerCurveCouplerType);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Has three outcomes. Any coupler-fitting entry gives the ear-insert coupler text. Entries
        /// with none give the no-coupler text. No entries at all give the converter's text for
        /// InvalidValue cast to the coupler enum.
        /// </summary>
        private string GetCouplerType(TestType testType, EarStates earState)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            if (recordEntries != null)
            {
                foreach (KeyValuePair<int, RecordEntry> entry in recordEntries)
                {
                    if (entry.Value.FittingMode == Types.FittingMode.Couplerfitting)
                    {
                        return EnumTypeConverter.ConvertToString(TCouplerType.coupler_EarInsert_Coupler);
                    }
                }

                return EnumTypeConverter.ConvertToString(TCouplerType.coupler_None);
            }
            return EnumTypeConverter.ConvertToString((TCouplerType)InvalidValue);
        }    

        /// <summary>
        /// Uses the same cache-filling call as GetRecdCouplerType. The date is the record's coupler
        /// curve measurement date, formatted as a short date in the current culture.
        /// </summary>
        private string GetCouplerDate(EarStates earState)
        {
            if (earState == EarStates.Left)
            {
                if (remMeasurementDataCacheLeft == null)
                {
                    GetMeasurementData(TestType.Coupler, earState);
                }
                if (remMeasurementDataCacheLeft != null)
                {
                    return remMeasurementDataCacheLeft.CouplerCurveMeasurementDate.ToShortDateString();
                }
            } else if (earState == EarStates.Right)
            {
                if (remMeasurementDataCacheRight == null)
                {
                    GetMeasurementData(TestType.Coupler, earState);
                }
                if (remMeasurementDataCacheRight != null)
                {
                    return remMeasurementDataCacheRight.CouplerCurveMeasurementDate.ToShortDateString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the ear's cache through the Aided call, ignoring its return, and reads the Recd
        /// curve stored on the record. Returns InvalidValue when there is no record or no curve,
        /// which GetValue turns into an empty cell.
        /// </summary>
        private int GetUsedRecdValue(EarStates ear, Frequencies freq)
        {
            // Recd used as fitting
            Curve recdCurve = null;
            if (ear == EarStates.Left)
            {
                if (remMeasurementDataCacheLeft == null)
                {
                    GetMeasurementData(TestType.Aided, ear);
                }
                if (remMeasurementDataCacheLeft != null)
                {
                    recdCurve = remMeasurementDataCacheLeft.AppliedRecdCurve;
                }
            }

            if (ear == EarStates.Right)
            {
                if (remMeasurementDataCacheRight == null)
                {
                    GetMeasurementData(TestType.Aided, ear);
                }
                if (remMeasurementDataCacheRight != null)
                {
                    recdCurve = remMeasurementDataCacheRight.AppliedRecdCurve;
                }
            }

            if (recdCurve != null)
            {
                // When the stored curve is detected as R21, an R11 interpolation of it and its own
                // FftPoints are passed to CastR11CurveToR161 before the curve is indexed at an
                // R161 position.
                if (DetectCurveType.IsCurveR21(recdCurve))
                {
                    CurveHelpers.CastR11CurveToR161(CurveHelpers.InterpolateR161CurveToR11(recdCurve).cB.FftPoints, recdCurve.cB.FftPoints);
                }
                // Reads the R161 bin for the column frequency, which may itself be InvalidValue.
                return recdCurve.cB[CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq))];
            }

            return InvalidValue;
        }

        /// <summary>
        /// Builds the Recd curve from entries 0 and 1 of the coupler test: their
        /// LinearWithEarCanalSimulator curves are passed, in that order, to
        /// SubtractCurves.CalculateDelta. Both curves must be detected the same way. R21 curves are
        /// interpolated to R11 before subtracting; otherwise the delta is taken at R16 and
        /// converted. The result is at R1 resolution either way. When entries are missing or their
        /// types differ, the freshly created R1 curve is returned unchanged, and GetValue caches it
        /// as well.
        /// </summary>
        private Curve CalcRecdValues(EarStates earState)
        {
            RecordEntries recordEntries = GetMeasurementData(TestType.Coupler, earState);
            Curve subtractCurveR16 = new Curve(CurveTypes.Resolution.R16);
            Curve subtractCurve = new Curve(CurveTypes.Resolution.R1);
            if (recordEntries != null)
            {
                RecordEntry record1 = getRecordEntry(recordEntries, 0);
                RecordEntry record2 = getRecordEntry(recordEntries, 1);

                if (record1 != null && record2 != null &&
                    record1.Measurement != null && record2.Measurement != null)
                {
                    Curve curveA = record1.Measurement[StorageCurveType.LinearWithEarCanalSimulator];
                    Curve curveB = record2.Measurement[StorageCurveType.LinearWithEarCanalSimulator];
                    bool curveARed16 = DetectCurveType.IsCurveR21(curveA);
                    bool curveBRed16 = DetectCurveType.IsCurveR21(curveB);

                    if (curveARed16 == curveBRed16)
                    {
                        if (curveBRed16)
                        {
                            Curve curveAR16int = CurveHelpers.InterpolateR161CurveToR11(curveA);
                            Curve curveBR16int = CurveHelpers.InterpolateR161CurveToR11(curveB);
                            SubtractCurves.CalculateDelta(curveAR16int, curveBR16int, subtractCurve);
                        }
                        else
                        {
                            SubtractCurves.CalculateDelta(curveA, curveB, subtractCurveR16);
                            subtractCurve = CurveHelpers.ConvertR161ToR11(subtractCurveR16);
                        }
                    }
                }
            }

            return subtractCurve;
        }

        /// <summary>
        /// Walks from entries to record, measurement table and requested curve, returning null at
        /// the first missing link. It also returns null when a fitting mode is given and differs
        /// from the record's. R2 curves go through calcLevelForR21. R16 curves read the R161 bin
        /// directly for the CPS rule and otherwise use calcLevelForR161. Any other resolution gives
        /// null.
        /// </summary>
        private int? GetLeveldB(TestType testType, EarStates earState, Frequencies freq, StorageCurveType storageCurveType,
            int curveIndex, Types.FittingMode? fittingMode = null)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return null;
            }
            
            if (record == null) 
            {
                return null;
            }

            MeasurementTable measTable;
            if (record.Measurement != null) 
            {
                measTable = record.Measurement;
            }
            else
            {
                return null;
            }

            CurveTypes.Resolution resolution;
            if (measTable[storageCurveType] != null)
            {
                resolution = measTable[storageCurveType].Resolution;
            }
            else
            {
                return null;
            }

            if (fittingMode.HasValue)
            {
                if (fittingMode.Value != record.FittingMode)
                {
                    return null;
                }
            }

            switch (resolution)
            {
                case CurveTypes.Resolution.R2:
                    {
                        return calcLevelForR21(freq, storageCurveType, measTable);
                    }
                case CurveTypes.Resolution.R16: // we display R21
                    {
                        CurveTypes.R161 rcustom = CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq));
                        // For the CPS rule the exact R161 bin is returned, even when it holds
                        // InvalidValue; the caller's checks then blank the cell.
                        if (recordEntries[curveIndex].FittingDetailsPublic.RuleName == TargetRule.CPS.ToString())
                            return measTable[storageCurveType].cB[rcustom];
                        else
                            return calcLevelForR161(freq, storageCurveType, measTable);
                    }
            }
            return null;
        }

        /// <summary>
        /// The 250, 500, 1000, 2000, 4000 and 8000 Hz columns read their R161 bin directly. The
        /// 750, 1500, 3000 and 6000 Hz columns use their own bin when valid and otherwise
        /// interpolate between neighbours, for example 750 Hz between 630 and 800 Hz. 125 Hz and
        /// rms return null.
        /// </summary>
        private int? calcLevelForR161(Frequencies rcustom, StorageCurveType storageCurveType, MeasurementTable measTable)
        {
            CurveTypes.Resolution resolution = measTable[storageCurveType].Resolution;
            switch (rcustom)
            {
                case Frequencies.f_250_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f_250_Hz];
                case Frequencies.f_500_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f_500_Hz];
                case Frequencies.f_750_Hz:
                    if (measTable[storageCurveType].cB[CurveTypes.R161.f_750_Hz] != InvalidValue)
                        return measTable[storageCurveType].cB[CurveTypes.R161.f_750_Hz];
                    else
                        return GetCustomLevel(750, 630, 800, CurveTypes.R161.f_630_Hz, CurveTypes.R161.f_800_Hz, measTable, storageCurveType);
                case Frequencies.f1000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f1000_Hz];
                case Frequencies.f1500_Hz:
                    if (measTable[storageCurveType].cB[CurveTypes.R161.f1500_Hz] != InvalidValue)
                        return measTable[storageCurveType].cB[CurveTypes.R161.f1500_Hz];
                    else
                        return GetCustomLevel(1500, 1250, 1600, CurveTypes.R161.f1250_Hz, CurveTypes.R161.f1600_Hz, measTable, storageCurveType);
                case Frequencies.f2000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f2000_Hz];
                case Frequencies.f3000_Hz:
                    if (measTable[storageCurveType].cB[CurveTypes.R161.f3000_Hz] != InvalidValue)
                        return measTable[storageCurveType].cB[CurveTypes.R161.f3000_Hz];
                    else
                        return GetCustomLevel(3000, 2500, 3150, CurveTypes.R161.f2500_Hz, CurveTypes.R161.f3150_Hz, measTable, storageCurveType);
                case Frequencies.f4000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f4000_Hz];
                case Frequencies.f6000_Hz:
                    if (measTable[storageCurveType].cB[CurveTypes.R161.f6000_Hz] != InvalidValue)
                        return measTable[storageCurveType].cB[CurveTypes.R161.f6000_Hz];
                    else
                        return GetCustomLevel(6000, 5000, 6300, CurveTypes.R161.f5000_Hz, CurveTypes.R161.f6300_Hz, measTable, storageCurveType);
                case Frequencies.f8000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R161.f8000_Hz];
            }
            return null;
        }

        /// <summary>
        /// At R21 only the octave columns are read directly. 750, 1500, 3000 and 6000 Hz are always
        /// interpolated between the nearest valid points around them, while 125 Hz, 8000 Hz and rms
        /// return null.
        /// </summary>
        private int? calcLevelForR21(Frequencies rcustom, StorageCurveType storageCurveType, MeasurementTable measTable)
        {
            CurveTypes.Resolution resolution = measTable[storageCurveType].Resolution;
            switch (rcustom)
            {
                case Frequencies.f_250_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R21.f_250_Hz];
                case Frequencies.f_500_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R21.f_500_Hz];
                case Frequencies.f_750_Hz:
                    return GetCustomLevel(750, 630, 800, CurveTypes.R21.f_630_Hz, CurveTypes.R21.f_800_Hz, measTable, storageCurveType);
                case Frequencies.f1000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R21.f1000_Hz];
                case Frequencies.f1500_Hz:
                    return GetCustomLevel(1500, 1250, 1600, CurveTypes.R21.f1250_Hz, CurveTypes.R21.f1600_Hz, measTable, storageCurveType);
                case Frequencies.f2000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R21.f2000_Hz];
                case Frequencies.f3000_Hz:
                    return GetCustomLevel(3000, 2500, 3150, CurveTypes.R21.f2500_Hz, CurveTypes.R21.f3150_Hz, measTable, storageCurveType);
                case Frequencies.f4000_Hz:
                    return measTable[storageCurveType].cB[CurveTypes.R21.f4000_Hz];
                case Frequencies.f6000_Hz:
                    return GetCustomLevel(6000, 5000, 6300, CurveTypes.R21.f5000_Hz, CurveTypes.R21.f6300_Hz, measTable, storageCurveType);
                case Frequencies.rms:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Searches down from indexA and up from indexB, stopping before index 20, for the first
        /// valid points. Both are passed to ToneAudiogramCurve.InterpolateLevel for freq. A point
        /// found farther away is still labelled with freqA or freqB. Returns null if either side
        /// has no valid point.
        /// </summary>
        private int? GetCustomLevel(int freq, int freqA, int freqB, CurveTypes.R21 indexA, CurveTypes.R21 indexB, MeasurementTable measTable, StorageCurveType storageCurveType)
        {
            TonePoint pointA = null, pointB = null;
            for (int i = (int)indexA; i >= 0; i--)
            {
                if (checkValue(measTable[storageCurveType].cB[i]))
                {
                    pointA = new TonePoint(freqA, measTable[storageCurveType].cB[i]);
                    break;
                }
            }
            for (int i = (int)indexB; i < 20; i++)
            {
                if (checkValue(measTable[storageCurveType].cB[i]))
                {
                    pointB = new TonePoint(freqB, measTable[storageCurveType].cB[i]);
                    break;
                }
            }
            if (pointA != null && pointB != null)
                return ToneAudiogramCurve.InterpolateLevel(freq, pointA, pointB);
            else
                return null;
        }

        /// <summary>
        /// Same search as the R21 overload, but the upward scan runs over the R161 range and stops
        /// before index 160.
        /// </summary>
        private int? GetCustomLevel(int freq, int freqA, int freqB, CurveTypes.R161 indexA, CurveTypes.R161 indexB, MeasurementTable measTable, StorageCurveType storageCurveType)
        {
            TonePoint pointA = null, pointB = null;
            for (int i = (int)indexA; i >= 0; i--)
            {
                if (checkValue(measTable[storageCurveType].cB[i]))
                {
                    pointA = new TonePoint(freqA, measTable[storageCurveType].cB[i]);
                    break;
                }
            }
            for (int i = (int)indexB; i < 160; i++)
            {
                if (checkValue(measTable[storageCurveType].cB[i]))
                {
                    pointB = new TonePoint(freqB, measTable[storageCurveType].cB[i]);
                    break;
                }
            }
            if (pointA != null && pointB != null)
                return ToneAudiogramCurve.InterpolateLevel(freq, pointA, pointB);
            else
                return null;
        }

        /// <summary>
        /// Always reads the Aided entries of the ear, whatever test type the cell asked for. AR, AG
        /// and IG select TargetForRealEarUnaided, TargetForAcousticGain and TargetForInsertionGain.
        /// Each then follows the same resolution and CPS logic as GetLeveldB, returning null for
        /// missing curves or a differing fitting mode.
        /// </summary>
        private int? GetTarget(TargetType targetType, EarStates earState, Frequencies freq, int curveIndex, Types.FittingMode? fittingMode = null)
        {
            RecordEntries recordEntries = GetMeasurementData(TestType.Aided, earState);
            RecordEntry record;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return null;
            }

            if (record == null)
            {
                return null;
            }

            MeasurementTable measTable;
            if (record.Measurement != null)
            {
                measTable = record.Measurement;
            }
            else
            {
                return null;
            }

            if (fittingMode.HasValue)
            {
                if (fittingMode.Value != record.FittingMode)
                {
                    return null;
                }
            }

            CurveTypes.Resolution resolution;
            switch (targetType)
            {
                case TargetType.AR:
                    if (measTable[StorageCurveType.TargetForRealEarUnaided] != null)
                    {
                        resolution = measTable[StorageCurveType.TargetForRealEarUnaided].Resolution;
                    }
                    else
                    {
                        return null;
                    }
                    switch (resolution)
                    {
                        case CurveTypes.Resolution.R2:
                            StorageCurveType storageCurveType = StorageCurveType.TargetForRealEarUnaided;
                            return calcLevelForR21(freq, storageCurveType, measTable);
                        case CurveTypes.Resolution.R16: // we display R21
                            {
                                CurveTypes.R161 rcustom = CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq));
                                if (recordEntries[curveIndex].FittingDetailsPublic.RuleName == TargetRule.CPS.ToString())
                                    return measTable[StorageCurveType.TargetForRealEarUnaided].cB[rcustom];
                                else
                                    return calcLevelForR161(freq, StorageCurveType.TargetForRealEarUnaided, measTable);
                            }
                    }
                    return null;
                case TargetType.AG:
                    if (measTable[StorageCurveType.TargetForAcousticGain] != null)
                    {
                        resolution = measTable[StorageCurveType.TargetForAcousticGain].Resolution;
                    }
                    else
                    {
                        return null;
                    }
                    switch (resolution)
                    {
                        case CurveTypes.Resolution.R2:
                            StorageCurveType storageCurveType = StorageCurveType.TargetForAcousticGain;
                            return calcLevelForR21(freq, storageCurveType, measTable);
                        case CurveTypes.Resolution.R16: // we display R21
                            {
                                CurveTypes.R161 rcustom = CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq));
                                if (recordEntries[curveIndex].FittingDetailsPublic.RuleName == TargetRule.CPS.ToString())
                                    return measTable[StorageCurveType.TargetForAcousticGain].cB[rcustom];
                                else
                                    return calcLevelForR161(freq, StorageCurveType.TargetForAcousticGain, measTable);
                            }
                    }
                    return null;
                case TargetType.IG:
                    if (measTable[StorageCurveType.TargetForInsertionGain] != null)
                    {
                        resolution = measTable[StorageCurveType.TargetForInsertionGain].Resolution;
                    }
                    else
                    {
                        return null;
                    }
                    switch (resolution)
                    {
                        case CurveTypes.Resolution.R2:
                            StorageCurveType storageCurveType = StorageCurveType.TargetForInsertionGain;
                            return calcLevelForR21(freq, storageCurveType, measTable);
                        case CurveTypes.Resolution.R16: // we display R21
                            {
                                CurveTypes.R161 rcustom = CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq));
                                if (recordEntries[curveIndex].FittingDetailsPublic.RuleName == TargetRule.CPS.ToString())
                                    return measTable[StorageCurveType.TargetForInsertionGain].cB[rcustom];
                                else
                                    return calcLevelForR161(freq, StorageCurveType.TargetForInsertionGain, measTable);
                            }
                    }
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the entry's SII as stored, which may be InvalidValue. Returns null only when the
        /// ear has no entries or none at curveIndex.
        /// </summary>
        private double? GetSSI(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            if (recordEntries != null)
            {
                RecordEntry record = getRecordEntry(recordEntries, curveIndex);
                if (record != null)
                {
                   return record.SII;
                }
            }

            return null;
        }

        /// <summary>
        /// A curve counts as binaural when the opposite ear has an entry at the same index with an
        /// identical Timestamp.
        /// </summary>
        private bool IsBinaural(TestType testType, EarStates earState, int curveIndex)
        {
            bool isBinaural = false;
            RecordEntries recordEntries = GetMeasurementData(testType, earState);

            if (recordEntries != null)
            {
                RecordEntry record = getRecordEntry(recordEntries, curveIndex);

                if (record != null)
                {
                    RecordEntries recordEntriesOpositeEar = GetMeasurementData(testType, Types.OppositeEar(earState));

                    if (recordEntriesOpositeEar != null)
                    {
                        RecordEntry recordOpositeEar = getRecordEntry(recordEntriesOpositeEar, curveIndex);

                        if (recordOpositeEar != null && record.Timestamp == recordOpositeEar.Timestamp)
                        {
                            isBinaural = true;
                        }
                    }
                }
            }

            return isBinaural;
        }

        /// <summary>
        /// The colour comes from remView.CurveColors by test type and index. It is replaced by
        /// white when there is no entry or when the view for that test type hides the curve. Test
        /// types other than the three listed use the rear view's visibility.
        /// </summary>
        private Color GetCurveColor(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return Color.White;
            }

            if (record != null)
            {
                Color curveColor = remView.CurveColors.GetColor(testType, curveIndex);
                BriteMex.Plugin.Rem.Data.Configuration.Visibility visibility = rearView.CurveVisibility;
                switch (testType)
                {
                    case TestType.Aided:
                        visibility = rearView.CurveVisibility;
                        break;
                    case TestType.NoiseReduction:
                        visibility = noiseReductionView.CurveVisibility;
                        break;
                    case TestType.FreeStyle:
                        visibility = freeStyleView.CurveVisibility;
                        break;
                }

                if (!SelectedCurves(visibility, earState, curveIndex))
                {
                    return Color.White;
                }
                return curveColor;
            }

            return Color.White;
        }

        /// <summary>
        /// Only Left and Right can be looked up in the visibility table; any other ear state counts
        /// as hidden.
        /// </summary>
        private bool SelectedCurves(BriteMex.Plugin.Rem.Data.Configuration.Visibility visibility, EarStates earState, int curveIndex)
        {
            Ear selEar;
            if (earState == EarStates.Left)
            {
                selEar = Ear.Left;
            }
            else if (earState == EarStates.Right)
            {
                selEar = Ear.Right;
            }
            else
            {
                return false;
            }

            if (visibility[selEar][curveIndex])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the legend line for one curve from the fitting rule, the presented and measured
        /// levels and the record's file name. An empty string means there is no entry.
        /// </summary>
        private string GetComment(TestType testType, EarStates earState, int curveIndex,
            Types.FrequencyWeighting frequencyWeighting)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return "";
            }

            if (record == null)
            {
                return "";
            }

            string comment;
            string levelStr;
            string fittingRuleStr;
            int lvl = record.PresentedLevel;

            switch (lvl)
            {
                case 50:
                case 55:
                    levelStr = StringResource.strSoft;
                    break;
                case 60:
                case 65:
                    levelStr = StringResource.strAverage;
                    break;
                case 70:
                case 75:
                case 80:
                case 85:
                    levelStr = StringResource.strLoud;
                    break;
            }

            // An empty rule text makes the formats below drop the rule prefix and its dash.
            fittingRuleStr = GetFittingRule(testType, earState, curveIndex);

            // Computes the A-weighted RMS of the measured curve and of the speech-noise target in
            // stored units, and rounds both with RemMath.cBTodB. The result reads like "rule - 65
            // (dB) 70 {68} dBA - file"; the doubled braces in the format write literal braces.
            if (frequencyWeighting == Types.FrequencyWeighting.A)
            {
                string rmsNoiseStr = StringResource.strNA;
                string ssnTargetStr = StringResource.strNA;
                lvl = RemMath.cBTodB((int)RemMath.WeightedRMSValueFromCurve(Types.FrequencyWeighting.A,
                    record.Measurement[StorageCurveType.LinearWithEarCanalSimulator].cB.FftPoints));
                rmsNoiseStr = lvl.ToString();
                lvl = RemMath.cBTodB((int)RemMath.WeightedRMSValueFromCurve(Types.FrequencyWeighting.A,
                    record.Measurement[StorageCurveType.TargetForSpeechNoise].cB.FftPoints));
                ssnTargetStr = lvl.ToString();
                if (fittingRuleStr != string.Empty)
                {
                    comment = string.Format("{0} - {1} ({2}) {3} {{{4}}} {5} - {6}", fittingRuleStr,
                    (record.PresentedLevel != InvalidValue) ? RemMath.cBTodB(record.PresentedLevel).ToString() : StringResource.strNA,
                    StringResource.dB,
                    rmsNoiseStr,
                    ssnTargetStr,
                    StringResource.dBA,
                    record.File);
                }
                else
                {
                    comment = string.Format("{0} {1} ({2}) {{{3}}} {4} - {5}",
                    (record.PresentedLevel != InvalidValue) ? RemMath.cBTodB(record.PresentedLevel).ToString() : StringResource.strNA,
                    StringResource.dB,
                    rmsNoiseStr,
                    ssnTargetStr,
                    StringResource.dBA,
                    record.File);
                }
            }
            else
            {
                // Without weighting, the presented level is followed by the measured level in
                // parentheses, as in "65 (70) dB - file". A measured level of InvalidValue prints
                // the not-available text.
                if (fittingRuleStr != string.Empty)
                {
                    comment = string.Format("{0} - {1} ({2}) {3} - {4}", fittingRuleStr,
                        RemMath.cBTodB(record.PresentedLevel),
                        (record.MeasuredLevel != InvalidValue) ? RemMath.cBTodB(record.MeasuredLevel).ToString() : StringResource.strNA,
                        StringResource.dB,
                        record.File);
                }
                else
                {
                    comment = string.Format("{0} ({1}) {2} - {3}",
                    (record.PresentedLevel != InvalidValue) ? RemMath.cBTodB(record.PresentedLevel).ToString() : StringResource.strNA,
                    (record.MeasuredLevel != InvalidValue) ? RemMath.cBTodB(record.MeasuredLevel).ToString() : StringResource.strNA,
                    StringResource.dB,
                    record.File);
                }
            }

            return comment;
        }

        /// <summary>
        /// Compares the curve at curveIndex with the one at curveIndex + 1. The RMS of each
        /// LupeEndOutput curve is taken in stored units and subtracted, and the difference is
        /// rounded once: 652 - 600 = 52 gives 5. Returns an empty string when either entry is
        /// missing.
        /// </summary>
        private string GetNRLegend(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record, recordBase;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
                recordBase = getRecordEntry(recordEntries, curveIndex + 1);
            }
            else
            {
                return "";
            }

            if (record == null || recordBase == null)
            {
                return "";
            }

            int value = rms.GetValue(record.Measurement[StorageCurveType.LupeEndOutput], SpectrumType.Data) - rms.GetValue(recordBase.Measurement[StorageCurveType.LupeEndOutput], SpectrumType.Data);
            
            return StringResource.strDifference + string.Format(": {0:d} {1}", cBTodB(value),
                       StringResource.dB);
        }

        /// <summary>
        /// Returns the level of the first visible HearingLevel point at exactly the column
        /// frequency. Hidden points and frequencies absent from the audiogram give null; there is
        /// no interpolation.
        /// </summary>
        private int? GetHLValue(EarStates earState, Frequencies freq)
        {
            AudiogramCurveSet audiogram = GetAudiogram(earState);
            ToneAudiogramCurve curve;
            if (audiogram != null)
            {
                curve = audiogram[AudiogramCurveType.HearingLevel];
            }
            else
            {
                return null;
            }
            int frequency = FrequencyValueFromEnum(freq);
            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency == frequency && curve[i].Visible)
                {
                    return curve[i].Level;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetHLValue, but the level is converted from HL to SPL for the ear before
        /// it is returned.
        /// </summary>
        private int? GetSPLValue(EarStates earState, Frequencies freq)
        {
            AudiogramCurveSet audiogram = GetAudiogram(earState);
            ToneAudiogramCurve curve;
            if (audiogram != null)
            {
                curve = audiogram[AudiogramCurveType.HearingLevel];
            }
            else
            {
                return null;
            }

            int frequency = FrequencyValueFromEnum(freq);

            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency == frequency && curve[i].Visible)
                {
                    int? result = null;
                    result = null;
                    // GetAudiogram returns null for ear states other than Left and Right, so the
                    // else branch here is only reached for Right.
                    if (earState == EarStates.Left)
                    {
                        result = Logic.DspLibrary.HlSplConversion.Instance.HL2SPL(frequency, curve[i].Level, Ear.Left);
                    }
                    else
                    {
                        result = Logic.DspLibrary.HlSplConversion.Instance.HL2SPL(frequency, curve[i].Level, Ear.Right);
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Same exact-frequency, visible-point lookup as GetHLValue, on the UncomfortableLevel
        /// curve.
        /// </summary>
        private int? GetUCLValue(EarStates earState, Frequencies freq)
        {
            AudiogramCurveSet audiogram = GetAudiogram(earState);
            ToneAudiogramCurve curve;
            if (audiogram != null)
            {
                curve = audiogram[AudiogramCurveType.UncomfortableLevel];
            }
            else
            {
                return null;
            }
            int frequency = FrequencyValueFromEnum(freq);

            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Frequency == frequency && curve[i].Visible)
                {
                    return curve[i].Level;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the newest Timestamp among entries at keys 0 to Count - 1, as a short date and
        /// time. When those keys hold no entries it falls back to the date of the ear's target
        /// action. An empty entry set gives an empty string.
        /// </summary>
        private string GetREMMeasuredDate(TestType testType, EarStates earState)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            if (recordEntries == null)
            {
                return string.Empty;
            }

            RecordEntry record;
            List<DateTime> timestamps = new List<DateTime>();
            if (!recordEntries.Count.Equals(0))
            {
                for (int i = 0; i < recordEntries.Count; i++)
                {
                    record = getRecordEntry(recordEntries, i);
                    if (record != null)
                    {
                        timestamps.Add(record.Timestamp);
                    }
                }
                if (timestamps.Count > 0)
                {
                    // Sorting ascending and then reversing puts the newest timestamp at index 0.
                    timestamps.Sort();
                    timestamps.Reverse();
                    return timestamps[0].ToShortDateString() + " " + timestamps[0].ToShortTimeString();
                }
                else
                {
                    return GetMeasurementDate(earState);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the entry's user comment as stored, or an empty string when the ear or index has
        /// no entry.
        /// </summary>
        private string GetUserComment(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record;

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return "";
            }

            if (record == null)
            {
                return "";
            }

            return record.UserComment;
        }

        /// <summary>
        /// A custom rule prints its stored rule name. A rule code equal to InvalidValue prints
        /// nothing, so GetComment drops the rule prefix. Any other rule prints its enum text via
        /// EnumTypeConverter. When there are no entries at all, the FitNoneSelc text is returned.
        /// </summary>
        private string GetFittingRule(TestType testType, EarStates earState, int curveIndex)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record;

            if (recordEntries != null && recordEntries.Count > 0)
            {
                record = getRecordEntry(recordEntries, curveIndex);
            }
            else
            {
                return StringResource.FitNoneSelc;
            }

            TFittingRule fittingRule = record.FittingDetailsPublic.FittingRule;

            if (TargetRuleConverter.NoahFittingRuleToTargetRule(record.FittingDetailsPublic.FittingRule).Rule.Equals(TargetRule.CUSTOM))
            {
                return record.FittingDetailsPublic.RuleName;
            } else if ((int)fittingRule == InvalidValue)
            {
                return string.Empty;
            }

            return EnumTypeConverter.ConvertToString(fittingRule);
        }

        /// <summary>
        /// Curve indices 6, 7 and 8 stand for the differences between entry pairs 0/1, 2/3 and 4/5;
        /// any other index gives null. Both entries must exist and, when a fitting mode is given,
        /// both must match it.
        /// </summary>
        private int? GetDeltaValue(int curveIndex, TestType testType,
            EarStates earState, Frequencies freq, Types.FittingMode? fittingMode = null)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record, oppositeRecord;
            MeasurementTable curveTable, oppositeCurveTable;
            int recordIndex;

            switch (curveIndex)
            {
                case 6:
                    recordIndex = 0;
                    break;
                case 7:
                    recordIndex = 2;
                    break;
                case 8:
                    recordIndex = 4;
                    break;
                default:
                    return null;
            }

            if (recordEntries != null)
            {
                record = getRecordEntry(recordEntries, recordIndex);
                oppositeRecord = getRecordEntry(recordEntries, recordIndex + 1);
            }
            else
            {
                return null;
            }

            if (record != null && oppositeRecord != null)
            {
                curveTable = record.Measurement;
                oppositeCurveTable = oppositeRecord.Measurement;
            }
            else
            {
                return null;
            }

            if (fittingMode.HasValue)
            {
                if (fittingMode.Value != record.FittingMode || fittingMode.Value != oppositeRecord.FittingMode)
                {
                    return null;
                }
            }

            // The result curve takes the first curve's resolution, so Subtract's resolution check
            // fails only when the two entries differ.
            Curve diffCurve = new Curve(curveTable[StorageCurveType.LupeEndOutput].Resolution);

            try {
                Subtract(curveTable[StorageCurveType.LupeEndOutput], oppositeCurveTable[StorageCurveType.LupeEndOutput], diffCurve);
            } catch (ArgumentOutOfRangeException)
            {
                // A resolution or length mismatch is returned as Int32.MinValue, which GetValue
                // prints as not available.
                return Int32.MinValue;
            }

            // The difference curve is placed in a new table so calcLevelForR21 can read it by
            // curve type.
            MeasurementTable measTable = new MeasurementTable(CurveTypes.Resolution.R2, CurveTypes.Resolution.R2);
            measTable[StorageCurveType.LupeEndOutput] = diffCurve;

            int? result;
            if (measTable[StorageCurveType.LupeEndOutput].Resolution == CurveTypes.Resolution.R2)
            {
                result = calcLevelForR21(freq, StorageCurveType.LupeEndOutput, measTable);
            }
            else
            {
                // Non-R2 differences read the R161 bin for the frequency directly, without the
                // fallback interpolation of calcLevelForR161.
                CurveTypes.R161 rcustom = CurveTypes.FrequencytoR161(FrequencyValueFromEnum(freq));
                result = measTable[StorageCurveType.LupeEndOutput].cB[rcustom];
            }
            
            return result;
        }

        /// <summary>
        /// With A-weighting, the value is the weighted RMS of the requested curve. Without it, the
        /// record's measured level is returned, or null when that level is invalid. The fitting
        /// mode filter applies in both cases.
        /// </summary>
        private int? GetRmsValue(int curveIndex, TestType testType,
            EarStates earState, StorageCurveType curveType, Types.FrequencyWeighting frequencyWeighting, Types.FittingMode? fittingMode = null)
        {
            RecordEntries recordEntries = GetMeasurementData(testType, earState);
            RecordEntry record = null;

            // Indices 6 and above have no record of their own, so they give no value.
            if (curveIndex < 6)
            {
                if (recordEntries != null)
                {
                    record = getRecordEntry(recordEntries, curveIndex);
                }
                else
                {
                    return null;
                }

                if (record == null)
                {
                    return null;
                }
            }

            // Indices of 6 and above arrive here with no record and return null.
            if (record == null)
            {
                return null;
            }

            if (fittingMode.HasValue)
            {
                if (fittingMode.Value != record.FittingMode)
                {
                    return null;
                }
            }

            if (frequencyWeighting == Types.FrequencyWeighting.A)
            {
                return (int)RemMath.WeightedRMSValueFromCurve(frequencyWeighting, record.Measurement[curveType].cB.FftPoints);
            }
            else
            {
                if (checkValue(record.MeasuredLevel))
                {
                    return record.MeasuredLevel;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns true when every point from index 1 onward is valid; index 0 is not examined.
        /// </summary>
        private bool checkValues(MeasurementTable aidedMeasTable, StorageCurveType curveType)
        {
            for (int i = 1; i < aidedMeasTable[curveType].cB.Length; i++)
            {
                if (aidedMeasTable[curveType].cB[i] == InvalidValue) return false;
            }
            return true;
        }

        /// <summary>
        /// Only InvalidValue fails. A null compares unequal and passes, so callers test HasValue
        /// separately.
        /// </summary>
        private bool checkValue(int? value)
        {
            if (value == InvalidValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null for null entries or a missing index instead of throwing.
        /// </summary>
        private RecordEntry getRecordEntry(RecordEntries recordEntries, int curveIndex)
        {
            RecordEntry result = null;
            if (recordEntries != null)
                result = recordEntries.GetValueOrNull(curveIndex);
            return result;
        }

        /// <summary>
        /// Returns the date and time of the first action carrying the ear's target data type. Any
        /// state other than Left uses the right-ear type. The result is empty when Data is null or
        /// has no such action.
        /// </summary>
        private string GetMeasurementDate(EarStates ear)
        {
            DataType agnosticDataType = ear == EarStates.Left ? DataType.RemTargetLeft : DataType.RemTargetRight;

            if (data != null)
            {
                foreach (IAction action in data)
                {
                    if (action.ActionData.ActionId.DataType == agnosticDataType)
                    {
                        return action.ActionData.ActionId.DateTime.ToShortDateString() + " " + action.ActionData.ActionId.DateTime.ToShortTimeString();
                    }
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads the ear's Record once, from the first action with that ear's target data type,
        /// working on a clone of the action's measurement data. Afterwards it returns the cached
        /// entries for the requested test type. If no action matches, the cache stays null and the
        /// scan repeats on the next call. Ear states other than Left and Right return null.
        /// </summary>
        private RecordEntries GetMeasurementData(TestType testType, EarStates ear)
        {
            DataType agnosticDataType = ear == EarStates.Left ? DataType.RemTargetLeft : DataType.RemTargetRight;
            
            if (ear == EarStates.Left)
            {
                if (remMeasurementDataCacheLeft == null && data != null)
                {
                    foreach (IAction action in data)
                    {
                        if (action.ActionData.ActionId.DataType == agnosticDataType)
                        {
                            var clone = (IPluginMeasurementData)((ICloneable)action.MeasurementData).Clone();
                            this.remMeasurementDataCacheLeft = Record.FromPluginMeasurementData(clone);
                            break;
                        }
                    }
                }
                if (this.remMeasurementDataCacheLeft != null)
                {
                    return this.remMeasurementDataCacheLeft[testType];
                }
                return null;
            }
            else if (ear == EarStates.Right)
            {
                if (remMeasurementDataCacheRight == null && data != null)
                {
                    foreach (IAction action in data)
                    {
                        if (action.ActionData.ActionId.DataType == agnosticDataType)
                        {
                            var clone = (IPluginMeasurementData)((ICloneable)action.MeasurementData).Clone();
                            this.remMeasurementDataCacheRight = Record.FromPluginMeasurementData(clone);
                            break;
                        }
                    }
                }
                if (this.remMeasurementDataCacheRight != null)
                {
                    return this.remMeasurementDataCacheRight[testType];
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Per-ear Record caches, filled by GetMeasurementData and cleared by the Data setter.
        /// Several helpers call GetMeasurementData only to fill them and then read record-level
        /// fields directly.
        /// </summary>
        private Record remMeasurementDataCacheLeft = null;
        private Record remMeasurementDataCacheRight = null;

        /// <summary>
        /// All three curves must share resolution and length, otherwise ArgumentOutOfRangeException
        /// is thrown, which GetDeltaValue catches. Each point is rounded to whole units before
        /// subtracting, so 653 and 600 give 65 - 60 = 5. An InvalidValue on either side stays
        /// InvalidValue in the result.
        /// </summary>
        private static void Subtract(Curve CurveA, Curve CurveB, Curve resultCurve)
        {
            if (CurveA.Resolution != CurveB.Resolution || CurveB.Resolution != resultCurve.Resolution)
            {
                throw new ArgumentOutOfRangeException("Resolution of all curves must be identical");
            }

            if (CurveA.cB.Length != CurveB.cB.Length || CurveB.cB.Length != resultCurve.cB.Length)
            {
                throw new ArgumentOutOfRangeException("Error!. Length of curves are not identical");
            }

            // Iterates the index enum that CurveTypes.R2Type gives for the resolution, so only
            // those named positions are written.
            foreach (Enum index in Enum.GetValues(CurveTypes.R2Type(CurveA.Resolution)))
            {
                if (CurveA.cB[index] == InvalidValue || CurveB.cB[index] == InvalidValue)
                {
                    resultCurve.cB[index] = InvalidValue;
                }
                else
                {
                    resultCurve.cB[index] = cBTodB(CurveA.cB[index]) - cBTodB(CurveB.cB[index]);
                }
            }
        }

        /// <summary>
        /// Loads the audiogram pair once, from the first MeasuredAudiogram action and working on a
        /// clone, then returns the side for the requested ear. The cache holds both ears, so one
        /// load serves Left and Right. Other ear states give null.
        /// </summary>
        private AudiogramCurveSet GetAudiogram(EarStates earstate)
        {
            DataType hearingLevelDatatype = DataType.MeasuredAudiogram;
            if (earstate == EarStates.Left || earstate == EarStates.Right)
            {
                if (audiogramCache == null)
                {
                    foreach (IAction action in data)
                    {
                        if (action.ActionData.ActionId.DataType == hearingLevelDatatype)
                        {
                            var clone = (IPluginMeasurementData)((ICloneable)action.MeasurementData).Clone();
                            this.audiogramCache = AudiogramCurveSetPair.FromPluginMeasurementData(clone);
                            break;
                        }
                    }
                }
                if (this.audiogramCache != null)
                {
                    return this.audiogramCache[earstate];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Holds both ears' audiogram curve sets; cleared by the Data setter.
        /// </summary>
        AudiogramCurveSetPair audiogramCache = null;

        /// <summary>
        /// Divides by ten and rounds half away from zero. 653 gives 65.3 + 0.5, truncated to 65;
        /// 655 gives 66; -655 gives -65.5 - 0.5 = -66. Zero takes the negative branch but still
        /// yields 0. It reads .Value, so a null argument throws; the GetValue cases check HasValue
        /// first.
        /// </summary>
        private int? cBTodB(int? cB)
        {
            float sign = (cB.Value > 0 ? 1 : -1);
            return (int)(cB.Value * 0.1f + 0.5f * sign);
        }

        /// <summary>
        /// Same rounding for plain integers; it is static so that the static Subtract can use it.
        /// </summary>
        private static int cBTodB(int cB)
        {
            float sign = (cB > 0 ? 1 : -1);
            return (int)(cB * 0.1f + 0.5f * sign);
        }

        /// <summary>
        /// Maps each target type to the measured curve it is compared with: AR to
        /// LinearWithEarCanalSimulator, AG to LupeEndOutput and IG to InsertionGain. Any other
        /// value falls back to the AR curve.
        /// </summary>
        private StorageCurveType GetCurveTypeFromTarget(TargetType targetType)
        {
            StorageCurveType storageCurveType;
            switch (targetType)
            {
                case TargetType.AR:
                    storageCurveType = StorageCurveType.LinearWithEarCanalSimulator;
                    break;
                case TargetType.AG:
                    storageCurveType = StorageCurveType.LupeEndOutput;
                    break;
                case TargetType.IG:
                    storageCurveType = StorageCurveType.InsertionGain;
                    break;
                default:
                    storageCurveType = StorageCurveType.LinearWithEarCanalSimulator;
                    break;
            }
            return storageCurveType;
        }
    }
}
