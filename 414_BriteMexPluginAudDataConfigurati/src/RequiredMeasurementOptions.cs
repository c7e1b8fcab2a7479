using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The active required-measurement configuration, named by the path of its .rmconfig file
    /// (the key under which the installation's configurations are listed). Empty: none.
    /// </summary>
    public class RequiredMeasurementOptions : ExpandableOption<GeneralViewOptionsNotificationID>, IRequiredMeasurementOptions
    {
        private const string RequiredMeasurementsConfigDefault = "";
        private string _requiredMeasurementsConfig = RequiredMeasurementsConfigDefault;

        public RequiredMeasurementOptions()
            : base(GeneralViewOptionsNotificationID.Unspecified)
        {
        }

        [DefaultValue(RequiredMeasurementsConfigDefault)]
        [GlobalizedProperty("RequiredMeasurementsConfig", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string RequiredMeasurementsConfig
        {
            get { return _requiredMeasurementsConfig; }
            set { SetAndNotify(ref _requiredMeasurementsConfig, value ?? RequiredMeasurementsConfigDefault); }
        }

        public override object Clone()
        {
            return this.Clone<RequiredMeasurementOptions>(this);
        }
    }
}
