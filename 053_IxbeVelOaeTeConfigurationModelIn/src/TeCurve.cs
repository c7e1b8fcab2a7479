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
        Curve6,

        // the names other parts of the suite use for the same curves
        C1 = Curve1, C2 = Curve2, C3 = Curve3, C4 = Curve4, C5 = Curve5, C6 = Curve6
    } // TeCurve

} // namespace
