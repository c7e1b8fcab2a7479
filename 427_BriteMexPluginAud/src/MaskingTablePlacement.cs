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
        Right = TestEarGraph,
		// names 422 and 431 use: the table on the masking ear's graph (sides swapped), or on both
		RightLeft = MaskingEarGraph,
		BothSides = 2
	}
}
