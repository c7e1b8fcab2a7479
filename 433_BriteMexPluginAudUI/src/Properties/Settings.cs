using System.Configuration;

namespace BriteMex.Plugin.Aud.UI.Properties
{
    /// <summary>
    /// User settings of the WPF audiometry screens of this assembly: where the loudness scaling
    /// responder window was last placed and whether it was full screen (LoudnessScalingResponder
    /// opens it there and stores it in PersistSettings). The bounds start infinite: the window
    /// then keeps its default placement.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Infinity")]
        public double LoudnessScalingResponderLeft
        {
            get { return (double)this["LoudnessScalingResponderLeft"]; }
            set { this["LoudnessScalingResponderLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Infinity")]
        public double LoudnessScalingResponderTop
        {
            get { return (double)this["LoudnessScalingResponderTop"]; }
            set { this["LoudnessScalingResponderTop"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Infinity")]
        public double LoudnessScalingResponderWidth
        {
            get { return (double)this["LoudnessScalingResponderWidth"]; }
            set { this["LoudnessScalingResponderWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Infinity")]
        public double LoudnessScalingResponderHeight
        {
            get { return (double)this["LoudnessScalingResponderHeight"]; }
            set { this["LoudnessScalingResponderHeight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LoudnessScalingResponderFullScreen
        {
            get { return (bool)this["LoudnessScalingResponderFullScreen"]; }
            set { this["LoudnessScalingResponderFullScreen"] = value; }
        }
    }
}
