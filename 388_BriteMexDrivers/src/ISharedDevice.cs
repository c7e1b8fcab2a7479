namespace BriteMex.Drivers
{
    public interface ISharedDevice
    {
        /// <summary>
        /// privilege-control of the port (basically for CX810 & 850, where you have 2
        /// ECRs with 4 logical devices behind one single port. 3 non-exclusive devices
        /// can access the port and one exclusive can NAK such requests)
        /// examples of usage: PrintReceipt getXReport jobs, callAsyncSyncGetter
        /// </summary>
        void ReleasePort();
        /// <summary>
        /// Returns whether this device holds the port after the request.
        /// </summary>
        bool RequestPort();
        bool PortAccess { get;}
        /// <summary>
        /// Lock on this object around multi-step exchanges so another device sharing the port
        /// cannot interleave.
        /// </summary>
        object PortMutex { get;}
    }
}
