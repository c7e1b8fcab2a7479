using BriteMex.Plugin.Rem.Logic.ServiceInterface;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// The FreeFit page of the connection wizard: connects the device of the configuration
    /// through the service. knownDevice false (the device was replaced): the connection is
    /// repaired (the new device paired) first.
    /// </summary>
    public class FreeFitConnectionForm : ConnectionPage
    {
        private readonly RemServiceInterface service;
        private readonly bool knownDevice;

        public FreeFitConnectionForm(RemServiceInterface service, bool knownDevice, string helpNamespace, string helpKeyword)
            : base(service.Configuration.PersistedConfiguration.SelectedDeviceTypeDisplayName, helpNamespace, helpKeyword)
        {
            this.service = service;
            this.knownDevice = knownDevice;
        }

        protected override bool Connect()
        {
            if (!knownDevice)
                service.RepairConnection();
            return service.CheckConfigurationAndConnectFreeFit(this);
        }
    }
}
