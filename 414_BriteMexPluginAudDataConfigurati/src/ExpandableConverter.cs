using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Type converter for expandable options.
    /// </summary>
    public class ExpandableConverter<T, N> : ExpandableObjectConverter<T, N>
        where T : ExpandableOption<N>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandableConverter&lt;T, N&gt;"/> class.
        /// </summary>
        public ExpandableConverter()
        {
        }
    }
}
