/*
 * Numbers lip-read lists in declaration order: PracticeA is 0, TestN equals N for Test1 through
 * Test12, and TestSignal is 13.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Lip read list.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum LipReadList
    {
        PracticeA,
        Test1,
        Test2,
        Test3,
        Test4,
        Test5,
        Test6,
        Test7,
        Test8,
        Test9,
        Test10,
        Test11,
        Test12,
        TestSignal
    }
}
