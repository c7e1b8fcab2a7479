/*
 * Base read model for a configuration model that stores only its id. Process ignores every event
 * and Reset does nothing, so these two methods change no state.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace NorsaVel.ConfigurationModel
{
    public abstract class CfgReadModel<TModelId, TCategory>:IQueryModel<IEvent<TModelId>>, IConfiguration<TCategory> where TModelId: ConfigurationModelId  where TCategory : ConfigurationCategory
    {
        public CfgReadModel(TModelId id)
        {
            Id = id;
        }
        
        public TModelId Id { get; private set; }

        public void Process(IEvent<TModelId> ev)
        {
        }

        public void Reset()
        {
        }
    }
}
