using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Base of the HIT measurement settings (standard tests, free style, general); changes are
    /// notified with a MeasurementSettingsId.
    /// </summary>
    public abstract class HitMeasurementSettingBase : BaseOptions<MeasurementSettingsId>
    {
        /// <summary>
        /// XML namespace of the HIT configuration classes.
        /// </summary>
        public const string Namespace = HitExpandableOption<MeasurementSettingsId>.Namespace;

        protected HitMeasurementSettingBase()
            : base(MeasurementSettingsId.Unspecified, "hit", Namespace)
        {
        }

        /// <summary>
        /// Drops the property descriptors cached for this object, so a property grid reads the
        /// read-only and visibility states anew.
        /// </summary>
        protected void InvalidatePropertyCache()
        {
            TypeDescriptor.Refresh(this);
        }
    }
}
