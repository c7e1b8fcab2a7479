namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>Curve style of the target presentation</summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CurveStyle
    {
        /// <summary>Each point retains its own level and is not connected with any other points on the curve</summary>
        Step,

        /// <summary>A soft curve model connecting all points on the curve</summary>
        Smooth,

        // The name the Pmm reporting configuration (350) gives the straight (step)
        // style, as the Pmm CurveStyle does
        Linear = Step,
        // the REM graph's (494) names of the step and smooth styles; Dotted and HybridCurveStyle have no counterpart
        Steps = Step,
        Line = Step,
        Spline = Smooth,
        Dotted = 49152,
        BandletStyle = Step,
        SmoothCurveStyle = Smooth,
        HybridCurveStyle = 49153,
    }
}
