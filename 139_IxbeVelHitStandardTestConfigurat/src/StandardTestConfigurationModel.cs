/*
 * Holds the single standard test configuration as an event-sourced command model and serves it as
 * a view settings configuration model. The constructor creates and initializes an event stream for
 * StandardTestConfigurationId.UniqueId, attaches a read model to it, and then pushes seed events
 * with null values. Frequency response and input/output commands each become one update event
 * pushed to the stream under the command's transaction. The read model holds the resulting state.
 * The initialization completed command only raises a flag, and commands arriving through the
 * general IDomainCommand interfaces are rejected.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Commands;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Hit.StandardTestConfigurationModel
{
    /// <summary>
    /// The three command-specific Process overloads below do the real work. The two overloads
    /// taking a general IDomainCommand accept no command at all.
    /// </summary>
    [RegisterTypeAttribute(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class StandardTestConfigurationModel
        : ICommandModel<StandardTestConfigurationId, IDomainCommand<StandardTestConfigurationId>>
        , Interface.IStandardTestConfigurationModel
        , IConfiguration<ViewSettingsCategory>
        , IConfigurationModel<ViewSettingsCategory>
        , ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>
        , ICompositionDependency
        , ICommandModel<StandardTestConfigurationId, FrequencyResponseConfigurationCommand<StandardTestConfigurationId>>
        , ICommandModel<StandardTestConfigurationId, InputOutputConfigurationCommand<StandardTestConfigurationId>>
        , ICommandModel<StandardTestConfigurationId, InitializationCompletedCommand<StandardTestConfigurationId>>
        , IExpectsConfigurationProvider
    {
        /// <summary>
        /// The stream is created per instance and bound to the single UniqueId aggregate; every
        /// state change in this class goes through Push on it.
        /// </summary>
        private readonly IEventStream<StandardTestConfigurationId> _eventStream;
        /// <summary>
        /// The same object is returned by StandardTestConfiguration and Configuration, so both
        /// properties expose one shared instance.
        /// </summary>
        private readonly StandardTestConfigurationReadModel _standardTestConfiguration;

        public Interface.IStandardTestConfiguration StandardTestConfiguration { get { return _standardTestConfiguration; } }

        public StandardTestConfigurationModel(
            IObjectFactory<IEventStream<StandardTestConfigurationId>> eventStreamFactory
            , ILogger logger)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // The stream starts with an empty seed event list and with a ResetEvent for the same
            // UniqueId aggregate.
            _eventStream.Initialize(
                StandardTestConfigurationId.UniqueId, 
                GetInitializeStandardTestConfigurationReadModelEvents(),
                new ResetEvent<StandardTestConfigurationId>(StandardTestConfigurationId.UniqueId));

            _standardTestConfiguration = new StandardTestConfigurationReadModel(StandardTestConfigurationId.UniqueId, logger);
            // Registration comes before InitializeReadModel, so the read model is already attached
            // to the stream when the seed events are pushed.
            RegisterReadModel(_standardTestConfiguration);

            InitializeReadModel();
        }

		#region Initialization

        private List<IEvent<StandardTestConfigurationId>> GetInitializeStandardTestConfigurationReadModelEvents()
        {
            // A new empty list is returned, so the stream is initialized without seed events; the
            // seeding happens later in InitializeReadModel.
            return new List<IEvent<StandardTestConfigurationId>>();
        }

        /// <summary>
        /// This method is public, so further query models can be attached to the same stream after
        /// construction.
        /// </summary>
        public void RegisterReadModel(IQueryModel<IEvent<StandardTestConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

		#endregion

		#region DefaultInternal

        public void Process(IDomainCommand<StandardTestConfigurationId> cmd)
        {
            // It always throws. The message includes the command's ToString text.
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        #endregion

		#region Configuration

        public ConfigurationModelId ModelId { get { return _standardTestConfiguration.Id; } }
        public IConfiguration<ViewSettingsCategory> Configuration { get { return _standardTestConfiguration; } }
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            // Commands addressed by ConfigurationModelId are rejected the same way, so this model
            // cannot be changed through the configuration interface.
            throw new InvalidOperationException("Unknown command " + cmd);
        }

		#endregion
		
        public void Process(FrequencyResponseConfigurationCommand<StandardTestConfigurationId> cmd)
        {
            // SplAxisRange and GainOffset pass through unchanged, including null, and become one
            // event in the command's transaction.
            PushFrequencyResponseUpdatedEvent(cmd.AggregateId, cmd.TransactionId, cmd.SplAxisRange, cmd.GainOffset);
        }        

        public void Process(InputOutputConfigurationCommand<StandardTestConfigurationId> cmd)
        {
            PushInputOutputUpdatedEvent(cmd.AggregateId, cmd.TransactionId, cmd.SplOutputRange);
        }

        public void Process(InitializationCompletedCommand<StandardTestConfigurationId> cmd)
        {
            // This sets only the flag. No event is pushed, so the read model is not affected.
            InitializedFromProvider = true;
        }

        private void PushFrequencyResponseUpdatedEvent(
            StandardTestConfigurationId aggregateId, 
            TransactionId transactionId, 
            Range splAxisRange,
            double? gainOffset)
        {
            // Each push carries a one-element array, so every command yields exactly one event.
            _eventStream.Push(transactionId, new IEvent<StandardTestConfigurationId>[]
            {
                new FrequencyResponseConfigurationUpdatedEvent<StandardTestConfigurationId>(aggregateId, splAxisRange, gainOffset),
            });
        }

        private void PushInputOutputUpdatedEvent(StandardTestConfigurationId aggregateId, TransactionId transactionId, Range splOutput)
        {
            _eventStream.Push(transactionId, new IEvent<StandardTestConfigurationId>[]
            {
                new InputOutputConfigurationUpdatedEvent<StandardTestConfigurationId>(aggregateId, splOutput),
            });
        }

        private void InitializeReadModel()
        {
            // Null ranges and a null gain offset are seeded. Each push gets its own new
            // TransactionId, so construction produces two separate transactions.
            PushFrequencyResponseUpdatedEvent(StandardTestConfigurationId.UniqueId, new TransactionId(), null, null);
            PushInputOutputUpdatedEvent(StandardTestConfigurationId.UniqueId, new TransactionId(), null);
        }

        /// <summary>
        /// The flag is false until an InitializationCompletedCommand is processed, and nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }
    }
}
