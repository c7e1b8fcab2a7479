/*
 * Forwards unregistration to the command that CommandFactory builds for LocalNoahInfo.Version.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah
{
    internal sealed class UnregisterCommand : ICommand
    {
        ICommand implementation;

        public UnregisterCommand()
        {
            implementation = CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        internal override void Execute()
        {
            implementation.Execute();
        }        
    }
}
