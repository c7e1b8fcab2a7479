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
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, ClosedCorrection = 45056, OpenCorrection = 45057,
        BothCorrection = 45058, NoCorrection = 45059,
    }

    [DataContract]
    public enum SweepDirection
    {
        LowToHigh = 0,
        HighToLow = 1,
        Unknown = 2,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        UpSweep = LowToHigh, DownSweep = HighToLow, Alternating = 45056,
    }

    [DataContract]
    public enum DpPointResult
    {
        Unknown = 0,
        Accepted = 1,
        Rejected = 2,
        Noisy = 3,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, Pass = Accepted, Refer = Rejected, Fail = 45056,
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
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        DP1 = Dp1, DP2 = Dp2, DP3 = Dp3, DP4 = Dp4, DP5 = Dp5, DP6 = Dp6,
        // Names the OAE DP presentation (343) uses, the displayed-DP choice parsed by name: the
        // products in the order the device reports them (2f1-f2, 2f2-f1, 3f1-2f2, 3f2-2f1, 4f1-3f2, 4f2-3f1);
        // its overlays' F2 and F1 are the graph's F2minusF1 (the default) and F1minusF2
        F2minusF1 = Dp1, F1minusF2 = Dp2, F2minus2F1 = Dp3, F12minusF2 = Dp4, F2minus3F1 = Dp5, F23minusF2 = Dp6,
        F2 = Dp1, F1 = Dp2,
    }

    [DataContract]
    public enum DpPointStatus
    {
        Unknown =0,
        Ok = 1,
        Noisy = 2,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Undefined = Unknown, Valid = Ok, Invalid = 45056,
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
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        One = Fr_1, Four = Fr_4, Zero = 45056, Quarter = 45057, Half = 45058, Two = 45059,
        Eight = 45060,
    }
}
