using System.Globalization;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;

namespace ValdaVan.Modules.Common.EnvironmentServices
{
    /// <summary>
    /// The machine's regional settings (IRegionalSettingsService): whether its region measures in
    /// metric units, which the report builder's page setup and element settings show lengths in.
    /// </summary>
    [RegisterType(typeof(IRegionalSettingsService))]
    public class RegionalSettingsService : IRegionalSettingsService
    {
        public bool IsMetric
        {
            get { return RegionInfo.CurrentRegion.IsMetric; }
        }
    }
}
