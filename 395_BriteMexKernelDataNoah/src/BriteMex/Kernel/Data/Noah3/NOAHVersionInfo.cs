using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.Noah3
{
    /// <summary>
    /// The NOAH 3 version, as the module server reported it at registration; null before.
    /// </summary>
    internal static class NOAHVersionInfo
    {
        internal static NoahVersion NOAHVersion { get; set; }
    }
}
