using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Records whether a coupler difference measurement serves assessment or verification.
    /// </summary>
    public enum RecdPurpose
    {
        Assesment,
        Verification
    }
}
