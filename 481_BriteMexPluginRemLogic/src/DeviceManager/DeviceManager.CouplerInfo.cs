using System;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// The RECD coupler responses kept in the FreeFit probes, as the service interface reaches
    /// them through the device manager (written from the callers in 481 and 489).
    /// </summary>
    public partial class DeviceManager
    {
        /// <summary>Raised with the ear(s) whose coupler responses changed.</summary>
        public event EventHandler<EarStates> OnCouplerInfoChanged;

        /// <summary>The coupler responses read from the probes, per ear and adapter; null while no device control exists.</summary>
        public ProbeCouplerInfo CouplerInfo
        {
            get { return dc != null ? dc.CouplerInfo : null; }
        }

        private void SendCouplerInfoChanged(EarStates ear)
        {
            if (OnCouplerInfoChanged != null)
                OnCouplerInfoChanged(this, ear);
        }
    }
}
