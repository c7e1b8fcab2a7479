/*
 * Holds the tone symbol dictionaries for one configuration: one from the factory default and one
 * from the file system. Each is replaced only by a symbol-configuration event of its own source.
 */
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
     public class ToneSymbolConfigurationReadModel : CfgReadModel<ToneConfigurationId, ViewSettingsCategory>, 
          IToneSymbolConfiguration, 
          IQueryModel<ToneSymbolConfigurationUpdatedEvent>
     {
          #region Properties

          public ToneSymbolDefinition SymbolDictionary { get; private set; }

          public ToneSymbolDefinition SymbolDictionaryFileSystem { get; private set; }

          #endregion

          #region Constructor

          public ToneSymbolConfigurationReadModel(ToneConfigurationId id) : base(id)
          {
          }

          #endregion

          #region Methods

          /// <summary>
          /// Any source other than FactoryDefault goes to the file-system property. The other
          /// dictionary keeps its previous value, so the two are updated independently and stay
          /// null until an event for their source arrives.
          /// </summary>
          public void Process(ToneSymbolConfigurationUpdatedEvent ev)
          {
               if (ev.SymbolSource == SymbolSource.FactoryDefault)
               {
                    SymbolDictionary = ev.SymbolDictionary;
               }
               else
               {
                    SymbolDictionaryFileSystem = ev.SymbolDictionary;
               }
          }

          #endregion
     }
}
