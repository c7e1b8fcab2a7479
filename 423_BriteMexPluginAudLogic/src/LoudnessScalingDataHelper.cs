/*
 * Creates loudness scaling records and reads or changes their stored measurement conditions
 * through extension methods, converting with EnumUtil between the stored values and the simpler
 * signal, transducer and aided enums. CreateNewData fills a record from the audiometer's current
 * measurement settings and the configuration, while GetEmpty builds one only from the values
 * passed in.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Diagnostics;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    // NOTE, ideally, this should not be any of AudService, AudKernelAccess(?), MeasurementSettingsHandler
    public static class LoudnessScalingDataHelper
    {
        public static LoudnessScalingData CreateNewData(DateTime id, TSignalOutput signalOutput, int subTypeCount)
        {
            // Device settings are read first so that Update can apply them after the initializer
            // has set the output and side.
            AudService.Instance.Audiometer.GetMeasurementSettings(out IMeasurementSettings deviceMs);
            var data = new LoudnessScalingData(id, subTypeCount)
            {
                LsSignalOutput = signalOutput,
                ActionStatus = { IsLeft = !MeasCondHelper.IsRight(signalOutput)},
            };
            
            data.Update(deviceMs, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings);
            return data;
        }

        public static void SetSignalOutputFrom(this LoudnessScalingData data, bool isLeft, TransducerSelection transducer)
        {
            // The ear decides the routing, which is combined with the transducer to give the
            // stored signal output.
            var routing = isLeft ? RoutingSelection.Left : RoutingSelection.Right;
            data.LsSignalOutput = MeasurementSettingsHelper.GetSignalOutput(routing, transducer);
        }

        public static AidedConditionSimple GetAidedConditionSimple(this LoudnessScalingData data)
        {
            return EnumUtil.GetAidedSimple(data.LsMeasSettings.Aided);
        }

        public static void SetAidedConditionSimple(this LoudnessScalingData data, AidedConditionSimple value)
        {
            data.LsMeasSettings.Aided = EnumUtil.GetThiAided(value);
        }

        public static Signal GetSignal(this LoudnessScalingData data)
        {
            return EnumUtil.GetSignal(data.LsMeasSettings.SignalType);
        }

        public static void SetSignal(this LoudnessScalingData data, Signal value)
        {
            data.LsMeasSettings.SignalType = EnumUtil.GetSignalType(value);
        }

        public static TransducerSelection GetTransducer(this LoudnessScalingData data)
        {
            return EnumUtil.GetTransducer(data.LsMeasSettings.SignalOutput);
        }

        /// <summary>
        /// True only if all four values are equal; signal, transducer and aided state are compared
        /// after conversion, so different stored values that map to the same simple value still
        /// match.
        /// </summary>
        public static bool Matches(this LoudnessScalingData data, Signal signal, TransducerSelection transducer, LoudnessScalingMethod method, AidedConditionSimple simple)
        {
            return data.GetSignal() == signal && data.GetTransducer() == transducer && data.Method == method && data.GetAidedConditionSimple() == simple;
        }

        /// <summary>
        /// Method, aided state and signal type come from the device settings, and the remaining
        /// fields come from the configuration; the signal output is left unchanged.
        /// </summary>
        public static void Update(this LoudnessScalingData data, IMeasurementSettings deviceMs, ILoudnessScalingMeasurementSettings configMs)
        {
            var conds = data.LsMeasSettings;
            conds.Method = deviceMs.MeasCond.LsMethod; // This deviceMs.MeasCond.LsMethod has been updated by having the setter called or deserializing its own xml. 
            conds.Aided = EnumUtil.THIConditionFromAidedCondition(deviceMs.MeasCond.GetAided());
            conds.SignalType = deviceMs.MeasCond.SignalType1;
            
            conds.ShuffleFrequencies = configMs.ShuffleFrequencies;
            // The offset looked up for the configured maximum UCL limit is stored as an int.
            conds.UclOffet = (int) EnumUtil.GetUclOffset(configMs.MaxUclLimit);
            conds.ApplyDoublePresentation = configMs.ApplyDoublePresentation;
            conds.DoublePresentationTime = configMs.DoublePresentationTime;
            conds.MeasurementsPerPoint = configMs.MeasurementsPerPoint;
            conds.LevelInterval = configMs.LevelInterval;
            conds.NumberOfCategories = EnumUtil.ToShort(configMs.CategoryCount);
        }

        public static void UpdateIsLeft(this LoudnessScalingData data)
        {
            var conds = data.LsMeasSettings;
            // An unsupported output is reported through WriteErrorAndFail, and IsLeft is still set
            // from it afterwards.
            if (!EnumUtil.IsSupportedByLs(conds.SignalOutput))
            {
                OdsTrace.Instance.WriteErrorAndFail("UpdateIsLeft says: SignalOutput = " + conds.SignalOutput);
            }
            data.ActionStatus.IsLeft = !EnumUtil.IsRight(conds.SignalOutput);
        }

        // NOTE, this method does not really belong in this type
        public static LoudnessScalingData GetEmpty(bool isLeft, Signal signal, LoudnessScalingMethod method, TransducerSelection transducer, AidedConditionSimple simple)
        {
            // IsLeft is taken directly from the argument and is not derived from the signal output
            // set below.
            var data = new LoudnessScalingData { ActionStatus = { IsLeft = isLeft } };
            data.SetSignal(signal);
            data.Method = method;
            data.SetSignalOutputFrom(isLeft, transducer);
            data.SetAidedConditionSimple(simple);
            return data;
        }
    }
}
