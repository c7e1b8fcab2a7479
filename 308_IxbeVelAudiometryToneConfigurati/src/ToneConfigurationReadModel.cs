/*
 * Read model for one tone configuration, rebuilt from events. A data-updated event replaces the
 * overlay, ambient noise, BSA, masking, colour and audiogram settings in one step. A
 * symbol-configuration event is passed on to a nested symbol read model. The properties have
 * private setters, so these Process methods are their only writers. Until a matching event has
 * been processed, the properties, SymbolConfiguration included, are null.
 */
using System.Linq;
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
     public class ToneConfigurationReadModel : CfgReadModel<ToneConfigurationId, ViewSettingsCategory>, 
          IToneConfiguration, 
          IQueryModel<ToneConfigurationDataUpdatedEvent>, 
          IQueryModel<ToneSymbolConfigurationUpdatedEvent>
     {
          #region Member

          /// <summary>
          /// Created on the first symbol event and reused after that, so the factory-default and
          /// file-system dictionaries it holds are kept across later events.
          /// </summary>
          private ToneSymbolConfigurationReadModel _symbolConfigurationReadModel;

          #endregion

          #region Property

          public OverlayConfiguration OverlayConfiguration { get; private set; }

          public AmbientNoiseConfiguration AmbientNoise { get; private set; }

          public BSAConfiguration BsaConfiguration { get; private set; }

          public MaskingTableConfiguration MaskingTableConfiguration { get; private set; }

          public MaskingEarPlacement? MaskingEarPlacement { get; private set; }

          public HistoricAudiogramColors HistoricAudiogramColors { get; private set; }

          public IAudiogramSelection AudiogramSelection { get; private set; }

          public AudiogramConditions AudiogramConditions { get; private set; }

          public IToneSymbolConfiguration SymbolConfiguration
          {
               get { return _symbolConfigurationReadModel; }
          }

          #endregion

          #region Constructor

          public ToneConfigurationReadModel(ToneConfigurationId id) : base(id)
          {
          }

          #endregion

          #region Methods

          /// <summary>
          /// Every property is overwritten each time, so the latest event alone defines this data.
          /// A member that is null in the event becomes null here instead of keeping its old value.
          /// Clones are stored rather than the event's own objects. BsaConfiguration and
          /// AudiogramSelection are always new objects, built from whatever values the event
          /// carries, even null ones.
          /// </summary>
          public void Process(ToneConfigurationDataUpdatedEvent ev)
          {
               OverlayConfiguration = (OverlayConfiguration) ev.Overlay?.Clone();
               AmbientNoise = (AmbientNoiseConfiguration) ev.AmbientNoiseConfiguration?.Clone();
               BsaConfiguration = new BSAConfiguration(ev.BsaConfiguration?.PresentInBsaMode, ev.BsaConfiguration?.PresentBsaMaskingThresholds);
               MaskingTableConfiguration = (MaskingTableConfiguration) ev.MaskingTableConfiguration?.Clone();
               MaskingEarPlacement = ev.MaskingEarPlacement;
               HistoricAudiogramColors = (HistoricAudiogramColors) ev.HistoricAudiogramColors?.Clone();
               // ToArray takes a snapshot of the selected audiograms; a null list passes null to
               // the constructor.
               AudiogramSelection = new AudiogramSelection(ev.SelectedAudiograms?.ToArray());
               AudiogramConditions = (AudiogramConditions) ev.AudiogramConditions?.Clone();
          }

          /// <summary>
          /// The nested model is keyed by the AggregateId of the first symbol event this instance
          /// sees.
          /// </summary>
          public void Process(ToneSymbolConfigurationUpdatedEvent ev)
          {
               if (_symbolConfigurationReadModel == null)
               {
                    _symbolConfigurationReadModel = new ToneSymbolConfigurationReadModel(ev.AggregateId);
               }

               _symbolConfigurationReadModel.Process(ev);
          }
          #endregion
     }
}
