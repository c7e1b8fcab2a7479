/*
 * Derives from the base SelectClientCommand and overrides Supported and Succeeded so that both
 * report the values of the version-specific instance built by CommandFactory.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for SelectClientCommand.
    /// </summary>
    public sealed class SelectClientCommand : BriteMex.Kernel.Data.NoahBase.SelectClientCommand
    {
        BriteMex.Kernel.Data.NoahBase.SelectClientCommand implementation;

        public SelectClientCommand()
        {
            implementation = (BriteMex.Kernel.Data.NoahBase.SelectClientCommand)CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        internal override void Execute()
        {
           implementation.Execute();
        }

        public override bool Supported
        {
            get
            {
                return implementation.Supported;
            }
        }

        public override bool Succeeded
        {
            get
            {
                return implementation.Succeeded;
            }
            // The assigned value is dropped, so Succeeded always reflects the implementation's
            // state.
            protected internal set
            {
                //Intentionelly let the command regulate succeeded by itself.
            }
        }
    }
}
