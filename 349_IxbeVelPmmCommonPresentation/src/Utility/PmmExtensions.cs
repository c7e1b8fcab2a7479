using System;
using System.Collections.Generic;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    public static class PmmExtensions
    {
        /// <summary>
        /// Returns default(T) when the setting is null, empty or not a member name or number of T;
        /// Enum.TryParse here is case-sensitive.
        /// </summary>
        public static T ParseEnumSetting<T>(this string settingKey, ReportElementSettingsVO settings) where T : struct
        {
            var value = settings.GetStringSetting(settingKey);
            T result;
            if (!string.IsNullOrEmpty(value) &&
                Enum.TryParse(value, out result))
            {
                return result;
            }

            return default(T);
        }

        // The same, called on the settings with the key (156, 352, 361, 364, 365).
        public static T ParseEnumSetting<T>(this ReportElementSettingsVO settings, string settingKey) where T : struct
        {
            return ParseEnumSetting<T>(settingKey, settings);
        }

        public static bool GetBoolSettingValue(this ReportElementSettingsVO settings, string key)
        {
            return GetBoolSettingValue(key, settings);
        }

        /// <summary>
        /// A missing setting reads as false.
        /// </summary>
        public static bool GetBoolSettingValue(this string key, ReportElementSettingsVO settings) 
        {
            var value = settings.GetBooleanSetting(key);
            return value.HasValue && value.Value;
        }

        /// <summary>
        /// A missing setting reads as 0, so it cannot be told apart from a stored zero.
        /// </summary>
        public static double GetDoubleSettingValue(string key, ReportElementSettingsVO settings)
        {
            var value = settings.GetDoubleSetting(key);
            if (value.HasValue)
            {
                return value.Value;
            }

            return 0;
        }

        /// <summary>
        /// Transforms a set of measurement points into Curvepoints
        /// </summary>
        /// <param name="measurementPoints">the measurement pointts</param>
        /// <returns>A sequence of curve points</returns>
        public static IEnumerable<CurvePoint> ToCurvePoint(this IEnumerable<MeasurementPoint> measurementPoints)
        {
            List<CurvePoint> ret = new List<CurvePoint>();
            foreach (var mpoint in measurementPoints)
            {
                ret.Add(new CurvePoint(mpoint.Frequency, mpoint.Output));
            }

            return ret;
        }

        /// <summary>
        /// Same as ToCurvePoint but uses the Input level instead of Output.
        /// </summary>
        public static IEnumerable<CurvePoint> ToInputCurvePoint(this IEnumerable<MeasurementPoint> measurementPoints)
        {
            List<CurvePoint> ret = new List<CurvePoint>();
            foreach (var mpoint in measurementPoints)
            {
                ret.Add(new CurvePoint(mpoint.Frequency, mpoint.Input));
            }

            return ret;
        }

        /// <summary>
        /// Maps the target frequency and value into the same point type as the measurements so both
        /// can share a graph.
        /// </summary>
        public static IEnumerable<CurvePoint> ToCurvePoint(this IEnumerable<TargetCurvePoint> measurementPoints)
        {
            List<CurvePoint> ret = new List<CurvePoint>();
            foreach (var mpoint in measurementPoints)
            {
                ret.Add(new CurvePoint(mpoint.TargetFreq, mpoint.TargetValue));
            }

            return ret;
        }
    }
}
