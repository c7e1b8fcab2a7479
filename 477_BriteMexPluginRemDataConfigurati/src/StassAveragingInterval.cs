namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// Control over how fast the short-time VuMeter measurements will act in REM UI.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum StassAveragingInterval
    {
        /// <summary>Number of seconds of updates to average when calculating short time response with
        /// averaging before retriggering. This is a faster case.</summary>
        Fast = 1,

        /// <summary>Number of seconds of updates to average when calculating short time response with
        /// averaging before retriggering. This is the default normal time.</summary>
        Normal = 3,

        /// <summary>Number of seconds of updates to average when calculating short time response with
        /// averaging before retriggering. This is a slower case.</summary>
        Slow = 10,

        /// <summary>Number of seconds of updates to average when calculating short time response with
        /// averaging before retriggering. This is an extra slow case.</summary>
        ExtraSlow = 17,
    }
}
