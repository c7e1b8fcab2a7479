using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The automated test flow to run, by its key in the flow loader. Empty: none. Nothing the
    /// audiometer is set to: its change is the measurement settings' general note.
    /// </summary>
    public class AutomatedTestGeneralConfiguration : ExpandableOption<AudNotificationID>, IAutomatedTestGeneralConfiguration
    {
        private const string AutomatedTestConfigDefault = "";
        private string _automatedTestConfig = AutomatedTestConfigDefault;

        public AutomatedTestGeneralConfiguration()
            : base(AudNotificationID.ConfigUpdated)
        {
        }

        [DefaultValue(AutomatedTestConfigDefault)]
        [GlobalizedProperty("AutomatedTestConfig", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public string AutomatedTestConfig
        {
            get { return _automatedTestConfig; }
            set { SetAndNotify(ref _automatedTestConfig, value ?? AutomatedTestConfigDefault); }
        }

        public override object Clone()
        {
            return this.Clone<AutomatedTestGeneralConfiguration>(this);
        }
    }
}
