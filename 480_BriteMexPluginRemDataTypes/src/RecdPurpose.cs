using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Records whether a coupler difference measurement serves assessment or verification.
    /// </summary>
    public enum RecdPurpose
    {
        Assesment,
        Verification,
        // The purposes the REM service interface (489) asks RECD curves for (no counterpart above)
        Unknown = 32768,
        Target = 32769,
        Rem = 32770,
        SourceCorrection = 32771,
        Adaptive = 32772,
        ForErd = 32773,
        Measure = 32774
    }
}
