using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Plug-in wide settings: whether the real HIT box or its simulator is used, and how long a
    /// calibration of the reference microphone stays valid.
    /// </summary>
    [XmlRoot(Namespace = HitExpandableOption<PluginConfigurationId>.Namespace)]
    public class PluginConfiguration : BaseOptions<PluginConfigurationId>
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.StringResources";

        private bool isRealDeviceSelected = true;
        private TimeSpan refMicCalibrationInterval = TimeSpan.FromDays(365);

        public PluginConfiguration()
            : base(PluginConfigurationId.Unspecified, "hit", HitExpandableOption<PluginConfigurationId>.Namespace)
        {
        }

        /// <summary>
        /// True: the AURICAL HIT box; false: the hardware simulator (demo box).
        /// </summary>
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("IsRealDeviceSelected", Table = stringTable, Category = "Device")]
        [DefaultValue(true)]
        public bool IsRealDeviceSelected
        {
            get { return isRealDeviceSelected; }
            set { SetAndNotify(ref isRealDeviceSelected, value, PluginConfigurationId.RealDeviceSelected); }
        }

        /// <summary>
        /// Time after the last calibration of the reference microphone when it falls due again.
        /// </summary>
        [GlobalizedProperty("RefMicCalibrationInterval", Table = stringTable, Category = "Device")]
        public TimeSpan RefMicCalibrationInterval
        {
            get { return refMicCalibrationInterval; }
            set { SetAndNotify(ref refMicCalibrationInterval, value, PluginConfigurationId.DeviceOptions); }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
