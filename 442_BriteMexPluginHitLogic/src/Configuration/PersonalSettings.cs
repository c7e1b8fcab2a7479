using System.Xml.Serialization;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Settings of the user that are not options: where the user last left the reference-test
    /// gain and the preconditions dialogs (null: centred).
    /// </summary>
    [XmlRoot(Namespace = HitMeasurementSettingBase.Namespace)]
    public class PersonalSettings
    {
        public double? RefTestGainTopPos { get; set; }

        public double? RefTestGainLeftPos { get; set; }

        public double? PreconditionsTopPos { get; set; }

        public double? PreconditionsLeftPos { get; set; }
    }
}
