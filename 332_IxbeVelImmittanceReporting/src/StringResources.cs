/*
 * Turns enum values and reflex test state into display text taken from string resources.
 * EnumResourceProvider builds its whole value-to-text table on first use, looking up each key by
 * name. EnumUtil does the same for reflex signal types and stimulus outputs, using fixed tables
 * built on first call. It also formats a reflex test's stimulus level or threshold marker.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using System.Globalization;
using System;
using System.Resources;

namespace IxbeVel.Immittance.Reporting
{
        /// <summary>
        /// T must be an enum type, or Enum.GetValues throws when the table is first built.
        /// </summary>
        public class EnumResourceProvider<T>
        {
            /// <summary>
            /// The ResourceManager built from this type reads the resources named after the type,
            /// in its assembly.
            /// </summary>
            private readonly System.Type _resourceType;
            /// <summary>
            /// This stays null until the first GetString call and is never rebuilt afterwards. The
            /// texts therefore stay in the UI culture that was current at that first call.
            /// </summary>
            private Dictionary<T, string> _resourceStrings;
            private const string prefix = "Enum";

            public EnumResourceProvider(System.Type resourceType)
            {
                _resourceType = resourceType;
            }
            public string GetString(T value)
            {
                EnsureResources();
                // A value that is not a declared member, such as an integer cast to T, throws
                // KeyNotFoundException.
                return _resourceStrings[value];
            }
            private void EnsureResources()
            {
                if(_resourceStrings != null) return;
                
                Type typeInfo = typeof(T);
                var resourceManager = new ResourceManager(_resourceType);
                // Alias members share a value: each value once.
                var values = Enum.GetValues(typeInfo).Cast<T>().Distinct();
                string typeName = typeInfo.Name;
                _resourceStrings = new Dictionary<T, string>();
                foreach(var value in values)
                {
                    try
                    {
                        // The key is "Enum", then the type name, then the member name. For a
                        // member Left of an enum named Ear this gives EnumEarLeft, a key that the
                        // string resources define.
                        var resourceString = resourceManager.GetString(prefix + typeName + value.ToString());
                        // A missing or empty resource becomes visible placeholder text, so the
                        // table still has an entry for every value.
                        if(string.IsNullOrEmpty(resourceString))
                        {
                            resourceString = "Not translated " + typeName + "." + value.ToString();
                        }
                        _resourceStrings.Add(value, resourceString);
                    }
                    catch
                    {
                        // Any failure during the lookup is confined to this one value. It gets
                        // placeholder text and the loop goes on to the remaining values.
                        _resourceStrings.Add(value, "No resource available " + typeName + "." + value.ToString());
                    }
                }
            }
        }
    static public class EnumUtil
    {
        /// <summary>
        /// Both tables are filled on their first call and kept afterwards. Their texts use
        /// StringResources.Culture as it was at that moment.
        /// </summary>
        private static SortedList<ReflexSignalType, string> _reflexSignalTypeConverterDictionary;
        private static SortedList<StimulusOutput, string> _stimulusOutputConverterDictionary;
        static public string ReflexSignalTypeToString(ReflexSignalType reflexSignalType)
        {
            if (_reflexSignalTypeConverterDictionary == null)
            {
                _reflexSignalTypeConverterDictionary = new SortedList<ReflexSignalType, string>
                {
                    {ReflexSignalType.None, StringResources.None},
                    {ReflexSignalType.LowPass250Hz, StringResources.Freq250Hz},
                    {ReflexSignalType.LowPass500Hz, StringResources.Freq500Hz},
                    {ReflexSignalType.LowPass1kHz, StringResources.Freq1kHz},
                    {ReflexSignalType.LowPass2kHz, StringResources.Freq2kHz},
                    {ReflexSignalType.LowPass3kHz, StringResources.Freq3kHz},
                    {ReflexSignalType.LowPass4kHz, StringResources.Freq4kHz},
                    {ReflexSignalType.LowPass6kHz, StringResources.Freq6kHz},
                    {ReflexSignalType.BroadBand, StringResources.BBN},
                    {ReflexSignalType.LowBand, StringResources.LBN},
                    {ReflexSignalType.HighBand, StringResources.HBN},
                };
            }
            // A signal type not listed above throws KeyNotFoundException.
            return _reflexSignalTypeConverterDictionary[reflexSignalType];
        }
        static public string StimulusOutputToString(StimulusOutput stimulusOutput)
        {
            if (_stimulusOutputConverterDictionary == null)
            {
                _stimulusOutputConverterDictionary = new SortedList<StimulusOutput, string>
                {
                    {StimulusOutput.Ipsi, StringResources.Ipsi},
                    {StimulusOutput.Contra, StringResources.Contra},
                };
            }
            // Only Ipsi and Contra are mapped. Any other value throws KeyNotFoundException.
            return _stimulusOutputConverterDictionary[stimulusOutput];
        }

        public static string GetStimulusLevelText(IReflexTest test)
        {
            if(test == null)
            {
                return "";
            }

            string textToAppend = "";
            // A NaN level leaves the text empty. The invariant culture prints 95.5 as "95.5"
            // whatever the UI culture.
            if (!double.IsNaN(test.StimulusLevel))
            {
                textToAppend = test.StimulusLevel.ToString(CultureInfo.InvariantCulture);
            }
            // While a test runs, the level text is shown whatever the threshold status.
            if (!test.IsRunning)
            {
                // A stopped test with status None shows "*", and one with no acoustic reflex shows
                // the NT resource. Found or limited thresholds show the level, for example "90".
                // Any other status falls through to the level text below.
                switch(test.ThresholdStatus)
                {
                    case ThresholdStatus.None:
                        return "*";
                    case ThresholdStatus.NoAcousticReflex:
                        return StringResources.NT;
                    case ThresholdStatus.ThresholdFound:
                    case ThresholdStatus.ThresholdLimited:
                        return textToAppend;
                }
            }
            return textToAppend;
        }
    }
}
