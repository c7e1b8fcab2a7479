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
        Custom,
        // further rule names the REM configuration (477) uses: SsplDsl50 (its applied RECD default)
        // and Target5 (its fields) are DSL v4
        SsplDsl50 = DSL4,
        Target5 = DSL4,
        PUPIL = 32770,
        BoysTown = 32771,
        GN = 32772,
        Vsl = 32773,
        // rule names HlSplConversion (484) lists beside DSL5/NAL1/NAL2 (no counterpart)
        DSL80 = 32774,
        INTUITIVE = 32775,
        // rule names the REM graph (494) compares with (no counterpart)
        ModifiedFAR = 32776,
        Msp05 = 32777,
        TargetAidedThreshold = 32778,
        // The REM print objects' (498) names: the custom rule; CPS has no counterpart
        CUSTOM = Custom,
        CPS = 32779,
        // The REM service interface's (489) names: DSL (v5), DSL v4, NAL-NL1/NL2; the external,
        // proprietary and unknown rules have no counterpart (new values)
        Dsl = DSL5,
        DSL = DSL5,
        DSLv4 = DSL4,
        NalNl1 = NAL1,
        NalNl2 = NAL2,
        External = 53248,
        Proprietary = 53249,
        Unknown = 53250,
        // The PMM external reporting data's (351) names of its fitting-rule settings: NAL(-NL1), DSL v4, Fig6; Direct no counterpart
        Nal = NAL1,
        Dsl4 = DSL4,
        Direct = 53251,
        Fig6 = FIG6,
    }
}
