using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// The HIT box page of the connection wizard: connects the HIT box through the service.
    /// </summary>
    public class HitBoxForm : ConnectionPage
    {
        private readonly RemServiceInterface service;

        public HitBoxForm(RemServiceInterface service, string helpNamespace, string helpKeyword)
            : base(ResourceStrings.strHitBox, helpNamespace, helpKeyword)
        {
            this.service = service;
        }

        protected override bool Connect()
        {
            service.ConnectHitBox(ConnectAction.Connect, this);
            return service.IsHitBoxConnected();
        }
    }
}
