/*
 * Forwards a save to the version-specific command that CommandFactory builds from the three
 * constructor arguments.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for SaveToNoahCommand.
    /// </summary>
    public sealed class SaveToNoahCommand : ICommand
    {
        ICommand implementation;

        public SaveToNoahCommand(NoahBinaryAction nmd, int moduleAlias, byte[] fastDataView)
        {
            // The arguments are passed through to the factory untouched.
            implementation = CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType(), nmd, moduleAlias, fastDataView);
        }

        internal override void Execute()
        {
            implementation.Execute();
        }
    }
}
