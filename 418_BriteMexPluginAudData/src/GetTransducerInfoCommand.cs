/*
 * Sends nothing and exposes the transducer dictionary kept in SharedMembers.
 */
using System.Collections.Generic;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class GetTransducerInfoCommand: IteraCommand, IGetTransducerInfoCommand
    {
        internal SharedMembers sharedMembers;
        internal GetTransducerInfoCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }
        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {
            return null;
        }

        #endregion

        public Dictionary<Transducers, TransducerInfo> TransducerInfo
        {
            get
            {
                // Returns the shared dictionary itself, so callers see later changes, and their
                // own edits alter the shared state.
                return sharedMembers.transducerInfo;
            }
        }
    }
}
