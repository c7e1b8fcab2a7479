using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes masking table placement.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum MaskingTablePlacement
    {
        /// <summary>
        /// Picks which graph, the test ear's or the masking ear's, shows the masking table.
        /// </summary>
        TestEarGraph,
        MaskingEarGraph,
        // names the configuration defaults use
        Right = TestEarGraph
    }
}
