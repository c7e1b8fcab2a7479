namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    // The fitting parameters that the VSM configuration (505) stores and the NAL-NL1 wrapper (522)
    // hands to the NAL-NL1 library as integer codes; the numbers are the library's codes.

    /// <summary>Hearing aid style (NAL-NL1 code: 0 CIC, 1 ITC, 2 ITE, 3 BTE).</summary>
    public enum HAType
    {
        BTERIC = 3,
        TypicalHearingAid = BTERIC
    }

    /// <summary>BTE tubing (NAL-NL1 code: 0 Libby 4 mm horn, 1 Libby 3 mm horn, 2 standard #13 tubing).</summary>
    public enum Tubing
    {
        Closed = 2
    }

    /// <summary>Venting (NAL-NL1 code: 0 tight, 1 occluded, 2 closed mould, 3-5 vents of 1-3 mm, 6 open).</summary>
    public enum Vent
    {
        NOTDEFINED = 0,
        NoVent = 1
    }

    /// <summary>Which real-ear target the library computes.</summary>
    public enum TargetType
    {
        REIG = 0,
        REAG = 1
    }

    /// <summary>Output limiting (NAL-NL1 code: 0 none, 1 wideband, 2 multichannel).</summary>
    public enum Limiting
    {
        Undefined = 0
    }

    /// <summary>Where the hearing aid microphone sits (NAL-NL1 code: 0 undisturbed field, 1 on top of the ear).</summary>
    public enum MicrophoneReferencePosition
    {
        TopWearEars = 1,
        ONTHEROOF = TopWearEars
    }

    /// <summary>Direction of the sound source (NAL-NL1 code: 0 frontal, 1 at 45 degrees).</summary>
    public enum Orientation
    {
        FigureStraight = 0
    }
}
