using System.ServiceProcess;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Data.ServiceContainer
{
    /// <summary>
    /// The Windows service "ZalriVio OAE Data Service": opens the "Oae.MeasurementData" host
    /// (MeasurementDataServer's IMeasurementDataServer and IKernelDataServer endpoints) while it runs.
    /// </summary>
    public class DataService : ServiceBase
    {
        private Host host;

        public DataService()
        {
            ServiceName = WindowsServiceNames.OaeDataService;
        }

        protected override void OnStart(string[] args)
        {
            host = Creator.CreateHost();
        }

        protected override void OnStop()
        {
            if (host != null)
            {
                host.Dispose();
                host = null;
            }
        }

        public static void Main()
        {
            ServiceBase.Run(new DataService());
        }
    }
}
