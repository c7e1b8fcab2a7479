using System.Runtime.Serialization;

namespace IxbeVel.Oae.DpModel.Interface
{
    /// <summary>
    /// The numeric values are part of the serialized contract. Renumbering or reordering members
    /// changes how stored data is read.
    /// </summary>
    [DataContract]
    public enum DpStimulusCorrection
    {
        CouplerCorrected = 0,
        CavityCorrected = 1,
        InSitu = 2,
        Chirp = 3,
        Unknown = 4,
    }

    [DataContract]
    public enum SweepDirection
    {
        LowToHigh = 0,
        HighToLow = 1,
        Unknown = 2,

    }

    [DataContract]
    public enum DpPointResult
    {
        Unknown = 0,
        Accepted = 1,
        Rejected = 2,
        Noisy = 3,
    }

    /// <summary>
    /// Values must stay 0 to 5 in order, because IxToDpType maps position n to the member with
    /// value n.
    /// </summary>
    [DataContract]
    public enum DpType
    {
        Dp1 = 0,
        Dp2 = 1,
        Dp3 = 2,
        Dp4 = 3,
        Dp5 = 4,
        Dp6 = 5,
    }

    [DataContract]
    public enum DpPointStatus
    {
        Unknown =0,
        Ok = 1,
        Noisy = 2
    }

    /// <summary>
    /// Unknown is the last member, not zero, so a default value of this enum reads as Fr_1.
    /// </summary>
    [DataContract]
    public enum PointsPerOctave
    {
        Fr_1 = 0,
        Fr_AudiometricFrequencies = 1,
        Fr_3 = 2,
        Fr_4 = 3,
        Fr_6 = 4,
        Fr_10 = 5,
        Unknown = 6,
    }
}
