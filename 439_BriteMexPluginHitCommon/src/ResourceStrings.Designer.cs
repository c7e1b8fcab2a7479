namespace BriteMex.Plugin.Hit.Common {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.Common.ResourceStrings", typeof(ResourceStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AllTests {
            get {
                return ResourceManager.GetString("AllTests", resourceCulture);
            }
        }
        
        public static string Battery_Custom {
            get {
                return ResourceManager.GetString("Battery_Custom", resourceCulture);
            }
        }
        
        public static string Battery_Me10 {
            get {
                return ResourceManager.GetString("Battery_Me10", resourceCulture);
            }
        }
        
        public static string Battery_Me13 {
            get {
                return ResourceManager.GetString("Battery_Me13", resourceCulture);
            }
        }
        
        public static string Battery_Me312 {
            get {
                return ResourceManager.GetString("Battery_Me312", resourceCulture);
            }
        }
        
        public static string Battery_Me5 {
            get {
                return ResourceManager.GetString("Battery_Me5", resourceCulture);
            }
        }
        
        public static string Battery_Me675 {
            get {
                return ResourceManager.GetString("Battery_Me675", resourceCulture);
            }
        }
        
        public static string Battery_NoPresent {
            get {
                return ResourceManager.GetString("Battery_NoPresent", resourceCulture);
            }
        }
        
        public static string Battery_ZA10 {
            get {
                return ResourceManager.GetString("Battery_ZA10", resourceCulture);
            }
        }
        
        public static string Battery_ZA13 {
            get {
                return ResourceManager.GetString("Battery_ZA13", resourceCulture);
            }
        }
        
        public static string Battery_ZA312 {
            get {
                return ResourceManager.GetString("Battery_ZA312", resourceCulture);
            }
        }
        
        public static string Battery_ZA5 {
            get {
                return ResourceManager.GetString("Battery_ZA5", resourceCulture);
            }
        }
        
        public static string Battery_ZA675 {
            get {
                return ResourceManager.GetString("Battery_ZA675", resourceCulture);
            }
        }
        
        public static string Coupler_2cc {
            get {
                return ResourceManager.GetString("Coupler_2cc", resourceCulture);
            }
        }
        
        public static string Coupler_Earsimulator {
            get {
                return ResourceManager.GetString("Coupler_Earsimulator", resourceCulture);
            }
        }
        
        public static string DecibelSPL {
            get {
                return ResourceManager.GetString("DecibelSPL", resourceCulture);
            }
        }
        
        public static string DeleteAttackRelease {
            get {
                return ResourceManager.GetString("DeleteAttackRelease", resourceCulture);
            }
        }
        
        public static string DeleteCurrentDrain {
            get {
                return ResourceManager.GetString("DeleteCurrentDrain", resourceCulture);
            }
        }
        
        public static string DeleteEIN {
            get {
                return ResourceManager.GetString("DeleteEIN", resourceCulture);
            }
        }
        
        public static string DeleteFOG {
            get {
                return ResourceManager.GetString("DeleteFOG", resourceCulture);
            }
        }
        
        public static string DeleteFrontBack {
            get {
                return ResourceManager.GetString("DeleteFrontBack", resourceCulture);
            }
        }
        
        public static string DeleteIO {
            get {
                return ResourceManager.GetString("DeleteIO", resourceCulture);
            }
        }
        
        public static string DeleteOSPL {
            get {
                return ResourceManager.GetString("DeleteOSPL", resourceCulture);
            }
        }
        
        public static string DeleteRTS {
            get {
                return ResourceManager.GetString("DeleteRTS", resourceCulture);
            }
        }
        
        public static string DeleteTelecoil {
            get {
                return ResourceManager.GetString("DeleteTelecoil", resourceCulture);
            }
        }
        
        public static string DeleteTelecoilMASL {
            get {
                return ResourceManager.GetString("DeleteTelecoilMASL", resourceCulture);
            }
        }
        
        public static string DeleteTHD {
            get {
                return ResourceManager.GetString("DeleteTHD", resourceCulture);
            }
        }
        
        public static string Device_AuricalHit {
            get {
                return ResourceManager.GetString("Device_AuricalHit", resourceCulture);
            }
        }
        
        public static string Device_HitDemo {
            get {
                return ResourceManager.GetString("Device_HitDemo", resourceCulture);
            }
        }
        
        public static string Device_HitDemoSerialNumber {
            get {
                return ResourceManager.GetString("Device_HitDemoSerialNumber", resourceCulture);
            }
        }
        
        public static string Device_NotConnected {
            get {
                return ResourceManager.GetString("Device_NotConnected", resourceCulture);
            }
        }
        
        public static string HiSerialNumber_None {
            get {
                return ResourceManager.GetString("HiSerialNumber_None", resourceCulture);
            }
        }
        
        public static string HitStandard_Ansi1987 {
            get {
                return ResourceManager.GetString("HitStandard_Ansi1987", resourceCulture);
            }
        }
        
        public static string HitStandard_Ansi1996 {
            get {
                return ResourceManager.GetString("HitStandard_Ansi1996", resourceCulture);
            }
        }
        
        public static string HitStandard_Ansi2009 {
            get {
                return ResourceManager.GetString("HitStandard_Ansi2009", resourceCulture);
            }
        }
        
        public static string HitStandard_Custom {
            get {
                return ResourceManager.GetString("HitStandard_Custom", resourceCulture);
            }
        }
        
        public static string HitStandard_Iec2005 {
            get {
                return ResourceManager.GetString("HitStandard_Iec2005", resourceCulture);
            }
        }
        
        public static string HitStandard_Iso1994 {
            get {
                return ResourceManager.GetString("HitStandard_Iso1994", resourceCulture);
            }
        }
        
        public static string HitStandard_Undefined {
            get {
                return ResourceManager.GetString("HitStandard_Undefined", resourceCulture);
            }
        }
        
        public static string HiTypeName_None {
            get {
                return ResourceManager.GetString("HiTypeName_None", resourceCulture);
            }
        }
        
        public static string MilliAmpere {
            get {
                return ResourceManager.GetString("MilliAmpere", resourceCulture);
            }
        }
        
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        public static string Pc_DirectionalityOff {
            get {
                return ResourceManager.GetString("Pc_DirectionalityOff", resourceCulture);
            }
        }
        
        public static string Pc_DirectionalityOn {
            get {
                return ResourceManager.GetString("Pc_DirectionalityOn", resourceCulture);
            }
        }
        
        public static string Pc_HiAgcOff {
            get {
                return ResourceManager.GetString("Pc_HiAgcOff", resourceCulture);
            }
        }
        
        public static string Pc_HiAgcOn {
            get {
                return ResourceManager.GetString("Pc_HiAgcOn", resourceCulture);
            }
        }
        
        public static string Pc_HiFullOnGain {
            get {
                return ResourceManager.GetString("Pc_HiFullOnGain", resourceCulture);
            }
        }
        
        public static string Pc_HiRtsGain {
            get {
                return ResourceManager.GetString("Pc_HiRtsGain", resourceCulture);
            }
        }
        
        public static string Pc_HiTeleCoilOff {
            get {
                return ResourceManager.GetString("Pc_HiTeleCoilOff", resourceCulture);
            }
        }
        
        public static string Pc_HiTeleCoilOn {
            get {
                return ResourceManager.GetString("Pc_HiTeleCoilOn", resourceCulture);
            }
        }
        
        public static string Pc_None {
            get {
                return ResourceManager.GetString("Pc_None", resourceCulture);
            }
        }
        
        public static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }
        
        public static string PerformAttackRelease {
            get {
                return ResourceManager.GetString("PerformAttackRelease", resourceCulture);
            }
        }
        
        public static string PerformCurrentDrain {
            get {
                return ResourceManager.GetString("PerformCurrentDrain", resourceCulture);
            }
        }
        
        public static string PerformEIN {
            get {
                return ResourceManager.GetString("PerformEIN", resourceCulture);
            }
        }
        
        public static string PerformFftAvg {
            get {
                return ResourceManager.GetString("PerformFftAvg", resourceCulture);
            }
        }
        
        public static string PerformFOG {
            get {
                return ResourceManager.GetString("PerformFOG", resourceCulture);
            }
        }
        
        public static string PerformFrontBack {
            get {
                return ResourceManager.GetString("PerformFrontBack", resourceCulture);
            }
        }
        
        public static string PerformIO {
            get {
                return ResourceManager.GetString("PerformIO", resourceCulture);
            }
        }
        
        public static string PerformOSPL {
            get {
                return ResourceManager.GetString("PerformOSPL", resourceCulture);
            }
        }
        
        public static string PerformRTS {
            get {
                return ResourceManager.GetString("PerformRTS", resourceCulture);
            }
        }
        
        public static string PerformSweep {
            get {
                return ResourceManager.GetString("PerformSweep", resourceCulture);
            }
        }
        
        public static string PerformTelecoil {
            get {
                return ResourceManager.GetString("PerformTelecoil", resourceCulture);
            }
        }
        
        public static string PerformTelecoilMASL {
            get {
                return ResourceManager.GetString("PerformTelecoilMASL", resourceCulture);
            }
        }
        
        public static string PerformTHD {
            get {
                return ResourceManager.GetString("PerformTHD", resourceCulture);
            }
        }
        
        public static string ShortCircuit {
            get {
                return ResourceManager.GetString("ShortCircuit", resourceCulture);
            }
        }
    }
}
