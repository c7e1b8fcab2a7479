using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    /// <summary>
    /// Members are serialized by name, so renaming one breaks stored or sent data.
    /// </summary>
    [DataContract]
    public enum TeCurve {
        [EnumMember]
        Curve1,
        [EnumMember]
        Curve2,
        [EnumMember]
        Curve3,
        [EnumMember]
        Curve4,
        [EnumMember]
        Curve5,
        [EnumMember]
        Curve6
    } // TeCurve

} // namespace
