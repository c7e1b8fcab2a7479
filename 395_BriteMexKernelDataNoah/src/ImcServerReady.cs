using System;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Submits the information stating that the Measurement Program is ready to receive
    /// data from NOAH, and provides NOAH with a pointer to the Measurement Program's 
    /// IIMCClient interface.
    /// </summary>
    public sealed class ImcServerReady : ICommand
    {
        ICommand implementation;
        NoahImcConnector imcConnector;


        /// <summary>
        /// The backend is picked from the version registered at construction time.
        /// </summary>
        public ImcServerReady()
        {
            implementation = CommandFactory.CreateCommand(LocalNoahInfo.Version, this.GetType());
        }

        internal override void Execute()
        {
            implementation.Execute();
        }

        /// <summary>
        /// The connector is forwarded only to a Noah4 backend, and only when it is set. Other
        /// backends keep just the local copy.
        /// </summary>
        public NoahImcConnector ImcConnector
        {
            get
            {
                return imcConnector;
            }
            set
            {
                imcConnector = value;
                if (implementation is Noah4.ImcServerReady)
                {
                    ((Noah4.ImcServerReady)implementation).ImcConnector = imcConnector;
                }
            }

        }
    }
}
