namespace BriteMex.Plugin.Aud.Data.Configuration {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class MeasurementSettings {
        
        /// <summary>Base name of this resource table, which the property texts of the settings name.</summary>
        public const string GlobalResourceFileName = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings";

        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MeasurementSettings() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", typeof(MeasurementSettings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Frequency {
            get {
                return ResourceManager.GetString("Frequency", resourceCulture);
            }
        }

        public static string PulsedDurationOffTime {
            get {
                return ResourceManager.GetString("PulsedDurationOffTime", resourceCulture);
            }
        }

        public static string PulsedDurationOnTime {
            get {
                return ResourceManager.GetString("PulsedDurationOnTime", resourceCulture);
            }
        }

        public static string SoundFileFilter {
            get {
                return ResourceManager.GetString("SoundFileFilter", resourceCulture);
            }
        }

        public static string SpeechAdjustLevelAdaptiveProcedure {
            get {
                return ResourceManager.GetString("SpeechAdjustLevelAdaptiveProcedure", resourceCulture);
            }
        }

        public static string SpeechIncrementationLevelFirstWord {
            get {
                return ResourceManager.GetString("SpeechIncrementationLevelFirstWord", resourceCulture);
            }
        }

        public static string SpeechLevelAboveSRT {
            get {
                return ResourceManager.GetString("SpeechLevelAboveSRT", resourceCulture);
            }
        }

        public static string SpeechMinimumRequiredResponses {
            get {
                return ResourceManager.GetString("SpeechMinimumRequiredResponses", resourceCulture);
            }
        }

        public static string VraPattern {
            get {
                return ResourceManager.GetString("VraPattern", resourceCulture);
            }
        }

        public static string WarbleDepth {
            get {
                return ResourceManager.GetString("WarbleDepth", resourceCulture);
            }
        }

        public static string WarbleRate {
            get {
                return ResourceManager.GetString("WarbleRate", resourceCulture);
            }
        }
    }
}
