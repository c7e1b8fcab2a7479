using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines the types of word list measurements available.</summary>
    [XmlType(Namespace = "BriteMex.Plugin.Aud.UI")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ScorePresentation
    {
        /// <summary>Provide the recognized score as percent score</summary>
        ShowRecognisedScore,

        /// <summary>Provide the NOT recognized score as percent score</summary>
        ShowNotRecognisedScore,
        // names the configuration defaults use
        Percentage = ShowRecognisedScore,
        // names 432 uses (other version)
        Percent = Percentage,
        // name 431's speech score uses for the not-recognised score
        Misses = ShowNotRecognisedScore
    }
}
