using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace NorsaVel.ConfigurationModel.Interface
{
    /// <summary>
    /// Says per configuration model id type whether its models live in this process or on a
    /// remote model server, and where. Without one registered, every model is local.
    /// </summary>
    public interface IConfigurationModelConfiguration : IGlobalSingletonDependency
    {
        bool IsLocal<TModelId>() where TModelId : ConfigurationModelId;

        string GetRemoteLocation<TModelId>() where TModelId : ConfigurationModelId;
    }
}
