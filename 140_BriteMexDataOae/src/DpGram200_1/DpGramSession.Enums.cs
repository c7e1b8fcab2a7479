/*
 * Enumerations for the 200_1 DP-gram setup and result, each with an Undefined member at -32767.
 */
using BriteMex.Data.Oae.DpCommon;
using NorsaVel.BinarySerializer;
using System.Xml.Serialization;
namespace BriteMex.Data.Oae.DpGram200_1
{
    public enum PointsPerOctave : short
    {
        Fr_1 = 0,
        /// <summary>
        /// The implicit values continue from Fr_1 = 0, so this member is 1, Fr_3 is 2 and Fr_10 is
        /// 5.
        /// </summary>
        Fr_AudiometricFrequencies,
        Fr_3,
        Fr_4,
        Fr_6,
        Fr_10,
        Undefined = -32767
    }
    public enum DpGramResult : int
    {
        Unknown = 0,
        Pass = 1,
        Refer = 2,
        ProbeFitBad = 3,
        Undefined = -32767
    }
    public enum SweepDirection : short
    {
        LowToHigh =0,
        HighToLow =1,
        Undefined = -32767
    }
}
