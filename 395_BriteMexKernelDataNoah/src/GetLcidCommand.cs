using System;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.LowLevelUtility;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for GetLcidCommand.
    /// </summary>
    public sealed class GetLcidCommand : ICommand
    {
        IGetLcidCommand implementation;

        /// <summary>
        /// The backend is picked from the version registered at construction time.
        /// </summary>
        public GetLcidCommand()
        {
            implementation = (IGetLcidCommand)CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        internal override void Execute()
        {
            implementation.Execute();
        }

        public int NoahLCID
        {
            get
            {
                // Applies only in release builds: when the backend reports 1033, 9 is returned
                // instead so the database server accepts the language.
                if (BriteMex.LowLevelUtility.ReleaseInfo.ReleaseVersion)
                {
                    //Yes, this is an ugly hack. The ID 1033 may be OK on a german-OS
                    //But the NOAH server wont accept it. Instead the hack is to force
                    //an English-OS when 1033 is retruned to support NOAH.
                    if (implementation.NoahLCID == 1033)
                    { return 9; }
                }
                // All other values, and every value in non-release builds, pass through unchanged.
                return implementation.NoahLCID;   
            }
        }

    }
}
