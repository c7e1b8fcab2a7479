/*
 * Forwards an action-group list query to a version-specific GetActionGroupListBaseCommand built by
 * CommandFactory. The date filters are stored on that object, and results are read back from it
 * through NoahMeasurementsReturned.
 */
using BriteMex.Kernel.Data.NoahBase;
using System;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for GetActionGroupListCommand.
    /// </summary>
    public sealed class GetActionGroupListCommand : ICommand
    {
        GetActionGroupListBaseCommand implementation;
  
        public GetActionGroupListCommand()
        {
            // The version is read once, here, so a later change to LocalNoahInfo.Version does not
            // affect this instance.
            implementation = (GetActionGroupListBaseCommand)CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        public DateTime FromDate
        {
            get
            {
                return implementation.FromDate;
            }
            set
            {
                implementation.FromDate = value;
            }
        }

        public DateTime ToDate
        {
            get
            {
                return implementation.ToDate;
            }
            set
            {
                implementation.ToDate = value;
            }
        }

        /// <summary>
        /// Passes the value through unchanged; this wrapper does no checking or conversion.
        /// </summary>
        public DateTime ActionGroup
        {
            get
            {
                return implementation.ActionGroup;
            }
            set
            {
                implementation.ActionGroup = value;
            }
        }

        internal override void Execute()
        {
            implementation.Execute();
        }

        /// <summary>
        /// Reads the implementation's collection directly; nothing is cached in this wrapper.
        /// </summary>
        public NoahBinaryActionCollection NoahMeasurementsReturned
        {
            get
            {
                return implementation.NoahMeasurementsReturned;
            }
        }
    }
}
