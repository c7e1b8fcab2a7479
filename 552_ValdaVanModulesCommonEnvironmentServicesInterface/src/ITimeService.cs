using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EnvironmentServices.Interface
{
    ///<summary>The clock of the program, through the container so that it can be replaced.</summary>
    public interface ITimeService : IGlobalSingletonDependency
    {
    }
}
