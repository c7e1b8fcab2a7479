using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ComponentModel = System.ComponentModel;


using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Converter class for target rules.
    /// </summary>
    public class TargetRuleConverter : LocalEnumTypeConverter
    {
        /// <summary>
        /// Initializes this type converter.
        /// </summary>
        public TargetRuleConverter()
        {
            // FIG6 still has a display name and parses from XML, but it is not offered for
            // selection.
            Hide(TargetRule.FIG6);
        }

        /// <summary>
        /// Convert the Rem200 TargetRule into a TargetRuleType.
        /// </summary>
        /// <param name="selectedFittingRule"></param>
        /// <returns></returns>
        public static TargetRuleType NoahFittingRuleToTargetRule(RemHit200.TFittingRule selectedFittingRule)
        {
            // Any fitting rule not listed, including frMan, maps to Manual.
            switch (selectedFittingRule)
            {
                case RemHit200.TFittingRule.frCustomNAL:
                    return new TargetRuleType(TargetRule.DSL4);
                case RemHit200.TFittingRule.frWDRCvar:
                    return new TargetRuleType(TargetRule.DSL5);
                case RemHit200.TFittingRule.frLinNAF1:
                    return new TargetRuleType(TargetRule.NAL1);
                case RemHit200.TFittingRule.frNalNL2:
                    return new TargetRuleType(TargetRule.NAL2);
                case RemHit200.TFittingRule.frX:
                    return new TargetRuleType(TargetRule.Custom);
                case RemHit200.TFittingRule.frMan:
                default:
                    return new TargetRuleType(TargetRule.Manual);
            }
        }

        /// <summary>
        /// Convert TargetRuleType to the Rem200 TargetRule.
        /// </summary>
        /// <param name="targetRule"></param>
        /// <returns></returns>
        public static RemHit200.TFittingRule TargetRuleToNoahFittingRule(TargetRuleType targetRule)
        {
            // Manual and every unlisted rule, FIG6 included, map to frMan, so FIG6 does not
            // survive a round trip.
            switch (targetRule.Rule)
            {
                case TargetRule.DSL4:
                    return RemHit200.TFittingRule.frCustomNAL;
                case TargetRule.DSL5:
                    return RemHit200.TFittingRule.frWDRCvar;
                case TargetRule.NAL1:
                    return RemHit200.TFittingRule.frLinNAF1;
                case TargetRule.NAL2:
                    return RemHit200.TFittingRule.frNalNL2;
                case TargetRule.Custom:
                    return RemHit200.TFittingRule.frX;
                case TargetRule.Manual:
                default:
                    return RemHit200.TFittingRule.frMan;
            }
        }
    }

    /// <summary>
    /// Wraps a target rule with its display name. 
    /// </summary>
    public class TargetRuleType : IComparable, IXmlSerializable
    {
        private TargetRule rule;
        private string name;

        /// <summary>
        /// Gets or Sets rule.
        /// </summary>
        public TargetRule Rule
        {
            get { return rule; }
            set { rule = value; }
        }

        /// <summary>
        /// Gets or Sets name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete("For XML Serialization Only", true)]
        public TargetRuleType()
        {
        }

        /// <summary>
        /// Constructor defines a rule and a name for display.
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="name"></param>
        public TargetRuleType(TargetRule rule, string name)
        {
            this.rule = rule;
            this.name = name;
        }

        /// <summary>
        /// Constructor defines a rule for display.
        /// </summary>
        /// <param name="rule"></param>
        public TargetRuleType(TargetRule rule)
        {
            this.rule = rule;
            this.name = GetDisplayName(rule);
        }

        /// <summary>
        /// Starts from the enum name, so a rule with no case of its own still gets a label; FIG6 is
        /// a literal that is not localized.
        /// </summary>
        private string GetDisplayName(TargetRule rule)
        {
            string displayName = rule.ToString();
            switch (rule)
            {
                case TargetRule.DSL4:
                    displayName = EnumStrings.DSL4;
                    break;
                case TargetRule.NAL1:
                    displayName = EnumStrings.NAL1;
                    break;
                case TargetRule.NAL2:
                    displayName = EnumStrings.NAL2;
                    break;
                case TargetRule.FIG6:
                    displayName = "FIG6";
                    break;
                case TargetRule.Manual:
                    displayName = EnumStrings.Manual;
                    break;
                case TargetRule.DSL5:
                    displayName = EnumStrings.DSL5;
                    break;
                case TargetRule.Custom:
                    displayName = EnumStrings.Custom;
                    break;
            }

            return displayName;
        }

        /// <summary>
        /// Returns a string that represents the target rule.
        /// </summary>
        /// <returns>A string that represents the target rule.</returns>
        public override string ToString()
        {
            if (rule == TargetRule.Custom)
            {
                // A custom rule shows its stored name, which may be null if it was built without
                // one.
                return Name;
            }
            return GetDisplayName(rule);
        }

        /// <summary>
        /// Compares this object with another instance.
        /// </summary>
        /// <param name="obj">An object to compare.</param>
        /// <returns>
        /// 0 if this instance and obj are equivalent, 1 if obj is not a target rule,
        /// otherwise the sort order of the two instances.
        /// </returns>
        public int CompareTo(object obj)
        {
            if (!(obj is TargetRuleType))
                return 1;

            TargetRuleType targetRuleType = (TargetRuleType)obj;

            // Custom rules are ordered by name only when both sides have one; otherwise any two
            // custom rules compare equal.
            if ((rule == targetRuleType.rule) && (rule == TargetRule.Custom))
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(targetRuleType.name))
                {
                    return rule.CompareTo(targetRuleType.rule);
                }
                else
                {
                    // Uses a culture-sensitive string compare, so the sort order depends on the
                    // current culture.
                    return name.CompareTo(targetRuleType.name);
                }
            }
            return rule.CompareTo(targetRuleType.rule);
        }

        /// <summary>
        /// Returns if the other object is equivalent.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return (CompareTo(obj) == 0);
        }

        /// <summary>
        /// Returns a copy of the hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if ((rule == TargetRule.Custom) 
                && !string.IsNullOrEmpty(name))
            {
                // A custom rule with no name hashes by its rule alone, matching Equals, which
                // treats such rules as equal.
                return rule.GetHashCode() ^ name.GetHashCode();
            }
            return rule.GetHashCode();
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Does nothing unless the reader is positioned on a TargetRule element; in that case
            // the reader is not advanced.
            if (reader.MoveToContent() == XmlNodeType.Element &&
                reader.LocalName == "TargetRule")
            {                
                while (reader.Read())
                {
                    XmlNodeType nNodeType = reader.MoveToContent();

                    // If node is a start element
                    if (nNodeType == XmlNodeType.Element)
                    {
                        // If rule node
                        if (reader.LocalName == "Rule")
                        {
                            // Steps onto the text node inside Rule so that Value holds the rule
                            // name.
                            reader.Read();
                            Rule = GetRule(reader.Value);
                        }

                        // If name node
                        if (reader.LocalName == "Name")
                        {
                            reader.Read();
                            Name = reader.Value;
                        }
                    }

                    // If node is text
                    if (nNodeType == XmlNodeType.Text)
                    {
                        // Set rule
                        Rule = GetRule(reader.Value);
                    }

                    // If node is end of TargetRule
                    if (nNodeType == XmlNodeType.EndElement &&
                        reader.LocalName == "TargetRule")
                    {
                        // Consumes the end tag so the caller resumes at the following node.
                        reader.Read();
                        return;
                    }
                }
            }            
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The rem prefix must already be bound to a namespace on the writer.
            writer.WriteElementString("rem:Rule", Rule.ToString());
            // Writes the stored Name of a custom rule that has one; otherwise the display name
            // worked out from Rule.
            writer.WriteElementString("rem:Name",
                (Rule == TargetRule.Custom && !string.IsNullOrEmpty(Name)) ? Name : GetDisplayName(Rule));
        }
        #endregion

        /// <summary>
        /// Matching is exact and case-sensitive. Another name of a rule (WriteXml writes
        /// Rule.ToString(), which may give one of its other names) reads as that rule; any
        /// unrecognised or empty text becomes DSL5.
        /// </summary>
        private TargetRule GetRule(string rule)
        {
            switch (rule)
            {
                case "DSL4":
                    return TargetRule.DSL4;                                        
                case "DSL5":
                    return TargetRule.DSL5;                   
                case "NAL1":
                    return TargetRule.NAL1;                   
                case "NAL2":
                    return TargetRule.NAL2;                   
                case "FIG6":
                    return TargetRule.FIG6;
                case "Custom":
                    return TargetRule.Custom;                    
                case "Manual":
                    return TargetRule.Manual;
                default:
                    TargetRule named;
                    return Enum.TryParse(rule, out named) && Enum.IsDefined(typeof(TargetRule), named) ? named : TargetRule.DSL5;
            }
        }
   }
}
