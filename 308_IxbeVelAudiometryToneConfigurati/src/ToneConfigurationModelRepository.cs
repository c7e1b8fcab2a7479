/*
 * Registers, through the RegisterType attributes, a repository for tone configuration models under
 * two interfaces: the tone-specific repository interface and the generic command-model repository
 * keyed by ToneConfigurationId. The CfgModelRepository base receives the constructor's
 * dependencies unchanged and supplies all other behaviour. This class only decides which concrete
 * read model type is used.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
     [RegisterType(typeof(IToneCfgModelRepository<ViewSettingsCategory>))]
     [RegisterType(typeof(ICommandModelRepository<ToneConfigurationId>))]
     public class ToneConfigurationModelRepository : CfgModelRepository<ToneConfigurationId, IToneConfigurationModels, IToneConfiguration, ViewSettingsCategory>,
          IToneCfgModelRepository<ViewSettingsCategory>
     {
          public ToneConfigurationModelRepository(ILazyResolve lazyResolver,
                                                           IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                                           IObjectFactory<IEventStream<ToneConfigurationId>> streamFactory,
                                                           IMessenger messenger) :
               base(lazyResolver, configurationRepository, streamFactory, messenger)
          {
          }

          /// <summary>
          /// Each id gets a new ToneConfigurationReadModel, whose properties stay unset until its
          /// Process methods run.
          /// </summary>
          protected override IToneConfiguration CreateReadModel(ToneConfigurationId id)
          {
               return new ToneConfigurationReadModel(id);
          }
     }
}
