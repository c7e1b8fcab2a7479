namespace BriteMex.Plugin.Immittance.ImmittanceSettings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    class ViewOptionsThreshold {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ViewOptionsThreshold() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", typeof(ViewOptionsThreshold).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        static internal string AutoSettings {
            get {
                return ResourceManager.GetString("AutoSettings", resourceCulture);
            }
        }
        static internal string DeflectionAxis {
            get {
                return ResourceManager.GetString("DeflectionAxis", resourceCulture);
            }
        }
        static internal string ErfmTMRxThrFrqMask {
            get {
                return ResourceManager.GetString("ErfmTMRxThrFrqMask", resourceCulture);
            }
        }
        static internal string EryscTMRxThrYAxisScale {
            get {
                return ResourceManager.GetString("EryscTMRxThrYAxisScale", resourceCulture);
            }
        }
        static internal string EryseTMRxThrYAxisSetting {
            get {
                return ResourceManager.GetString("EryseTMRxThrYAxisSetting", resourceCulture);
            }
        }
        static internal string EryuTMRxThrYAxisUnit {
            get {
                return ResourceManager.GetString("EryuTMRxThrYAxisUnit", resourceCulture);
            }
        }
        static internal string pictures {
            get {
                return ResourceManager.GetString("pictures", resourceCulture);
            }
        }
        static internal string StimulusIntensities {
            get {
                return ResourceManager.GetString("StimulusIntensities", resourceCulture);
            }
        }
        static internal string StimulusIntensitiesIncrementValue {
            get {
                return ResourceManager.GetString("StimulusIntensitiesIncrementValue", resourceCulture);
            }
        }
        static internal string StimulusIntensitiesMax {
            get {
                return ResourceManager.GetString("StimulusIntensitiesMax", resourceCulture);
            }
        }
        static internal string StimulusIntensitiesStart {
            get {
                return ResourceManager.GetString("StimulusIntensitiesStart", resourceCulture);
            }
        }
        static internal string strEnumERYU_CC {
            get {
                return ResourceManager.GetString("strEnumERYU_CC", resourceCulture);
            }
        }
        static internal string strEnumERYU_CM3 {
            get {
                return ResourceManager.GetString("strEnumERYU_CM3", resourceCulture);
            }
        }
        static internal string strEnumERYU_ML {
            get {
                return ResourceManager.GetString("strEnumERYU_ML", resourceCulture);
            }
        }
        static internal string strEnumERYU_MMHO {
            get {
                return ResourceManager.GetString("strEnumERYU_MMHO", resourceCulture);
            }
        }
        static internal string strEnumERYU_UL {
            get {
                return ResourceManager.GetString("strEnumERYU_UL", resourceCulture);
            }
        }
        static internal string strEnumERYU_UNKNOWN {
            get {
                return ResourceManager.GetString("strEnumERYU_UNKNOWN", resourceCulture);
            }
        }
        static internal string strEnumetv_DoNextLevel {
            get {
                return ResourceManager.GetString("strEnumetv_DoNextLevel", resourceCulture);
            }
        }
        static internal string strEnumetv_DoNextTwoLevels {
            get {
                return ResourceManager.GetString("strEnumetv_DoNextTwoLevels", resourceCulture);
            }
        }
        static internal string strEnumetv_None {
            get {
                return ResourceManager.GetString("strEnumetv_None", resourceCulture);
            }
        }
        static internal string strEnumetv_RepeatLastLevel {
            get {
                return ResourceManager.GetString("strEnumetv_RepeatLastLevel", resourceCulture);
            }
        }
        static internal string ThresholdTable {
            get {
                return ResourceManager.GetString("ThresholdTable", resourceCulture);
            }
        }
        static internal string TMThrXAxisScale_AutoSave {
            get {
                return ResourceManager.GetString("TMThrXAxisScale_AutoSave", resourceCulture);
            }
        }
        static internal string Verification {
            get {
                return ResourceManager.GetString("Verification", resourceCulture);
            }
        }
    }
}
