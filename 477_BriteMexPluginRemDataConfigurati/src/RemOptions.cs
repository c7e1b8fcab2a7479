/*
 * Supplies the plugin's two abstract option bases, which pass the fixed "rem" key and this
 * configuration namespace to the shared BaseOptions and ExpandableOption constructors and make
 * each subclass implement Clone.
 */
using System.Xml.Serialization;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.SoundUtility;
using IxbeVel.MediaConfiguration;
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public abstract class RemBaseOptions<A>
        : BaseOptions<A>
    {
        /// <summary>
        /// Re-declared abstract so each concrete options class, such as FittingDetailsSettings,
        /// must supply its own copy.
        /// </summary>
        public abstract override object Clone();

        public RemBaseOptions(A defaultNotification)
            : base(defaultNotification, "rem", "BriteMex.Plugin.Rem.Data.Configuration")
        { }
    }

    /// <summary>
    /// The Rem-plugin extension of the ExpandableOption class.
    /// </summary>
    public abstract class RemExpandableOption<A>
        : BriteMex.Utility.ExpandableOption<A>
    {

        public abstract override object Clone();

        public RemExpandableOption(A defaultNotification)
            : base(defaultNotification, "rem", "BriteMex.Plugin.Rem.Data.Configuration")
        { }
    }
}
