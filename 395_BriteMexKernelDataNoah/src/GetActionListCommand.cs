/*
 * Forwards an action list query to the IGetActionListCommand that CommandFactory builds for the
 * current NOAH version. FromTime, ToTime and DataType are stored on that object before Execute,
 * and its results are read back through NoahMeasurementsReturned.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for GetActionListCommand.
    /// </summary>
    public sealed class GetActionListCommand : ICommand
    {
        IGetActionListCommand implementation;

        public GetActionListCommand()
        {
            // The implementation is fixed when the object is built, so LocalNoahInfo.Version must
            // already be set by then.
            implementation = (IGetActionListCommand)CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        public System.DateTime FromTime
        {
            get
            {
                return implementation.FromTime;
            }
            set
            {
                implementation.FromTime = value;
            }
        }

        public System.DateTime ToTime
        {
            get
            {
                return implementation.ToTime;
            }
            set
            {
                implementation.ToTime = value;
            }
        }

        /// <summary>
        /// The short value is passed through as is; this wrapper gives it no meaning of its own.
        /// </summary>
        public short DataType
        {
            get
            {
                return implementation.DataType;
            }
            set
            {
                implementation.DataType = value;
            }
        }

        internal override void Execute()
        {
            implementation.Execute();
        }

        public NoahBinaryActionCollection NoahMeasurementsReturned
        {
            get
            {
                return implementation.NoahMeasurementsReturned;
            }
        }
    }
}
