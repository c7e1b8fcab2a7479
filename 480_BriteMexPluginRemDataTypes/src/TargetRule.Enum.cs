// enum TargetRule of TargetRule.cs, whose TargetRuleConverter is a second copy (TargetRuleConverter.cs is built)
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
}
