/*
 * Builds the single global configuration aggregate and turns commands into events on its own event
 * stream. The constructor empties the repository and adds this instance to it. It then initializes
 * the stream and registers a read model on it. Finally it pushes two starting events: one with a
 * default report element, one with overlay data whose severity and speech-letter definitions come
 * from the application data configuration, or from defaults. Each processed command becomes one
 * event pushed to the same stream, and the public properties all expose that read model. The
 * speech-letter definition resolved at construction is kept and reused when severity is
 * reconfigured.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Commands;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Event;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public partial class GlobalConfigurationModel 
        : ICommandModel<GlobalConfigurationId, IDomainCommand<GlobalConfigurationId>>,
          ICommandModel<GlobalConfigurationId, UpdateGlobalConfigurationDataCommand>,
          ICommandModel<GlobalConfigurationId, SeverityOverlayConfigurationCommand>,
          IConfigurationModel<ViewSettingsCategory>,
          ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
          ICompositionDependency,
          IGlobalConfigurationModels,
          IExpectsConfigurationProvider
    {
        /// <summary>
        /// Source for the "Severity" and "SpeechLetters" lookups; it is used only while the
        /// constructor builds the starting overlay data.
        /// </summary>
        private IApplicationDataConfiguration          _dataConfiguration;
        private IEventStream<GlobalConfigurationId>    _eventStream;
        /// <summary>
        /// The read model is registered on the stream, and ModelId, Configuration and
        /// GlobalConfiguration all return this same instance.
        /// </summary>
        private GlobalConfigurationReadModel           _globalConfiguration;
        private IReportElementConfiguration            _reportElement;
        /// <summary>
        /// Set by GetSpeechLettersDefinition during construction and reused by
        /// Process(SeverityOverlayConfigurationCommand), so a severity change keeps the same speech
        /// letters.
        /// </summary>
        private SpeechLettersDefinition _speechLettersDefinition;

        public ConfigurationModelId ModelId
        {
            get { return _globalConfiguration.Id; }
        }

        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get { return _globalConfiguration; }
        }

        public IGlobalConfiguration GlobalConfiguration
        {
            get { return _globalConfiguration; }
        }

        /// <summary>
        /// False after construction; it becomes true only once an
        /// UpdateGlobalConfigurationDataCommand has been processed.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        public GlobalConfigurationModel(IObjectFactory<IEventStream<GlobalConfigurationId>> eventStreamFactory,
                                        IGlobalConfigurationRepository                      globalConfigRepo,
                                        IApplicationDataConfiguration dataConfiguration)
        {
            _dataConfiguration = dataConfiguration;
            // Clear comes before Add because the repository holds one slot, so constructing
            // another model replaces the previous one.
            globalConfigRepo.Clear();
            globalConfigRepo.Add(this);
            _eventStream        = eventStreamFactory.CreateInstance();
            
            _globalConfiguration= new GlobalConfigurationReadModel(GlobalConfigurationId.UniqueId);
            // Both starting pushes below share this one transaction id.
            var transactionId   = new TransactionId();

            _reportElement = new ReportElementDefinition();
            
            // Initialized with an empty event history and a reset event, before any Push.
            _eventStream.Initialize(GlobalConfigurationId.UniqueId,
                                    new IEvent<GlobalConfigurationId>[] { }, 
                                    new GlobalResetEvent<GlobalConfigurationId>(GlobalConfigurationId.UniqueId));
            // Registered before the first Push; the read model's typed Process handlers fill
            // ReportElement and OverlayDataConfiguration from the events pushed below.
            _eventStream.RegisterQueryModel(_globalConfiguration);

            _eventStream.Push(transactionId,
                              new IEvent<GlobalConfigurationId>[] { new GlobalConfigurationDataUpdatedEvent(GlobalConfigurationId.UniqueId, _reportElement) });

            // GetSpeechLettersDefinition runs here, and besides returning the definition it also
            // stores it in _speechLettersDefinition.
            _eventStream.Push(transactionId,
                              new IEvent<GlobalConfigurationId>[] { new OverlayDataConfigurationChangedEvent(GlobalConfigurationId.UniqueId, 
                                new OverlayDataConfiguration(new SpeechBananaDefinition(),
                                          new SymbolPointDefinition(), 
                                          GetSeverityDefinition(), 
                                          GetSpeechLettersDefinition())) });
        }

        public void Process(UpdateGlobalConfigurationDataCommand cmd)
        {
            // The read model changes HideAllComments only when the event's nullable value is set.
            var configEvent = new GlobalConfigurationDataUpdatedEvent(GlobalConfigurationId.UniqueId, cmd.HideAllComments);
            _eventStream.Push(cmd.TransactionId, new IEvent<GlobalConfigurationId>[]{configEvent});
            InitializedFromProvider = true;
        }

        public void Process(SeverityOverlayConfigurationCommand cmd)
        {
            // Speech banana and symbol points are rebuilt from their fixed defaults, severity
            // comes from the command, and speech letters reuse the definition cached at
            // construction.
            var ev = new OverlayDataConfigurationChangedEvent(GlobalConfigurationId.UniqueId, 
                            new OverlayDataConfiguration(
                                    new SpeechBananaDefinition(),
                                    new SymbolPointDefinition(), 
                                    cmd.Configuration,
                                    _speechLettersDefinition));
            _eventStream.Push(cmd.TransactionId, new IEvent<GlobalConfigurationId>[]{ev});
        }

        private SeverityDefinition GetSeverityDefinition()
        {
            // A null result means nothing is configured under "Severity", so a new definition with
            // LoadDefaults is used instead.
            var definition = _dataConfiguration.GetConfiguration<SeverityDefinition>("Severity");
            if (definition == null)
            {
                definition = new SeverityDefinition();
                definition.LoadDefaults();
            }
            
            return definition;
        }

        private SpeechLettersDefinition GetSpeechLettersDefinition()
        {
            // Any exception from the lookup or the conversion is swallowed, and a null or empty
            // result also falls through to the defaults below.
            try
            {
                var speechLetters = _dataConfiguration.GetConfiguration<SpeechLetters>("SpeechLetters");
                var otodocsEntity = ConvertToOtodocsEntity(speechLetters);
                if (otodocsEntity != null && otodocsEntity.Count > 0)
                {
                    _speechLettersDefinition = otodocsEntity;
                    return otodocsEntity;
                }
            }
            catch{ } 

            var definition = new SpeechLettersDefinition();
            definition.LoadDefaults();
            _speechLettersDefinition = definition;
            
            return definition;
        }

        /// <summary>
        /// Each XML point becomes a SymbolPoint whose intensity is Level divided by 10; for example
        /// Level 275 gives HlIntensity 27.5. Null input returns an empty definition, which the
        /// caller treats as "use defaults".
        /// </summary>
        private SpeechLettersDefinition ConvertToOtodocsEntity(SpeechLetters speechLetters)
        {
            if (speechLetters == null || speechLetters.SymbolPoints == null)
            {
                return new SpeechLettersDefinition();
            }

            var result = new SpeechLettersDefinition();
            foreach (var speechLetter in speechLetters.SymbolPoints)
            {
                var symbolPoint = new SymbolPoint();
                symbolPoint.Point = new HlPoint {
                    Frequency = speechLetter.Frequency,
                    HlIntensity = speechLetter.Level / 10.0
                };
                symbolPoint.Symbol = speechLetter.SymbolDefinition;
                result.Add(symbolPoint);
            }
            return result;
        }
    }

    public class SpeechLetters
    {
        /// <summary>
        /// XmlElement makes each array item serialize as a sibling &lt;SymbolPoint&gt; element,
        /// with no wrapper element around them.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SymbolPoint")]
		public XmlSymbolPoint[] SymbolPoints 
        { 
            get; 
            set;
        }
    }
    
    public class XmlSymbolPoint
    {
        public double Frequency{ get;set; }
        /// <summary>
        /// Stored in tenths; ConvertToOtodocsEntity divides it by 10.
        /// </summary>
        public double Level{ get;set; }
        public string SymbolDefinition{ get;set; }
    }
}
