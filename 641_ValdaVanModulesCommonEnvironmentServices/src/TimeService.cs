using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;

namespace ValdaVan.Modules.Common.EnvironmentServices
{
    /// <summary>
    /// The program's clock (ITimeService), which the immittance patient repository takes; it asks
    /// nothing of it.
    /// </summary>
    [RegisterType(typeof(ITimeService))]
    public class TimeService : ITimeService
    {
    }
}
