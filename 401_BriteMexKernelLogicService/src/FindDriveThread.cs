/*
 * Runs one check on a named background thread, 250 ms after construction. The check looks for the
 * drive whose root matches the shared drive setting. It records in the shared service instance
 * whether that drive is ready.
 */
using System.IO;
using System.Threading;


namespace BriteMex.Kernel.Logic.Service
{
    public class FindDriveThread 
    {
        /// <summary>
        /// Public so owners can join or abort it; an abort during the wait or the check marks the
        /// network drive unavailable.
        /// </summary>
        public Thread _driverThread; // the thread that monitors networkconnection

        /// <summary>
        /// The thread starts inside the constructor, so creating an instance is enough to trigger
        /// the check.
        /// </summary>
        public FindDriveThread(string name)
        {
            _driverThread = new Thread(this.Run);
            _driverThread.Name = name;
            _driverThread.Start();
        }

        public void CheckTheNetworkDriver()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Compares drive roots such as "Z:\" with the first three characters of
                // SharedDriver, so a setting like "Z:\Data" matches drive "Z:\". If no drive
                // matches, AvailableNetworkDriver keeps its previous value.
                if (drive.Name.ToString() == (ServiceInterface.Instance.SharedDriver.Substring(0,3)))
                {
                    if (drive.IsReady == true)
                    {
                        ServiceInterface.Instance.AvailableNetworkDriver = true;
                    }
                    else
                    {
                        ServiceInterface.Instance.AvailableNetworkDriver = false;
                    }
                }
            }
        }

        private void Run()
        {
            try
            {
                // The check runs once after the short delay; the method then returns and the
                // thread ends.
                Thread.Sleep(250);
                this.CheckTheNetworkDriver();
            }
            catch (ThreadAbortException)
            {
                ServiceInterface.Instance.AvailableNetworkDriver = false;
            }
        }
    }
}
