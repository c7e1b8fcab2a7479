using System;
using System.Collections.Generic;
using System.ServiceProcess;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.WcfUtility;
using ValdaVan.Modules.Common.GuiSyncContext;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace BriteMex.Plugin.Oae.Logic.ServiceContainer
{
    /// <summary>
    /// The Windows service "ZalriVio OAE Logic Service": opens the "Oae.Logic" host
    /// (BusinessLogicServer's IBusinessLogicServer endpoint) and the "Oae.Configuration" host
    /// (ConfigurationServer's IConfigurationServer and IKernelConfigurationServer endpoints) while
    /// it runs. The logic reaches the
    /// data service through its MeasurementDataClient, whose calls go through the ISynchronizer
    /// that DiContainerClass resolves: here a plain one (no GUI thread in a service).
    /// </summary>
    public class LogicService : ServiceBase
    {
        private Host host;
        private Host configurationHost;

        public LogicService()
        {
            ServiceName = WindowsServiceNames.OaeLogicService;
        }

        protected override void OnStart(string[] args)
        {
            DiContainerClass.SetResolver(new FixedPreDefinedDiResolver(new Dictionary<Type, object>
            {
                { typeof(ISynchronizer), new Synchronizer(new CurrentSyncObject()) }
            }));
            host = Creator.CreateHost();
            configurationHost = Configuration.Creator.CreateHost();
        }

        protected override void OnStop()
        {
            if (host != null)
            {
                host.Dispose();
                host = null;
            }
            if (configurationHost != null)
            {
                configurationHost.Dispose();
                configurationHost = null;
            }
        }

        public static void Main()
        {
            ServiceBase.Run(new LogicService());
        }
    }
}
