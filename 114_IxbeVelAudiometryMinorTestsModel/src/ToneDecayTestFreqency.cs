using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public enum ToneDecayTestFreqency
    {
        /// <summary>
        /// Members are serialized by name, so renaming one breaks stored data.
        /// </summary>
        [EnumMember]
        Frequency05Khz,
        [EnumMember]
        Frequency1Khz,
        [EnumMember]
        Frequency2Khz,
    }
}
