/*
 * Reads the language id from the Noah4 module API when executed and exposes it through NoahLCID.
 * Before Execute runs, the property returns 0.
 */
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class GetLcidCommand : IGetLcidCommand
    {
        private int noahLCID;
        internal override void Execute()
        {
            noahLCID = Noah4Support.Instance.ModuleAPI.LanguageId;
        }
        internal override int NoahLCID
        {
            get
            {
                return noahLCID;
            }
        }
    }
}
