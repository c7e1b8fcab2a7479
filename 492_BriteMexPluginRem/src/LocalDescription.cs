using System;

namespace BriteMex.Plugin.Rem
{
    /// <summary>The localized texts the REM enums (493) name their members by.</summary>
    public enum LocalDescriptionId
    {
        Str_Rem_EnumNalNl1HearingAidTypeBte,
        Str_Rem_EnumNalNl1HearingAidTypeCic,
        Str_Rem_EnumNalNl1HearingAidTypeItc,
        Str_Rem_EnumNalNl1HearingAidTypeIte,
        Str_Rem_EnumNalNl1HearingAidTypeLibby3,
        Str_Rem_EnumNalNl1HearingAidTypeLibby4,
        Str_Rem_EnumNalNl2HearingAidThinTube,
        Str_Rem_EnumNalNl2HearingAidTypeBte,
        Str_Rem_EnumNalNl2HearingAidTypeCic,
        Str_Rem_EnumNalNl2HearingAidTypeItc,
        Str_Rem_EnumNalNl2HearingAidTypeIte,
        Str_Rem_EnumNalNl2HearingAidTypeLibby3,
        Str_Rem_EnumNalNl2HearingAidTypeLibby4,
        Str_Rem_EnumNalNl2HearingAidTypeN13
    }

    /// <summary>An enum member's display text: the text, and the id of its localized string.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalDescriptionAttribute : Attribute
    {
        public LocalDescriptionAttribute(string description, LocalDescriptionId id)
        {
            Description = description;
            Id = id;
        }

        public string Description { get; private set; }

        public LocalDescriptionId Id { get; private set; }
    }
}
