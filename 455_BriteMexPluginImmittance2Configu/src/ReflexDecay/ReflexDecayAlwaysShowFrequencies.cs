/*
 * Holds two on/off flags for the reflex decay view and exposes each one as its own yes/no
 * property-grid field. Both properties share one bool array: AlwaysShow500Hz uses slot 0 and
 * AlwaysShow1000Hz uses slot 1. A setter first builds a changed copy through
 * SetAlwaysShowFrequency and swaps it in through SetAllAlwaysShowFrequencies. It then passes the
 * field to SetPropertyValue under the AlwaysShowFrequencies view option id. Both constructors
 * start the two flags at true.
 */
using System;
using System.ComponentModel;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexDecayAlwaysShowFrequencies, ReflexDecayViewOptionId>))]
    public class ReflexDecayAlwaysShowFrequencies : Imm2ExpandableOption<ReflexDecayViewOptionId>
    {
        /// <summary>
        /// This is the fixed number of slots; SetAllAlwaysShowFrequencies ignores any array of a
        /// different length.
        /// </summary>
        private const int FrequenceCount = 2;

        private bool[] _alwaysShowFrequencies = new bool[FrequenceCount];

        public ReflexDecayAlwaysShowFrequencies() : base()
        {
            SetDefaultValues();
        }


        public ReflexDecayAlwaysShowFrequencies(IConfigurationBase configuration) : base(configuration)
        {
            SetDefaultValues();
        }
        private void SetDefaultValues()
        {
            bool[] alwaysShowFrequencies = new bool[] { true, true };
            // setDefault is true, so the defaults are written even when the equality check would
            // find them equal to the current flags.
            SetAllAlwaysShowFrequencies(alwaysShowFrequencies, true);
        }

        /// <summary>
        /// Set the "always show" config for the specified frequency.
        /// </summary>
        /// <param name="index">The specific frequency.</param>
        /// <param name="alwaysShow">If the frequency should be visible.</param>
        private void SetAlwaysShowFrequency(int index, bool alwaysShow)
        {
            // The copy keeps the stored array from being changed in place, so the equality check
            // below compares the old flags with the new ones. For example, {true,true} with index
            // 1 set to false gives {true,false}, which differs and replaces the field.
            bool[] alwaysShowFrequencies = (bool[])_alwaysShowFrequencies.Clone();
            alwaysShowFrequencies[index] = alwaysShow;
            SetAllAlwaysShowFrequencies(alwaysShowFrequencies);
        }

        /// <summary>
        /// Set the entire array with config for always show frequencies.
        /// </summary>
        /// <param name="alwaysShowFrequencies">Flags telling for each frequency if it should always be shown.</param>
        /// <param name="setDefault">True to set the values even if they are unchanged.</param>
        internal void SetAllAlwaysShowFrequencies(bool[] alwaysShowFrequencies,
            bool setDefault = false)
        {
            // Null or wrong-length input is dropped without an error, and the current flags stay
            // as they were.
            if (alwaysShowFrequencies == null || alwaysShowFrequencies.Length != FrequenceCount)
            {
                return;
            }

            if (!setDefault && LinqUtil.AreEqual(_alwaysShowFrequencies, alwaysShowFrequencies))
                return;
            // The caller's array itself becomes the field, so later changes to that array show
            // through here.
            _alwaysShowFrequencies = alwaysShowFrequencies;
        }

        [GlobalizedProperty("AlwaysShow500Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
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
                // The field is passed as both the ref target and the value, so this call gets the
                // array the line above has just updated.
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexDecayViewOptionId.AlwaysShowFrequencies);
            }
        }

        [GlobalizedProperty("AlwaysShow1000Hz", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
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
                // Same pattern as the 500 Hz setter, applied to slot 1.
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies, ReflexDecayViewOptionId.AlwaysShowFrequencies);
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }

    }
}
