using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Base of the HIT view options; changes are notified with a ViewOptionsId.
    /// </summary>
    public abstract class HitViewOptionBase : BaseOptions<ViewOptionsId>
    {
        /// <summary>
        /// XML namespace of the HIT configuration classes.
        /// </summary>
        public const string Namespace = HitExpandableOption<ViewOptionsId>.Namespace;

        protected HitViewOptionBase()
            : base(ViewOptionsId.Unspecified, "hit", Namespace)
        {
        }
    }
}
