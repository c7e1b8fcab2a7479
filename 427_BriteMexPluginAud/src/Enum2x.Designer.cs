using Jalvetro;

namespace BriteMex.Plugin.Aud {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Enum2x {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Enum2x() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriteMex.Plugin.Aud.Enum2x", typeof(Enum2x).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string HF_Phone {
            get {
                return ResourceManager.GetString("HF_Phone", resourceCulture);
            }
        }
        
        public static string InsertPhone {
            get {
                return ResourceManager.GetString("InsertPhone", resourceCulture);
            }
        }
        
        public static string NBN_Masking {
            get {
                return ResourceManager.GetString("NBN_Masking", resourceCulture);
            }
        }
        
        public static string NBN_Stimulus {
            get {
                return ResourceManager.GetString("NBN_Stimulus", resourceCulture);
            }
        }
        
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        public static string Tone {
            get {
                return ResourceManager.GetString("Tone", resourceCulture);
            }
        }
        
        public static string Warble {
            get {
                return ResourceManager.GetString("Warble", resourceCulture);
            }
        }
        
        public static string WhiteNoise {
            get {
                return ResourceManager.GetString("WhiteNoise", resourceCulture);
            }
        }
    }
}
