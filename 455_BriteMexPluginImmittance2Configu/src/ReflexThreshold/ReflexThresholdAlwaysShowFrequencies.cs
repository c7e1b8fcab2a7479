/*
 * Keeps seven yes/no "always show" flags for the reflex threshold view in one bool array and
 * exposes each slot as its own property-grid property. Every setter goes through the same path:
 * SetAlwaysShowFrequency copies the array and changes one slot, SetAllAlwaysShowFrequencies checks
 * the copy and swaps it in, and then SetPropertyValue reports the whole array under the single id
 * ReflexThresholdViewOptionId.AlwaysShowFrequencies. Both constructors load the defaults, so the
 * first three slots start true and the last four start false.
 */
using System.ComponentModel;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using GlobalizedPropertyAttribute = BriteMex.Utility.GlobalizedPropertyAttribute;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using IxbeVel.Immittance.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    /// <summary>
    /// Shown as an expandable node by Imm2ExpandableObjectConverter, keyed by
    /// ReflexThresholdViewOptionId, so the seven flags appear as children of one option.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexThresholdAlwaysShowFrequencies, ReflexThresholdViewOptionId>))]
    public class ReflexThresholdAlwaysShowFrequencies : Imm2ExpandableOption<ReflexThresholdViewOptionId>
    {
        /// <summary>
        /// Fixed slot count; SetAllAlwaysShowFrequencies ignores any array of another length, and
        /// the properties below index slots 0 to 6.
        /// </summary>
        private const int FrequenceCount = 7;

        /// <summary>
        /// Slot order follows the properties: 0 is 500Hz, 1 is 1000Hz, 2 is 2000Hz, 3 is 4000Hz, 4
        /// is BBN, 5 is LBN and 6 is HBN. Setters replace this array as a whole and never write
        /// into it in place.
        /// </summary>
        private bool[] _alwaysShowFrequencies = new bool[FrequenceCount];

        public ReflexThresholdAlwaysShowFrequencies()
            : base()
        {
            SetDefaultValues();
        }

        public ReflexThresholdAlwaysShowFrequencies(IConfigurationBase configuration)
            : base(configuration)
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            // Slot values match the DefaultValue attributes on the seven properties; keep both in
            // step if a default changes.
            var defaultValues = new bool[] { true, true, true, false, false, false, false };
            // setDefault true bypasses the equality check, so the default array is stored even
            // when the contents already match.
            SetAllAlwaysShowFrequencies(defaultValues, true);
        }

        /// <summary>
        /// Works on a clone so the stored array stays untouched until the new one passes the
        /// checks. Example from the defaults: index 3 set to true gives {T,T,T,T,F,F,F}, which
        /// differs and is stored. The index must be 0 to 6 or the write throws.
        /// </summary>
        private void SetAlwaysShowFrequency(int index, bool alwaysShow)
        {
            var valueArray = (bool[])_alwaysShowFrequencies.Clone();
            valueArray[index] = alwaysShow;
            SetAllAlwaysShowFrequencies(valueArray);
        }

        /// <summary>
        /// A null array or one whose length is not FrequenceCount is ignored without an error, and
        /// the current flags stay as they are.
        /// </summary>
        internal void SetAllAlwaysShowFrequencies(bool[] alwaysShowFrequencies, bool setDefault = false)
        {
            if (alwaysShowFrequencies == null || alwaysShowFrequencies.Length != FrequenceCount)
            {
                return;
            }

            // When AreEqual reports the same contents, the existing array is kept and the new one
            // is dropped.
            if (setDefault == false && _alwaysShowFrequencies.AreEqual(alwaysShowFrequencies))
            {
                return;
            }
            // The caller's array is stored as is, without a copy, so later writes by the caller to
            // that array change these flags.
            _alwaysShowFrequencies = alwaysShowFrequencies;
        }

        [GlobalizedPropertyAttribute("AlwaysShow500Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(1)]
        [DefaultValue(true)]
        public bool AlwaysShow500Hz
        {
            get
            {
                return _alwaysShowFrequencies[0];
            }
            set
            {
                SetAlwaysShowFrequency(0, value);
                // By this point the field already holds the updated array, so the field is passed
                // both by ref and as the value; every flag reports the same view option id.
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShow1000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(2)]
        [DefaultValue(true)]
        public bool AlwaysShow1000Hz
        {
            get
            {
                return _alwaysShowFrequencies[1];
            }
            set
            {
                SetAlwaysShowFrequency(1, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShow2000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(3)]
        [DefaultValue(true)]
        public bool AlwaysShow2000Hz
        {
            get
            {
                return _alwaysShowFrequencies[2];
            }
            set
            {
                SetAlwaysShowFrequency(2, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShow4000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(4)]
        [DefaultValue(false)]
        public bool AlwaysShow4000Hz
        {
            get
            {
                return _alwaysShowFrequencies[3];
            }
            set
            {
                SetAlwaysShowFrequency(3, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShowBBN", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(5)]
        [DefaultValue(false)]
        public bool AlwaysShowBBN
        {
            get
            {
                return _alwaysShowFrequencies[4];
            }
            set
            {
                SetAlwaysShowFrequency(4, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShowLBN", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(6)]
        [DefaultValue(false)]
        public bool AlwaysShowLBN
        {
            get
            {
                return _alwaysShowFrequencies[5];
            }
            set
            {
                SetAlwaysShowFrequency(5, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedPropertyAttribute("AlwaysShowHBN", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(7)]
        [DefaultValue(false)]
        public bool AlwaysShowHBN
        {
            get
            {
                return _alwaysShowFrequencies[6];
            }
            set
            {
                SetAlwaysShowFrequency(6, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexThresholdViewOptionId.AlwaysShowFrequencies);
            }
        }

        /// <summary>
        /// Uses the base Clone helper, typed to this class.
        /// </summary>
        public override object Clone()
        {
            return Clone<ReflexThresholdAlwaysShowFrequencies>(this);
        }
    }
}
