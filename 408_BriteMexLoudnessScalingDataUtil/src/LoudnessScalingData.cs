/*
 * Holds one loudness scaling measurement: its action status, its measurement settings (LsMeasCond)
 * and a list of per-frequency functions, each with data, norm and result points. Callers fill it
 * either through the Update methods, which create a function for a frequency the first time it is
 * used, or through FromNoah. FromNoah converts a LoudnessScaling_100 session to the 110_1 form,
 * rescales data for one module id, and loads only the first A-weighted measurement. ToNoah builds
 * a 110_1 session from the current state, dividing or multiplying loudness by 200 between the two
 * forms. Private converter pairs translate signal type, signal output and aided state, and several
 * values do not survive a round trip.
 */
using NorsaVel.BinarySerializer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_100;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using LoudnessScalingSession = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession;

namespace BriteMex.LoudnessScaling.DataUtil
{
    /// <summary>
    /// The debugger display shows the same three values as ToString, including the private
    /// PointCount.
    /// </summary>
    [
        DebuggerDisplay(
            "DateTime={ActionStatus.DateTime.TimeOfDay}. IsLeft = {ActionStatus.IsLeft}. PointCount = {PointCount}.")]
    public class LoudnessScalingData : IPluginMeasurementData, ICloneable
    {
        /// <summary>
        /// Uses the current time as the action id, so two instances created within the clock's
        /// resolution get the same Id and compare equal on their action status.
        /// </summary>
        public LoudnessScalingData()
        {
            var id = DateTime.Now;
            Init(id);
        }

        /// <summary>
        /// The sub type is set after Init because SetSubType acts on the ActionStatus that Init
        /// creates.
        /// </summary>
        public LoudnessScalingData(DateTime actionId, int subType = 0)
        {
            Init(actionId);
            SetSubType(subType);
        }

        /// <summary>
        /// Sets only the side; the sub type keeps whatever value the new ActionStatus starts with.
        /// </summary>
        public LoudnessScalingData(DateTime actionId, bool isLeft)
        {
            Init(actionId);
            ActionStatus.IsLeft = isLeft;
        }

        /// <summary>
        /// Deep-copies all three parts through their Clone methods and skips Init, so the copy
        /// keeps the source's action id rather than getting a new one.
        /// </summary>
        public LoudnessScalingData(LoudnessScalingData lsData)
        {
            ActionStatus = (ActionStatus)lsData.ActionStatus.Clone();
            lsMeasSettings = (LsMeasCond)lsData.lsMeasSettings.Clone();
            LoudnessScalingFunctions = (VarList<LoudnessScalingFunction>)lsData.LoudnessScalingFunctions.Clone();
        }

        /// <summary>
        /// Every constructor except the copy constructor goes through here, so a new instance
        /// starts with an empty function list and default settings. noahDescription is set by its
        /// field initializer, which runs before any constructor body, so it already holds the
        /// resource text when this method reads it.
        /// </summary>
        private void Init(DateTime actionId)
        {
            ActionStatus = new ActionStatus(actionId, noahDescription, 9651, 3);
            LoudnessScalingFunctions = new VarList<LoudnessScalingFunction>();
            lsMeasSettings = new LsMeasCond();
        }

        /// <summary>
        /// Replaced, not mutated, by ResetMeasurementSettings, FromNoah only writes into it, and
        /// the copy paths replace it with a clone.
        /// </summary>
        private LsMeasCond lsMeasSettings;
        public LsMeasCond LsMeasSettings
        {
            get { return lsMeasSettings; }
        }

        /// <summary>
        /// LsSignalOutput and Method read and write through to the current lsMeasSettings object
        /// rather than keeping copies of their own.
        /// </summary>
        public TSignalOutput LsSignalOutput
        {
            get { return lsMeasSettings.SignalOutput; }
            set { lsMeasSettings.SignalOutput = value; }
        }

        public LoudnessScalingMethod Method
        {
            get { return lsMeasSettings.Method; }
            set { lsMeasSettings.Method = value; }
        }

        /// <summary>
        /// Replaces the settings object, so an LsMeasCond reference obtained earlier through
        /// LsMeasSettings is detached and later changes to it no longer reach this instance.
        /// </summary>
        public void ResetMeasurementSettings()
        {
            lsMeasSettings = new LsMeasCond();
        }

        /// <summary>
        /// One function is expected per frequency. The lookups rely on this: SingleOrDefault in
        /// RemovePoint and ChangeExclusionStatus throws if two functions share a frequency, while
        /// GetFunction returns the first match.
        /// </summary>
        public VarList<LoudnessScalingFunction> LoudnessScalingFunctions { get; set; }
        public ActionStatus ActionStatus { get; set; }

        /// <summary>
        /// Any value other than Left, not just Right, is treated as the right side and returns the
        /// opposite of IsLeft.
        /// </summary>
        public bool IsActionOnSide(RightLeft rightLeft)
        {
            return rightLeft == RightLeft.Left ? ActionStatus.IsLeft : !ActionStatus.IsLeft;
        }

