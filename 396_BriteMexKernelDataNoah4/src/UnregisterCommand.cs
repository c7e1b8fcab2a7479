/*
 * Disconnects from Noah4 and clears IsConnected, so the next RegisterCommand connects again
 * instead of reusing the cached information.
 */
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class UnregisterCommand : ICommand
    {
        internal override void Execute()
        {
            OdsTrace.Instance.WriteVerbose("Attempt to Unregister (Disconnect) from NOAH4");
            Noah4Support.Instance.ModuleAPI.Disconnect();
            Noah4Support.Instance.IsConnected = false;
        }
    }
}
