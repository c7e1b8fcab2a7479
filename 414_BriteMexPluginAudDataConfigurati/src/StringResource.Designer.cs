namespace BriteMex.Plugin.Aud.Data.Configuration {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class StringResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringResource() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Configuration.StringResource", typeof(StringResource).Assembly);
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

        public static string FrontLeft {
            get {
                return ResourceManager.GetString("FrontLeft", resourceCulture);
            }
        }

        public static string FrontRight {
            get {
                return ResourceManager.GetString("FrontRight", resourceCulture);
            }
        }

        public static string Hertz {
            get {
                return ResourceManager.GetString("Hertz", resourceCulture);
            }
        }

        public static string IllegalValueString {
            get {
                return ResourceManager.GetString("IllegalValueString", resourceCulture);
            }
        }

        public static string MinMax {
            get {
                return ResourceManager.GetString("MinMax", resourceCulture);
            }
        }

        public static string NormDataFileFilter {
            get {
                return ResourceManager.GetString("NormDataFileFilter", resourceCulture);
            }
        }

        public static string StringLength {
            get {
                return ResourceManager.GetString("StringLength", resourceCulture);
            }
        }

        public static string SymbolLoadErrorFormat {
            get {
                return ResourceManager.GetString("SymbolLoadErrorFormat", resourceCulture);
            }
        }

        public static string SymbolSaveErrorFormat {
            get {
                return ResourceManager.GetString("SymbolSaveErrorFormat", resourceCulture);
            }
        }

        public static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }
    }
}
