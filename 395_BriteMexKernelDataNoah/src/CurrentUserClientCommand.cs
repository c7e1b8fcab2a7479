/*
 * Forwards a current-user query to the command object that CommandFactory builds for
 * LocalNoahInfo.Version. Execute and ReturnedActors both pass straight through to it. The cast in
 * the constructor throws if the factory returns a type that does not implement
 * ICurrentUserClientCommand.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Reads the current user.
    /// </summary>
    public sealed class CurrentUserClientCommand : ICommand
    {
        private ICurrentUserClientCommand implementation;
        public CurrentUserClientCommand()
        {
            implementation = (ICurrentUserClientCommand)CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        public Actors ReturnedActors
        {
            get
            {
                return implementation.ReturnedActors;
            }
        }

        internal override void Execute()
        {
            implementation.Execute();
        }
    }
}
