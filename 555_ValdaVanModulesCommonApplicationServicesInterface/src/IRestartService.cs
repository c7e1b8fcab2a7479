using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.ApplicationServices.Interface
{
    ///<summary>Restarts the application, where the host allows it.</summary>
    public interface IRestartService : IGlobalSingletonDependency
    {
        bool CanRestartApplication { get; }

        void RestartApplication();
    }
}
