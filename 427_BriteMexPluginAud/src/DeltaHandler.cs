/*
 * Builds and applies property-level deltas by reflection over public instance properties that can
 * be both read and written, where null in a delta means no change. Merging takes each delta value
 * unless it is null, and otherwise falls back to the original. Extraction keeps a new value only
 * when it is non-null and not equal to the old one. MeasurementSettings has its own delta path,
 * which first calls each nested part's static extractor and then runs the generic pass over the
 * top-level properties.
 */
namespace BriteMex.Plugin.Aud
{
    using System;
    using System.Reflection;

    public static class DeltaHandler
    {
        /// <summary>
        /// T needs a parameterless constructor, and the result is a fresh instance, so neither
        /// input is changed.
        /// </summary>
        public static T CreateMergedObject<T>(T orgObject, T deltaObject) where T : new()
        {
            T mergedObject = new T();
            MergeDeltaObject<T>(mergedObject, orgObject, deltaObject);
            return mergedObject;
        }

        public static void MergeDeltaObject<T>(T newObject, T orgObject, T deltaObject)
        {
            Type objectType = typeof(T);

            foreach (var property in objectType.GetProperties(BindingFlags.Instance|BindingFlags.Public))
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;
                
                // The delta's value wins unless it is null. A non-nullable value-type property
                // comes back boxed and never null, so for those properties the delta's value is
                // always taken.
                var val = property.GetValue(deltaObject, null) ?? property.GetValue(orgObject, null);

                property.SetValue(newObject, val, null);
            }
        }

        public static T CreateDeltaObject<T>(T newObject, T oldObject)
        {
            // T must have a public constructor taking one bool; otherwise GetConstructor returns
            // null and the Invoke call fails.
            T deltaObject = (T)typeof(T).GetConstructor(new Type[] { typeof(bool) }).Invoke(new object[] { false });
            ExtractDeltaObject(deltaObject, newObject, oldObject);
            return deltaObject;
        }

        internal static void ExtractDeltaObject<T>(T deltaObject, T newObject, T oldObject)
        {
            Type objectType = typeof(T);

            foreach (var property in objectType.GetProperties(BindingFlags.Instance|BindingFlags.Public))
            {
                if (!property.CanRead || !property.CanWrite)
                    continue;

                var newVal = property.GetValue(newObject, null);
                var oldVal = property.GetValue(oldObject, null);

                // Example: old 3 and new 4 store 4, while old 3 and new 3, or a new null, store
                // null.
                var deltaVal = (newVal != null && !newVal.Equals(oldVal)) ? newVal : null;

                property.SetValue(deltaObject, deltaVal, null);
            }
        }

        public static MeasurementSettings CreateDeltaMeasurementSettings(MeasurementSettings newSettings, MeasurementSettings oldSettings)
        {
            MeasurementSettings deltaSettings = new MeasurementSettings(false);
            ExtractDeltaMeasurementSettings(deltaSettings, newSettings, oldSettings);
            return deltaSettings;
        }

        private static void ExtractDeltaMeasurementSettings(MeasurementSettings deltaSettings, MeasurementSettings newSettings, MeasurementSettings oldSettings)
        {
            MeasCond.ExtractDeltaMeasCond(deltaSettings.MeasCond, newSettings.MeasCond, oldSettings.MeasCond);
            TonePoint.ExtractDeltaTonePoint(deltaSettings.TonePoint, newSettings.TonePoint, oldSettings.TonePoint);
            SpeechPoint.ExtractDeltaSpeechPoint(deltaSettings.SpeechPoint, newSettings.SpeechPoint, oldSettings.SpeechPoint);
            SisiPoint.ExtractDeltaSisiPoint(deltaSettings.SisiPoint, newSettings.SisiPoint, oldSettings.SisiPoint);
            DLIPoint.ExtractDeltaDLIPoint(deltaSettings.DLIPoint, newSettings.DLIPoint, oldSettings.DLIPoint);
            MldPoint.ExtractDeltaMldPoint(deltaSettings.MldPoint, newSettings.MldPoint, oldSettings.MldPoint);
            InterCom.ExtractDeltaInterCom(deltaSettings.InterCom, newSettings.InterCom, oldSettings.InterCom);
            StreamingCond.ExtractDeltaStreamingCond(deltaSettings.StreamingCond, newSettings.StreamingCond, oldSettings.StreamingCond);
            UserDefinedFrequencyRange.ExtractDeltaUserDefinedFrequencyRange(deltaSettings.UserDefinedFrequencyRange, newSettings.UserDefinedFrequencyRange, oldSettings.UserDefinedFrequencyRange);

            // This generic pass runs last. A nested part property that is itself public and
            // writable therefore ends up holding the new settings' part when that part differs by
            // Equals from the old one, and null otherwise.
            ExtractDeltaObject<MeasurementSettings>(deltaSettings, newSettings, oldSettings);
        }
    }
}
