using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    /// <summary>
    /// Values travel in the serialized data, so existing numbers must stay fixed; zero, the
    /// default, means Unknown.
    /// </summary>
    [DataContract]
    public enum TestStandard
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Custom = 1,
        [EnumMember]
        Ansi2009 = 2,
        [EnumMember]
        IsoIec2005 = 3,
        [EnumMember]
        Iso1994 = 4,
        [EnumMember]
        Ansi1987 = 5,
        [EnumMember]
        Ansi1996 = 6,
        // names the HIT standard-test parser (318) uses
        [EnumMember] Undefined, [EnumMember] ISO, [EnumMember] IEC, [EnumMember] ANSIS322009, [EnumMember] ANSIS322014,
        [EnumMember] PrescriptionDuringFitting, [EnumMember] PrescriptionDuringProgramming,
        // names the HIT presentation (319) uses
        None = Unknown, Other = Undefined,
        // Names the HIT external reporting data provider (316) uses; Free is the
        // custom standard, the others have no member (codes from 45056 up)
        Free = Custom, [EnumMember] EN45032 = 45056, [EnumMember] ASA3214 = 45057, [EnumMember] Proprietary = 45058,
        [EnumMember] IEC60118_0 = 45059, [EnumMember] IEC60118_7 = 45060, [EnumMember] ANSI = 45061
    }
}
