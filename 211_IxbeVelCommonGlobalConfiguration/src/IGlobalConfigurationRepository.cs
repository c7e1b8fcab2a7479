/*
 * The repository is registered as a global singleton dependency; it lets callers clear stored
 * configuration models and add command models keyed by the global configuration id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public interface IGlobalConfigurationRepository : IGlobalSingletonDependency
    {
        void Clear();
        void Add(ICommandModel<GlobalConfigurationId, IDomainCommand<GlobalConfigurationId>> config);
    }
}
