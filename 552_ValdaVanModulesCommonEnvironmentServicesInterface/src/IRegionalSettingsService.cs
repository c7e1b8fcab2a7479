using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EnvironmentServices.Interface
{
    ///<summary>The regional settings of the machine.</summary>
    public interface IRegionalSettingsService : IGlobalSingletonDependency
    {
        ///<summary>True where lengths are shown in metric units.</summary>
        bool IsMetric { get; }
    }
}
