/*
 * Defines the target rule choices and a converter that maps each rule to a fixed display string
 * and back. The constructor fills the dictionary once per converter instance. ConvertTo looks a
 * rule up by key, while ConvertFrom scans the values for an exact match and falls back to the base
 * converter. GetStandardValues supplies the rules offered for selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteMex.Plugin.Rem.DataTypes
{
    [TypeConverter(typeof(TargetRuleConverter))]
    public enum TargetRule
    {
        DSL5,
        NAL1,
        NAL2,
        FIG6,
        Manual,
        DSL4,
        Custom
    }

    public sealed class TargetRuleConverter : TypeConverter
    {
        /// <summary>
        /// Every declared TargetRule member gets an entry in FillDictionaryway, so the indexer
        /// lookup in ConvertTo finds any named value.
        /// </summary>
        Dictionary<TargetRule, string> LocalizedStrings = new Dictionary<TargetRule, string>();
        public TargetRuleConverter()
        {
            FillDictionaryway();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Linear search by value using ordinal string equality, so text must match
                // exactly, case included; for example "Manual" returns TargetRule.Manual, while
                // "manual" falls through to the base converter.
                foreach (KeyValuePair<TargetRule, string> kvp in LocalizedStrings)
                {
                    if (kvp.Value == (string)value)
                    {
                        return kvp.Key;
                    }
                }
            }
            // Non-string input, or text with no matching entry, is handed to the base
            // TypeConverter.
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is TargetRule)
                {
                    TargetRule t = (TargetRule)value;
                    return LocalizedStrings[t];
                }
            }

            // Any other destination type or value type yields the literal "unknown" instead of
            // calling the base implementation.
            return "unknown";
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The order here (FIG6, NAL1, NAL2, DSL4, DSL5) is the order offered, not enum order;
            // Manual and Custom are left out although they still convert.
            List<TargetRule> members = new List<TargetRule>();

            members.Add(TargetRule.FIG6);
            members.Add(TargetRule.NAL1);
            members.Add(TargetRule.NAL2);
            members.Add(TargetRule.DSL4);
            members.Add(TargetRule.DSL5);

            return new StandardValuesCollection(members);
        }

        private void FillDictionaryway()
        {
            LocalizedStrings[TargetRule.FIG6] = "FIG 6 - NL2 (all testbox versions)";
            LocalizedStrings[TargetRule.NAL1] = "NAL NL1 - 199x";
            LocalizedStrings[TargetRule.NAL2] = "NAL NL2 - Johnson 200X";
            LocalizedStrings[TargetRule.DSL4] = "DSL 4.0 - primarily for children (Ching 202x)";
            LocalizedStrings[TargetRule.DSL5] = "DSL 5.0 - primarily for adults (Ching 202x)";
            LocalizedStrings[TargetRule.Manual] = "Manual";
            LocalizedStrings[TargetRule.Custom] = "Custom";
        }
    }
}
