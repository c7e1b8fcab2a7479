/*
 * Exposes eight on/off choices as separate bool properties over the base class's Values array.
 * This lets an editor show them as labelled switches under the expandable ErfmTMRxThrFrqMask
 * property of TMThresholdSettings. Each property reads one fixed slot and writes it through the
 * base class's SetAndNotify. TMThresholdSettings listens to this object's OptionsChanged event and
 * relays it as a settings change.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Utility;

    /// <summary>
    /// Settings class for frequencies in thrshold view.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public class TRxFrqMaskSelectionThreshold : TRxFrqMaskSelectionBase
    {
        /// <summary>
        /// Ctor of <see cref="TRxFrqMaskSelectionThreshold"/>.
        /// </summary>
        public TRxFrqMaskSelectionThreshold()
            : base()
        {
        }

        /// <summary>
        /// Slot 0 carries the strEnumERFM_500HZ label and slot 1 the strEnumERFM_1KHZ label. This
        /// is the same order GetReflexThresholdFrequencies in TMThresholdSettings uses for its
        /// result array.
        /// </summary>
        [GlobalizedProperty("strEnumERFM_500HZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val0
        {
            get
            {
                return Values[0];
            }
            set
            {
                // Passing ref Values[0] hands the helper the array element itself, so it can
                // compare and overwrite that slot in place. The index must match the one the
                // getter reads.
                this.SetAndNotify(ref Values[0], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_1KHZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val1
        {
            get
            {
                return Values[1];
            }
            set
            {
                this.SetAndNotify(ref Values[1], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_2KHZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val2
        {
            get
            {
                return Values[2];
            }
            set
            {
                this.SetAndNotify(ref Values[2], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_3KHZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val3
        {
            get
            {
                return Values[3];
            }
            set
            {
                this.SetAndNotify(ref Values[3], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_4KHZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val4
        {
            get
            {
                return Values[4];
            }
            set
            {
                this.SetAndNotify(ref Values[4], value);
            }
        }

        /// <summary>
        /// Slots 5 to 7 are labelled by the strEnumERFM_WN, strEnumERFM_LP and strEnumERFM_HP keys
        /// and otherwise work exactly like slots 0 to 4.
        /// </summary>
        [GlobalizedProperty("strEnumERFM_WN", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val5
        {
            get
            {
                return Values[5];
            }
            set
            {
                this.SetAndNotify(ref Values[5], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_LP", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val6
        {
            get
            {
                return Values[6];
            }
            set
            {
                this.SetAndNotify(ref Values[6], value);
            }
        }

        [GlobalizedProperty("strEnumERFM_HP", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Val7
        {
            get
            {
                return Values[7];
            }
            set
            {
                this.SetAndNotify(ref Values[7], value);
            }
        }

        /// <summary>
        /// Returns cloned object.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public override object Clone()
        {
            // Builds a new instance and fills it from this one through Initialize, so the clone is
            // a distinct object and gets its own event subscribers.
            TRxFrqMaskSelectionThreshold clone = new TRxFrqMaskSelectionThreshold();
            clone.Initialize(this);
            return clone;
        }
    }
}