        /// <summary>
        /// Counts every data point of every function, excluded ones included; norm and result
        /// points are not counted.
        /// </summary>
        private int PointCount
        {
            get
            {
                return LoudnessScalingFunctions.Sum(function => function.Data.Count);
            }
        }

        /// <summary>
        /// True when no function holds data points, even if functions exist with only a comment,
        /// norm or result points.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return PointCount == 0;
            }
        }

        /// <summary>
        /// The action's timestamp serves as the identity, and Equals compares only this part of
        /// ActionStatus.
        /// </summary>
        public DateTime Id
        {
            get { return ActionStatus.DateTime; }
        }

        public void SetSubType(int value)
        {
            ActionStatus.SetSubType(value);
        }

        public void SetIsEditing(bool isEditing)
        {
            ActionStatus.IsEditing = isEditing;
        }

        /// <summary>
        /// Replaces the list, so any reference to the previous list obtained from
        /// LoudnessScalingFunctions keeps the old functions.
        /// </summary>
        public void ClearFunctions()
        {
            LoudnessScalingFunctions = new VarList<LoudnessScalingFunction>();
        }

        /// <summary>
        /// Remove point from the loudnessscaling function
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="point"></param>
        public void RemovePoint(short frequency, LoudnessScalingPoint point)
        {
            // An unknown frequency is ignored silently; two functions with the same frequency make
            // SingleOrDefault throw InvalidOperationException.
            LoudnessScalingFunction func = LoudnessScalingFunctions.SingleOrDefault(lsFunc => lsFunc.Frequency == frequency);
            if (func != null)
            {
                func.Remove(point);
            }
        }

        /// <summary>
        /// Behaves like RemovePoint: an unknown frequency does nothing, and duplicate frequencies
        /// throw.
        /// </summary>
        public void ChangeExclusionStatus(short frequency, LoudnessScalingPoint point, bool exclude)
        {
            LoudnessScalingFunction func = LoudnessScalingFunctions.SingleOrDefault(lsFunc => lsFunc.Frequency == frequency);
            if (func != null)
            {
                func.ChangeExclusionStatus(point, exclude);
            }
        }

        /// <summary>
        /// Shared by all Update methods and RemoveFunction; a missing frequency gets a new empty
        /// function appended at the end of the list, so list order follows the order in which
        /// frequencies first appear.
        /// </summary>
        private LoudnessScalingFunction GetOrCreateUpdateFunction(short frequency)
        {
            LoudnessScalingFunction func = GetFunction(frequency);
            if (func == null)
            {
                func = new LoudnessScalingFunction { Frequency = frequency };
                AddFunction(func);
            }
            return func;
        }

        /// <summary>
        /// Adds a non-excluded data point; for example, Update(1000, 60, 3) on empty data creates
        /// the 1000 function and adds one point, making PointCount 1.
        /// </summary>
        public void Update(short frequency, short intensity, short loudness)
        {
            var function = GetOrCreateUpdateFunction(frequency);
            function.AddToData(intensity, loudness, false);
        }

        public void UpdateComment(short frequency, string comment)
        {
            var function = GetOrCreateUpdateFunction(frequency);
            function.Comment = comment;
        }

        /// <summary>
        /// Same as Update but lets the caller choose whether the point is excluded.
        /// </summary>
        public void UpdateExcluded(short frequency, short intensity, short loudness, bool excluded)
        {
            var function = GetOrCreateUpdateFunction(frequency);
            function.AddToData(intensity, loudness, excluded);
        }

        /// <summary>
        /// Norm and result points go into their own lists and do not change PointCount or IsEmpty.
        /// </summary>
        public void UpdateNorm(short frequency, short intensity, short loudness)
        {
            var function = GetOrCreateUpdateFunction(frequency);
            function.AddToNorm(new LoudnessScalingPoint(intensity, loudness));
        }

        public void UpdateResult(short frequency, short intensity, short loudness)
        {
            var function = GetOrCreateUpdateFunction(frequency);
            function.AddToResult(new LoudnessScalingPoint(intensity, loudness));
        }

        /// <summary>
        /// For an unknown frequency the helper first appends a new function, and Remove then takes
        /// it out again, so the list ends up unchanged.
        /// </summary>
        public void RemoveFunction(short frequency)
        {
            LoudnessScalingFunctions.Remove(GetOrCreateUpdateFunction(frequency));
        }

        private void AddFunction(LoudnessScalingFunction function)
        {
            LoudnessScalingFunctions.Add(function);
        }

        /// <summary>
        /// The only lookup that tolerates a null list; it returns the first function with that
        /// frequency, or null.
        /// </summary>
        public LoudnessScalingFunction GetFunction(short frequency)
        {
            if (LoudnessScalingFunctions == null)
            {
                return null;
            }
            return LoudnessScalingFunctions.FirstOrDefault(lsFunction => lsFunction.Frequency == frequency);
        }

        /// <summary>
        /// The instance part of the data type is removed before comparing, so any instance of the
        /// left loudness scaling type counts as left and every other type counts as right.
        /// </summary>
        private static bool IsLeft(DataType type)
        {
            return DataTypeHelper.DataTypeWithoutInstance(type) == DataType.LoudnessScalingLeft;
        }

        /// <summary>
        /// A binaural session maps to Both whatever side the data type gives; otherwise the side
        /// comes from the data type alone.
        /// </summary>
        private static EarStates GetRouting(DataType dataType, TLSBinaural binaural)
        {
            var routing = IsLeft(dataType) ? EarStates.Left : EarStates.Right;

            //Binaural first overwrites single ear info
            if (binaural == TLSBinaural.Binaural)
            {
                routing = EarStates.Both;
            }
            return routing;
        }

        /// <summary>
        /// Picks the base output for the session's output kind and moves it to the given side with
        /// MeasCondHelper.ChangeToSide.
        /// </summary>
        private static TSignalOutput ConvertSignalOutput(TLSSignalOutput signalOutput, EarStates side, bool isHfPhone)
        {
            switch (signalOutput)
            {
                case TLSSignalOutput.Phone:
                    // The session keeps phone type as a separate HfPhone flag, which selects
                    // between the two phone outputs here; ToNoah writes that flag from IsPhone2.
                    return isHfPhone
                        ? MeasCondHelper.ChangeToSide(TSignalOutput.TIP_HFphone, side)
                        : MeasCondHelper.ChangeToSide(TSignalOutput.TIP_Phone, side);
                case TLSSignalOutput.Freefield:
                    return MeasCondHelper.ChangeToSide(TSignalOutput.TIP_None, side);
                case TLSSignalOutput.bilateral:
                    return MeasCondHelper.ChangeToSide(TSignalOutput.TIP_Splitter, side);
                case TLSSignalOutput.TwoPhones:
                    return MeasCondHelper.ChangeToSide(TSignalOutput.TIP_BP10_PH10, side);

                // These kinds, and any value not listed, give TIP_Empty, so the stored signal
                // output ends up empty.
                case TLSSignalOutput.Left:
                case TLSSignalOutput.Right:
                case TLSSignalOutput.None:
                default:
                    return TSignalOutput.TIP_Empty;
            }
        }


        /// <summary>
        /// Maps the session's signal enum to the app's signal enum; kinds with no match give
        /// Unknown.
        /// </summary>
        private static TSignalType ConvertSignalType(TLSSignalType signal)
        {
            switch (signal)
            {
                case TLSSignalType.SL_BB: return TSignalType.Noise_BB;
                case TLSSignalType.SL_NB1: return TSignalType.Noise_NB1;
                case TLSSignalType.SL_NB2: return TSignalType.Noise_NB2;
                case TLSSignalType.SL_Speech: return TSignalType.HistandardISOSpeech;
                // Siren shares Noise_NB2 with SL_NB2, so after a round trip through ToNoah a siren
                // signal comes back as SL_NB2.
                case TLSSignalType.SL_Siren: return TSignalType.Noise_NB2;
                case TLSSignalType.SL_MCLD: return TSignalType.HistandardMCLDSpeech;
                case TLSSignalType.SL_1000S: return TSignalType.Puretone_1000S;
                case TLSSignalType.SL_1000SC: return TSignalType.Puretone_1000SC;

                // These are listed explicitly but end in the same Unknown result as the default.
                case TLSSignalType.SL_L:
                case TLSSignalType.SL_R:
                case TLSSignalType.SL_2900S:
                case TLSSignalType.SL_3000S:
                case TLSSignalType.SL_4000S:
                case TLSSignalType.SL_NB3:
                case TLSSignalType.SL_2900SC:
                case TLSSignalType.SL_3000SC:
                case TLSSignalType.SL_Tone:
                case TLSSignalType.SL_WMCLD:
                case TLSSignalType.SL_WSpeech:
                default:
                    return TSignalType.Unknown;
            }
        }

        /// <summary>
        /// Maps many app outputs to the four session kinds, so the exact transducer is lost and, on
        /// the way back, rebuilt only from the HfPhone flag and the side.
        /// </summary>
        private static TLSSignalOutput ConvertSignalOutput(TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case TSignalOutput.TIP_Phone:
                case TSignalOutput.TIP_HFphone:
                case TSignalOutput.TIP_HDA13:
                case TSignalOutput.TIP_HDA13_HFphone:
                case TSignalOutput.TIP_HDA13_HDA13:
                case TSignalOutput.TIP_HDA13_HFphone_HDA13_HFphone:
                case TSignalOutput.TIP_Phone_HFphone:
                case TSignalOutput.TIP_HFphone_Phone:
                    return TLSSignalOutput.Phone;

                case TSignalOutput.TIP_None:
                case TSignalOutput.TIP_None_None:
                case TSignalOutput.TIP_None_TwoMonosWithTwoPhones:
                case TSignalOutput.TIP_ActiveMotorsPatCanalMode:
                    return TLSSignalOutput.Freefield;

                case TSignalOutput.TIP_Splitter:
                case TSignalOutput.TIP_SplitterWithPhone:
                case TSignalOutput.TIP_SplitterWithPhoneWithPhone:
                case TSignalOutput.TIP_ActiveMotorsPatCanalMode2:
                    return TLSSignalOutput.bilateral;

                case TSignalOutput.TIP_BP10_PH10:
                case TSignalOutput.TIP_BP10_PH10_Phone:
                case TSignalOutput.TIP_Phone_BP10_PH10:
                case TSignalOutput.TIP_BP10_PH10_HFphone:
                    return TLSSignalOutput.TwoPhones;

                case TSignalOutput.TIP_Empty:
                case TSignalOutput.Past:
                default:
                    return TLSSignalOutput.None;
            }
        }

        /// <summary>
        /// Reverse of the signal type mapping; Noise_BB and the seven other matched types map back
        /// to their session value.
        /// </summary>
        private static TLSSignalType ConvertSignalType(TSignalType signalType)
        {
            switch (signalType)
            {
                case TSignalType.Noise_NB1:
                    return TLSSignalType.SL_NB1;

                case TSignalType.Noise_NB2:
                    return TLSSignalType.SL_NB2;

                case TSignalType.HistandardISOSpeech:
                    return TLSSignalType.SL_Speech;

                case TSignalType.HistandardMCLDSpeech:
                    return TLSSignalType.SL_MCLD;

                case TSignalType.Noise_BB:
                    return TLSSignalType.SL_BB;

                case TSignalType.Puretone_1000S:
                    return TLSSignalType.SL_1000S;

                case TSignalType.Puretone_1000SC:
                    return TLSSignalType.SL_1000SC;

                case TSignalType.Puretone_2900S:
                case TSignalType.Puretone_3000S:
                case TSignalType.Puretone_4000S:
                case TSignalType.Noise_NB3:
                case TSignalType.Puretone_2900SC:
                case TSignalType.Puretone_3000SC:
                case TSignalType.Tone:
                case TSignalType.WorldStandardMCLDSpeech:
                case TSignalType.WorldStandardSpeech:
                case TSignalType.SingleInterval_125:
                case TSignalType.SingleInterval_250:
                case TSignalType.SingleInterval_500:
                case TSignalType.SingleInterval_750:
                case TSignalType.SingleInterval_1000:
                case TSignalType.SingleInterval_1500:
                case TSignalType.SingleInterval_2000:
                case TSignalType.SingleInterval_3000:
                case TSignalType.SingleInterval_4000:
                case TSignalType.SingleInterval_6000:
                case TSignalType.SingleInterval_8000:
                case TSignalType.Spondee:
                case TSignalType.ActiveMotorsMCLDSpeech:
                case TSignalType.ActiveMotorsISO7029Speech:
                case TSignalType.ActiveMotorsNoise:
                case TSignalType.EvemoDifferenceSpeech:
                case TSignalType.PatCanalMCL:
                case TSignalType.Unknown:
                default:
                    // Unmatched types give the enum's default value, not a dedicated unknown
                    // member.
                    return default(TLSSignalType);
            }
        }

        /// <summary>
        /// Used by ToNoah with the side taken from the signal output. Any condition other than
        /// Unaided, Aided or Unknown2, or an aided side other than Left, Right or Both, throws
        /// ArgumentOutOfRangeException, which makes ToNoah throw.
        /// </summary>
        private static TLSAided ConvertAided(THICondition aided, EarStates side)
        {
            switch (aided)
            {
                case THICondition.Unaided:
                    return TLSAided.Unaided;

                // Unknown2 is written out as aided, and on reading back it becomes Aided.
                case THICondition.Aided:
                case THICondition.Unknown2:
                    switch (side)
                    {
                        case EarStates.Left:
                            return TLSAided.AidedLeft;

                        case EarStates.Right:
                            return TLSAided.AidedRight;

                        case EarStates.Both:
                            return TLSAided.AidedBoth;

                        default:
                            throw new ArgumentOutOfRangeException("side");
                    }

                default:
                    throw new ArgumentOutOfRangeException("aided");
            }
        }

        /// <summary>
        /// Any of the three aided values gives Aided, and every other value, including unlisted
        /// ones, gives Unaided, so the side is dropped on reading.
        /// </summary>
        private static THICondition ConvertAided(TLSAided aided)
        {
            return aided == TLSAided.AidedBoth || aided == TLSAided.AidedLeft || aided == TLSAided.AidedRight
                       ? THICondition.Aided
                       : THICondition.Unaided;
        }


        /// <summary>
        /// Returns a deep copy through the copy constructor; TypedClone gives the same copy already
        /// cast.
        /// </summary>
        public object Clone()
        {
            return new LoudnessScalingData(this);
        }

        public LoudnessScalingData TypedClone()
        {
            return (LoudnessScalingData)Clone();
        }

        /// <summary>
        /// Same deep copy as the copy constructor, but into an existing instance, so references to
        /// this object stay valid while its three parts are replaced.
        /// </summary>
        public void InitializeFrom(LoudnessScalingData source)
        {
            ActionStatus = (ActionStatus)source.ActionStatus.Clone();
            lsMeasSettings = (LsMeasCond)source.lsMeasSettings.Clone();
            LoudnessScalingFunctions = (VarList<LoudnessScalingFunction>)source.LoudnessScalingFunctions.Clone();
        }

        /// <summary>
        /// Overwrites the action status fields and settings but adds functions to the existing list
        /// rather than clearing it, so calling this on an instance that already has functions can
        /// leave two functions for one frequency.
        /// </summary>
        public void FromNoah(ActionData actionData, Data.LoudnessScaling.LoudnessScaling_100.LoudnessScalingSession loudnessScalingSession1XX_X)
        {
            // Side, editing state and sub type are set here from the action data, whatever they
            // were before.
            ActionStatus.DateTime = actionData.ActionId.DateTime;
            ActionStatus.Description = actionData.Description;
            ActionStatus.ModuleId = actionData.ModuleId;
            ActionStatus.IsLeft = IsLeft(actionData.ActionId.DataType);
            SetIsEditing(false);
            SetSubType(0);

            // Convert the old session format to the new one:
            LoudnessScalingSession loudnessScalingSession = Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession.FromFormat1XX_X(loudnessScalingSession1XX_X);

            // Runs before any point is read and relies on ModuleId set above; the conversion that
            // follows divides loudness by 200.
            FixupAuricalPlusData(loudnessScalingSession);

            // Only two measurement slots exist. The loop takes the first A-weighted one and the
            // break at its end stops it, so a B-weighted slot is never loaded. If neither slot is
            // A-weighted, no settings or functions are loaded.
            for (int index = 0; index < 2; index++)
            {
                if (loudnessScalingSession.LoudnessScaling[index].dBWeighting != TLSdBWeighting.A_weighted)
                {
                    continue;
                }

                lsMeasSettings.SignalType =
                    ConvertSignalType(loudnessScalingSession.LoudnessScaling[index].Signal);

                // The routing comes from the action's data type and the binaural flag, not from
                // the measurement slot, so both slots would give the same side.
                var ear =
                    GetRouting(actionData.ActionId.DataType, loudnessScalingSession.ExtendedMeasCond.Binaural);

                var isHfPhone = loudnessScalingSession.MeasurementSettings.HfPhone;
                lsMeasSettings.SignalOutput =
                    ConvertSignalOutput(loudnessScalingSession.LoudnessScaling[index].SignalOutput,
                                        ear, isHfPhone);

                lsMeasSettings.Aided = ConvertAided(loudnessScalingSession.ExtendedMeasCond.Aided);
                lsMeasSettings.NumberOfCategories = loudnessScalingSession.ExtendedMeasCond.Categories;

                // Load all new parameters
                lsMeasSettings.Method = loudnessScalingSession.MeasurementSettings.Method;
                lsMeasSettings.ApplyDoublePresentation =
                    loudnessScalingSession.MeasurementSettings.ApplyDoublePresentation;
                lsMeasSettings.DoublePresentationTime =
                    loudnessScalingSession.MeasurementSettings.DoublePresentationTime;
                lsMeasSettings.LevelInterval = loudnessScalingSession.MeasurementSettings.LevelInterval;
                lsMeasSettings.MeasurementsPerPoint = loudnessScalingSession.MeasurementSettings.MeasurementsPerPoint;
                lsMeasSettings.ShuffleFrequencies = loudnessScalingSession.MeasurementSettings.ShuffleFrequencies;
                lsMeasSettings.UclOffet = loudnessScalingSession.MeasurementSettings.UclOffet;

                // Each frequency entry becomes a new function, in the session's order. Entries are
                // not checked for validity here, so the session's Data.Count decides how many
                // functions appear.
                for (int function = 0;
                    function < loudnessScalingSession.LoudnessScaling[index].Data.Count;
                    ++function)
                {
                    var newFunc = new LoudnessScalingFunction();
                    newFunc.Frequency = loudnessScalingSession.LoudnessScaling[index].Data[function].Frequency;

                    for (int point = 0; point < loudnessScalingSession.LoudnessScaling[index].Data[function].RawData.Count; ++point)
                    {
                        TLSPoint oldPoint = loudnessScalingSession.LoudnessScaling[index].Data[function].RawData[point];
                        // Loudness is divided by 200 with integer division, so a stored 1000
                        // becomes 5 and a stored 1099 also becomes 5; ToNoah multiplies by 200
                        // again, giving 1000.
                        newFunc.AddToData(new LoudnessScalingPoint(oldPoint.Level,
                            (short)(oldPoint.Loudness / 200)));
                    }

                    // Excluded points are kept apart in the session and matched back by slot index
                    // and frequency position, the same pair ToNoah writes; they are added after
                    // the raw points with the third constructor argument set to true.
                    foreach (ExcludedPointsInfo excludedInfo in loudnessScalingSession.ExcludedPointsInfo)
                    {
                        if (excludedInfo.MeasurementRefIndex == index && excludedInfo.FrequencyRefIndex == function)
                        {
                            foreach (TLSPoint excludedPoint in excludedInfo.ExcludedPoints)
                            {
                                newFunc.AddToData(new LoudnessScalingPoint(excludedPoint.Level, (short)(excludedPoint.Loudness / 200), true));
                            }
                        }
                    }

                    // Norm and result points get the same divide-by-200 scaling as the raw data.
                    for (int norm = 0; norm < loudnessScalingSession.LoudnessScaling[index].Data[function].Norm.Count; ++norm)
                    {
                        TLSPoint oldPoint = loudnessScalingSession.LoudnessScaling[index].Data[function].Norm[norm];
                        newFunc.AddToNorm(new LoudnessScalingPoint(oldPoint.Level,
                            (short)(oldPoint.Loudness / 200)));
                    }

                    for (int result = 0;
                        result < loudnessScalingSession.LoudnessScaling[index].Data[function].ScalingResult.Count;
                        ++result)
                    {
                        TLSPoint oldPoint =
                            loudnessScalingSession.LoudnessScaling[index].Data[function].ScalingResult[result];
                        newFunc.AddToResult(new LoudnessScalingPoint(oldPoint.Level,
                            (short)(oldPoint.Loudness / 200)));
                    }

                    // Comments are looked up by the same position as the frequency entry in the
                    // comment list of the slot being read.
                    newFunc.Comment = index == 0
                                          ? loudnessScalingSession.Measument1Comments[function].Comment
                                          : loudnessScalingSession.Measument2Comments[function].Comment;
                    AddFunction(newFunc);
                }
                break;
            }
        }

        /// <summary>
        /// Applies only to the module id checked below and rewrites the session in place. Raw
        /// levels are multiplied by 10 and raw loudness by 100, while norm and result loudness are
        /// multiplied by 10. For example, a raw loudness of 10 becomes 1000, which FromNoah then
        /// divides to 5.
        /// </summary>
        private void FixupAuricalPlusData(LoudnessScalingSession loudnessScalingSession)
        {
            if (ActionStatus.ModuleId != 1312721)
                return;

            // The bounds assume 2 slots, 11 frequencies, 50 raw points and 3 norm and result
            // points in each session.
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 11; ++j)
                {
                    for (int k = 0; k < 50; ++k)
                    {
                        // Each list stops at the first invalid point, so points after a gap are
                        // left unscaled.
                        if (!loudnessScalingSession.LoudnessScaling[i].Data[j].RawData[k].IsValid())
                        {
                            break;
                        }
                        loudnessScalingSession.LoudnessScaling[i].Data[j].RawData[k].Level *= 10;
                        loudnessScalingSession.LoudnessScaling[i].Data[j].RawData[k].Loudness *= 100;
                    }

                    for (int k = 0; k < 3; ++k)
                    {
                        if (!loudnessScalingSession.LoudnessScaling[i].Data[j].Norm[k].IsValid())
                        {
                            break;
                        }
                        loudnessScalingSession.LoudnessScaling[i].Data[j].Norm[k].Loudness *= 10;
                    }

                    for (int k = 0; k < 3; ++k)
                    {
                        if (!loudnessScalingSession.LoudnessScaling[i].Data[j].ScalingResult[k].IsValid())
                        {
                            break;
                        }
                        loudnessScalingSession.LoudnessScaling[i].Data[j].ScalingResult[k].Loudness *= 10;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the data into a new 110_1 session. Both slots get headers, but only slot 0
        /// (A-weighted) gets points, comments and excluded points, which matches FromNoah reading
        /// only the A-weighted slot. It also calls UpdateResultFromData on every written function,
        /// so this method changes the functions it reads.
        /// </summary>
        public LoudnessScalingSession ToNoah()
        {
            var loudnessScalingSession1XX_X = new LoudnessScalingSession();
            // The binaural flag comes from the signal output; reading it back, FromNoah turns
            // Binaural into routing on both ears.
            loudnessScalingSession1XX_X.ExtendedMeasCond.Binaural =
                lsMeasSettings.SignalOutput.IsBinaural()
                    ? TLSBinaural.Binaural
                    : TLSBinaural.Monaural;

            // Throws ArgumentOutOfRangeException when the aided condition or the output's side has
            // no session equivalent.
            loudnessScalingSession1XX_X.ExtendedMeasCond.Aided =
                ConvertAided(lsMeasSettings.Aided,
                             lsMeasSettings.SignalOutput.GetSide());

            loudnessScalingSession1XX_X.ExtendedMeasCond.Categories = lsMeasSettings.NumberOfCategories;

            loudnessScalingSession1XX_X.ExtendedMeasCond.MaxAnswer = -32767;

            loudnessScalingSession1XX_X.ExtendedMeasCond.Method = new TLSMethod
            {
                MethodId = TLSMethodId.Unknown,
                Name = String.Empty
            };

            // Populate the session with the measurement settings
            loudnessScalingSession1XX_X.MeasurementSettings.Method = lsMeasSettings.Method;
            loudnessScalingSession1XX_X.MeasurementSettings.ApplyDoublePresentation = lsMeasSettings.ApplyDoublePresentation;
            loudnessScalingSession1XX_X.MeasurementSettings.DoublePresentationTime = lsMeasSettings.DoublePresentationTime;
            loudnessScalingSession1XX_X.MeasurementSettings.HfPhone = lsMeasSettings.SignalOutput.IsPhone2();
            loudnessScalingSession1XX_X.MeasurementSettings.LevelInterval = lsMeasSettings.LevelInterval;
            loudnessScalingSession1XX_X.MeasurementSettings.MeasurementsPerPoint = lsMeasSettings.MeasurementsPerPoint;
            loudnessScalingSession1XX_X.MeasurementSettings.ShuffleFrequencies = lsMeasSettings.ShuffleFrequencies;
            loudnessScalingSession1XX_X.MeasurementSettings.UclOffet = lsMeasSettings.UclOffet;

            // First measurement, A-weighted
            loudnessScalingSession1XX_X.LoudnessScaling[0].dBWeighting = TLSdBWeighting.A_weighted;
            loudnessScalingSession1XX_X.LoudnessScaling[0].Signal =
                ConvertSignalType(LsMeasSettings.SignalType);

            loudnessScalingSession1XX_X.LoudnessScaling[0].SignalOutput =
                ConvertSignalOutput(lsMeasSettings.SignalOutput);

            // Second measurement, B-weighted
            loudnessScalingSession1XX_X.LoudnessScaling[1].dBWeighting = TLSdBWeighting.B_weighted;
            // The B-weighted slot repeats the A-weighted signal and output but gets no data
            // points.
            loudnessScalingSession1XX_X.LoudnessScaling[1].Signal = 
                ConvertSignalType(LsMeasSettings.SignalType);
            loudnessScalingSession1XX_X.LoudnessScaling[1].SignalOutput =
                ConvertSignalOutput(lsMeasSettings.SignalOutput);

            // At most 11 functions are written, taken in list order; any beyond the eleventh are
            // dropped.
            var maxFrequencies = Math.Min(11, LoudnessScalingFunctions.Count);
            for (int freq = 0; freq < maxFrequencies; freq++)
            {
                LoudnessScalingFunction func = LoudnessScalingFunctions[freq];
                TLSMeasurementOneFreq oneFreq = loudnessScalingSession1XX_X.LoudnessScaling[0].Data[freq];

                oneFreq.Frequency = (short)func.Frequency;

                loudnessScalingSession1XX_X.Measument1Comments[freq].Comment = func.Comment;

                // Counts only the non-excluded points written into RawData; once 50 are written,
                // further non-excluded points are dropped, while excluded points are all kept.
                short index = 0;

                var excludedInfo = new ExcludedPointsInfo { FrequencyRefIndex = freq, MeasurementRefIndex = 0 };
                for (int point = 0; point < func.Data.Count; point++)
                {
                    // Loudness is multiplied by 200 and cast to short, so only loudness values up
                    // to 163 fit without wrapping; for example, 5 is written as 1000.
                    if (func.Data[point].Excluded)
                    {
                        excludedInfo.ExcludedPoints.Add(new TLSPoint
                                                            {
                                                                Level = func.Data[point].Intensity,
                                                                Loudness = (short)(func.Data[point].Loudness * 200)
                                                            });
                    }
                    else if (index < 50)
                    {
                        oneFreq.RawData[index].Level = func.Data[point].Intensity;
                        oneFreq.RawData[index].Loudness = (short)(func.Data[point].Loudness * 200);
                        index++;
                    }
                }
                // An entry is added for every written frequency, even when it holds no excluded
                // points.
                loudnessScalingSession1XX_X.ExcludedPointsInfo.Add(excludedInfo);

                // Norm and result points are written at most up to the function's
                // ExternalNormCount and ExternalResultCount, not the full list lengths.
                for (int norm = 0; norm < func.ExternalNormCount; norm++)
                {
                    oneFreq.Norm[norm].Level = func.Norm[norm].Intensity;
                    oneFreq.Norm[norm].Loudness = (short)(func.Norm[norm].Loudness * 200);
                }

                // Results are recalculated from the data before they are written, so the stored
                // results reflect the current points rather than those loaded earlier.
                func.UpdateResultFromData();

                for (int res = 0; res < func.ExternalResultCount; res++)
                {
                    oneFreq.ScalingResult[res].Level = func.Result[res].Intensity;
                    oneFreq.ScalingResult[res].Loudness = (short)(func.Result[res].Loudness * 200);
                }
            }
            return loudnessScalingSession1XX_X;
        }

        /// <summary>
        /// Compares all properties in this instance to other.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>True if the two instances are equal; False otherwise</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a LoudnessScalingData, including null, is unequal. The three
            // checks run in order and the first mismatch ends the comparison.
            var lsData = obj as LoudnessScalingData;
            if (lsData == null)
            {
                return false;
            }

            if (!ActionStatusEquality(lsData))
            {
                return false;
            }

            if (!MeasCondEquality(lsData))
            {
                return false;
            }

            if (!FunctionEquality(lsData))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two null statuses are equal. Otherwise only the timestamps are compared, so side,
        /// description, module and editing state do not affect equality.
        /// </summary>
        private bool ActionStatusEquality(LoudnessScalingData lsData)
        {
            if (ActionStatus == null)
            {
                return lsData.ActionStatus == null;
            }
            if (lsData.ActionStatus == null)
            {
                return false;
            }
            return ActionStatus.DateTime == lsData.ActionStatus.DateTime;
        }

        /// <summary>
        /// Settings equality is left to LsMeasCond.Equals, which also handles the case where the
        /// other side's settings are null.
        /// </summary>
        private bool MeasCondEquality(LoudnessScalingData lsData)
        {
            if (lsMeasSettings == null)
            {
                return lsData.lsMeasSettings == null;
            }
            return lsMeasSettings.Equals(lsData.lsMeasSettings);
        }

        /// <summary>
        /// Functions must match in the same order; the same functions in another order are not
        /// equal through AreEqualIfOrdered.
        /// </summary>
        private bool FunctionEquality(LoudnessScalingData lsData)
        {
            if (LoudnessScalingFunctions == null)
            {
                return lsData.LoudnessScalingFunctions == null;
            }
            return LoudnessScalingFunctions.AreEqualIfOrdered(lsData.LoudnessScalingFunctions);
        }

        /// <summary>
        /// The constant hash means equal instances always hash alike, even after the state that
        /// Equals compares changes, but every instance falls into the same hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 42;
        }

        /// <summary>
        /// Orders points by X, which for contour curves is the frequency.
        /// </summary>
        private static int xComparison(Point a, Point b)
        {
            return a.X.CompareTo(b.X);
        }

        /// <summary>
        /// Returns Dictionary from category number => contour curve.
        /// </summary>
        public Dictionary<int, List<Point>> ContourCurves10
        {
            // Gives 11 categories, 0 to 50 in steps of 5, each with one curve.
            get
            {
                List<int> loudnessCategories = new List<int> { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 };
                return GetContourCurves(loudnessCategories);
            }
        }

        /// <summary>
        /// Returns Dictionary from category number => contour curve.
        /// </summary>
        public Dictionary<int, List<Point>> ContourCurves
        {
            // Gives only the five odd-multiple categories 5, 15, 25, 35 and 45.
            get
            {
                List<int> loudnessCategories = new List<int> { 5, 15, 25, 35, 45 };
                return GetContourCurves(loudnessCategories);
            }
        }

        /// <summary>
        /// For each category it builds one curve: for each fitted function, a point at that
        /// function's frequency whose Y is the fit's inverse at the category. Every category gets a
        /// key even when no function has a fit, in which case its list is empty.
        /// </summary>
        private Dictionary<int, List<Point>> GetContourCurves(List<int> loudnessCategories)
        {
            var returnedContourCurves = new Dictionary<int, List<Point>>();
            foreach (var category in loudnessCategories)
            {
                returnedContourCurves.Add(category, new List<Point>());
            }

            foreach (LoudnessScalingFunction function in LoudnessScalingFunctions)
            {
                // Functions without a fit are skipped, so a curve can have fewer points than there
                // are functions.
                if (function.DataFit != null)
                {
                    foreach (var category in loudnessCategories)
                    {
                        returnedContourCurves[category].Add(new Point(function.Frequency, function.DataFit.FInverse(category)));
                    }
                }
            }

            // Sorting by frequency is needed because the functions are kept in insertion order,
            // not frequency order.
            Comparison<Point> xComp = xComparison;
            foreach (var contourCurve in returnedContourCurves.Values)
            {
                contourCurve.Sort(xComp);
            }
            return returnedContourCurves;
        }

        /// <summary>
        /// Shows the time of day only, not the date, along with the side and the total number of
        /// data points.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[DateTime={0}. IsLeft = {1}. PointCount = {2}.]", ActionStatus.DateTime.TimeOfDay,
                                 ActionStatus.IsLeft, PointCount);
        }

        /// <summary>
        /// Set by its field initializer, which runs before any constructor body, so Init can pass
        /// it to the new ActionStatus as its description.
        /// </summary>
        private readonly string noahDescription = StringResource.LoudnessScaling;
    }
}
