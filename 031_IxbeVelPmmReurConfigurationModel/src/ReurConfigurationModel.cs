using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ReurConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.Pmm.ReurConfigurationModel
{
    /// <summary>
    /// Data model that stores course REUR settings.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class ReurConfigurationModel : IExpectsConfigurationProvider, ICommandModel<ReurConfigurationId, InitializationCompletedCommand<ReurConfigurationId>>,
        ICommandModel<ReurConfigurationId, IDomainCommand<ReurConfigurationId>>,
        ICommandModel<ReurConfigurationId, CurveColorCommand<ReurConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>, ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,  
        ICompositionDependency
    {
        

        private readonly IEventStream<ReurConfigurationId> _eventStream;
        private readonly ReurConfigurationReadModel _reurReadConfiguration;


        /// <summary>
        /// Flag indicating that the read model has been initialized from the configuration provider.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }


        /// <summary>
        /// Returns ID of this Domain Object - Configuration model
        /// </summary>
        public ConfigurationModelId ModelId
        {
            get
            {
                return _reurReadConfiguration.Id;
            }
        }


        /// <summary>
        /// Returns read-only reference to REUR configuration 
        /// </summary>
        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get
            {
                return _reurReadConfiguration;
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ReurConfigurationModel(IObjectFactory<IEventStream<ReurConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // The stream starts with no prior events and a reset event for the same fixed id, so
            // every model instance shares one aggregate identity.
            _eventStream.Initialize(ReurConfigurationId.UniqueId, new IEvent<ReurConfigurationId>[0],
                /* Add Reset */ new ResetEvent<ReurConfigurationId>(ReurConfigurationId.UniqueId));
            // The read model is built after the stream exists, because
            // InitializeConfigurationReadModel registers it with that stream.
            _reurReadConfiguration = new ReurConfigurationReadModel(ReurConfigurationId.UniqueId);
            // Runs last so the read model sees the seeding push below; pushing before registration
            // would leave CurveColor unset.
            InitializeConfigurationReadModel();
        }

        /// <summary>
        /// Setups event stream with read model and passes default configuration.
        /// </summary>
        private void InitializeConfigurationReadModel()
        {
            var transactionId = new TransactionId();
            // put reu model into the event stream
            _eventStream.RegisterQueryModel(_reurReadConfiguration);


            // Raise event directly, without command.
            _eventStream.Push(transactionId, new CurveColorChangedEvent<ReurConfigurationId>(ReurConfigurationId.UniqueId,null)); 
            
        }
        

        /// <summary>
        /// Rejects commands that are not handled by this model.
        /// </summary>
        public void Process(IDomainCommand<ReurConfigurationId> cmd)
        {
            // Any command without a more specific overload lands here, so an unexpected command
            // type fails loudly instead of being dropped.
            throw new InvalidOperationException($"Unknown command {cmd}");
        }


        /// <summary>
        /// Sets the InitializedFromProvider flag.
        /// </summary>
        public void Process(InitializationCompletedCommand<ReurConfigurationId> cmd)
        {
            // Only the flag changes; no event is pushed, so the read model is not told about
            // initialization.
            InitializedFromProvider = true;
        }


        /// <summary>
        /// Nothing to do - required by command model.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            
        }
        
        /// <summary>
        /// Raises an event representing CurveColor command
        /// </summary>
        public void Process(CurveColorCommand<ReurConfigurationId> cmd)
        {
            // The command's own transaction and aggregate ids are kept on the event, so it is
            // grouped with the rest of that transaction.
            _eventStream.Push(cmd.TransactionId, new CurveColorChangedEvent<ReurConfigurationId>(cmd.AggregateId, cmd.CurveColors));
        }
    }


    /// <summary>
    /// Helper class that provides default curve color settings.
    /// </summary>
    class CurveColorsHelperDefaultColors : ICurveColors
    {
        /// <summary>
        /// Returns the default color of the REUR curve.
        /// </summary>
        public System.Windows.Media.Color this[Curves curveId]
        {
            get
            {
                // Only the REUR curve has a default; every other id is treated as out of range.
                if (curveId == Curves.Reur)
                {
                    return System.Windows.Media.Colors.Black;
                }

                throw new IndexOutOfRangeException("Only REUR Curve is valid");
            }
        }

        public bool TryGetValue(Curves curveId, out System.Windows.Media.Color color)
        {
            if (curveId == Curves.Reur)
            {
                color = this[curveId];
                return true;
            }
            // Transparent is just a filler for the out parameter; callers should rely on the false
            // return.
            color = System.Windows.Media.Colors.Transparent;
            return false;
        }
    }
}
