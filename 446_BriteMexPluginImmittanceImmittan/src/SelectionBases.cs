namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Utility;

    /// <summary>
    /// Base of the frequency mask selections shown in the view options: one on/off value per reflex
    /// frequency (Val0 to Val7 in the derived classes). AsInt packs them as a bit mask, bit n = Values[n].
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public abstract class TRxFrqMaskSelectionBase : BaseOptions
    {
        private const int NumberOfFrequencies = 8;

        public bool[] Values = new bool[NumberOfFrequencies];

        protected TRxFrqMaskSelectionBase()
        {
        }

        /// <summary>The selection as a bit mask; setting it sets every value and notifies once if any changed.</summary>
        [Browsable(false)]
        [XmlIgnore]
        public int AsInt
        {
            get
            {
                int mask = 0;
                for (int i = 0; i < Values.Length; i++)
                {
                    if (Values[i])
                    {
                        mask |= 1 << i;
                    }
                }
                return mask;
            }
            set
            {
                bool changed = false;
                for (int i = 0; i < Values.Length; i++)
                {
                    bool on = (value & (1 << i)) != 0;
                    changed |= Values[i] != on;
                    Values[i] = on;
                }
                if (changed)
                {
                    Notify();
                }
            }
        }

        /// <summary>Copies the values of another selection (its subscribers are not taken over).</summary>
        public void Initialize(TRxFrqMaskSelectionBase other)
        {
            if (other != null && !ReferenceEquals(other, this))
            {
                AsInt = other.AsInt;
            }
        }
    }

    /// <summary>
    /// Base of the stimulus type selections: the order of the reflex stimuli, one slot per stimulus,
    /// ERFM_NONE for an unused slot. Values is what the measurement settings block takes as StimFreqOrder.
    /// </summary>
    [CLSCompliant(false)]
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public abstract class StimulusTypesSelectionBase : BaseOptions
    {
        public HHImpDef.e_StimFreqMask[] Values;

        protected StimulusTypesSelectionBase()
            : this(2)
        {
        }

        protected StimulusTypesSelectionBase(int numberOfStimuli)
        {
            Values = new HHImpDef.e_StimFreqMask[numberOfStimuli];
        }

        /// <summary>
        /// Moves the used slots to the front (keeping their order) and the unused ones to the end;
        /// returns the number of used slots.
        /// </summary>
        protected int OrderValidValues()
        {
            List<HHImpDef.e_StimFreqMask> used = new List<HHImpDef.e_StimFreqMask>();
            foreach (HHImpDef.e_StimFreqMask value in Values)
            {
                if (value != HHImpDef.e_StimFreqMask.ERFM_NONE)
                {
                    used.Add(value);
                }
            }
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] = i < used.Count ? used[i] : HHImpDef.e_StimFreqMask.ERFM_NONE;
            }
            return used.Count;
        }
    }

    /// <summary>
    /// Stimulus types of the automatic reflex screening after a tympanogram (and of the reflex threshold
    /// test), in the order they are given.
    /// </summary>
    [CLSCompliant(false)]
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public class StimulusTypesSelectionTymp : StimulusTypesSelectionBase
    {
        public StimulusTypesSelectionTymp()
            : base(4)
        {
        }

        /// <summary>Narrows the choices of the slot's TympStimulusTypeConverter, as the decay selection does.</summary>
        public void GetValidValues(HHImpDef.e_StimFreqMask curValue, string propertyName)
        {
            List<HHImpDef.e_StimFreqMask> validValues =
                    new List<HHImpDef.e_StimFreqMask>(new HHImpDef.e_StimFreqMask[] {
                        HHImpDef.e_StimFreqMask.ERFM_226HZ,
                        HHImpDef.e_StimFreqMask.ERFM_CLICK,
                        HHImpDef.e_StimFreqMask.ERFM_NONE,
                    });

            // The last selected stimulus cannot be cleared.
            if (OrderValidValues() <= 1 && curValue != HHImpDef.e_StimFreqMask.ERFM_NONE)
            {
                validValues.Remove(HHImpDef.e_StimFreqMask.ERFM_NONE);
            }

            TympStimulusTypeConverter converter =
                (TypeConverterTool.GetTypeConverterForProperty(this, propertyName) as TympStimulusTypeConverter);
            converter.ValidValues = validValues;
        }

        [GlobalizedPropertyAttribute("StimulusTypeStimulus1", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(1)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        public HHImpDef.e_StimFreqMask StimulusType1
        {
            get
            {
                GetValidValues(Values[0], "StimulusType1");
                return Values[0];
            }
            set { SetAndNotify(ref Values[0], value); }
        }

        [GlobalizedPropertyAttribute("StimulusTypeStimulus2", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(2)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        public HHImpDef.e_StimFreqMask StimulusType2
        {
            get
            {
                GetValidValues(Values[1], "StimulusType2");
                return Values[1];
            }
            set { SetAndNotify(ref Values[1], value); }
        }

        [GlobalizedPropertyAttribute("StimulusTypeStimulus3", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(3)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        public HHImpDef.e_StimFreqMask StimulusType3
        {
            get
            {
                GetValidValues(Values[2], "StimulusType3");
                return Values[2];
            }
            set { SetAndNotify(ref Values[2], value); }
        }

        [GlobalizedPropertyAttribute("StimulusTypeStimulus4", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(4)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        public HHImpDef.e_StimFreqMask StimulusType4
        {
            get
            {
                GetValidValues(Values[3], "StimulusType4");
                return Values[3];
            }
            set { SetAndNotify(ref Values[3], value); }
        }

        public override object Clone()
        {
            return new StimulusTypesSelectionTymp()
            {
                Values = this.Values.Clone() as HHImpDef.e_StimFreqMask[]
            };
        }
    }
}
