using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines how measurement results are displayed.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum MeasurementViewMode
    {
        /// <summary>Tabular view</summary>
        Tabular,

        /// <summary>Graphical view</summary>
        Graphical,
        // names the configuration defaults use
        GraphView = Graphical,
        // name 433 uses (other version): no counterpart
        Tested = 22737,
        // name the remote audiometer (402) uses: no counterpart
        Accumulative = 22760
    }
}
