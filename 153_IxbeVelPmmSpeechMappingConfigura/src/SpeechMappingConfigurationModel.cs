/*
 * Keeps the speech-mapping view settings as one configuration whose values are driven through an
 * event stream. The constructor creates the stream and initializes it with the fixed unique id, no
 * prior events and a reset event. It then registers a read model on the stream and pushes one
 * null-valued update event per setting, all in a single transaction. Each typed Process overload
 * turns its command into the matching update event, and the two generic overloads throw for
 * commands that no typed overload handles. The read model backs both ModelId and Configuration,
 * and InitializedFromProvider records that an initialization-completed command arrived.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class SpeechMappingConfigurationModel : ICommandModel<SpeechMappingConfigurationId, IDomainCommand<SpeechMappingConfigurationId>>,
        ICommandModel<SpeechMappingConfigurationId, ScaleConfigurationCommand>,
        ICommandModel<SpeechMappingConfigurationId, BroadbandCorrectionCommand>,
        ICommandModel<SpeechMappingConfigurationId, CurveTypeCommand>,
        ICommandModel<SpeechMappingConfigurationId, CurveResolutionCommand>,
        ICommandModel<SpeechMappingConfigurationId, MeasurementTypeCommand>,
        ICommandModel<SpeechMappingConfigurationId, InitializationCompletedCommand<SpeechMappingConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IExpectsConfigurationProvider
    {
        /// <summary>
        /// Created once per instance in the constructor; the initial null updates and every later
        /// command result are pushed through this stream.
        /// </summary>
        private IEventStream<SpeechMappingConfigurationId> _eventStream;
        /// <summary>
        /// Assigned in InitializeReadModel during construction; ModelId and Configuration both read
        /// from it.
        /// </summary>
        private SpeechMappingConfigurationReadModel _readModel;

        public ConfigurationModelId ModelId
        {
            get
            {
                // The read model's Id, which InitializeReadModel sets from
                // SpeechMappingConfigurationId.UniqueId.
                return _readModel.Id;
            }
        }

        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get
            {
                return _readModel;
            }
        }

        public SpeechMappingConfigurationModel(IObjectFactory<IEventStream<SpeechMappingConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();

            // The stream must be initialized before InitializeReadModel, because that method
            // registers on this stream and pushes to it.
            _eventStream.Initialize(
                SpeechMappingConfigurationId.UniqueId,
                new IEvent<SpeechMappingConfigurationId>[0],
                new ResetEvent<SpeechMappingConfigurationId>(SpeechMappingConfigurationId.UniqueId)
            );
            InitializeReadModel();
        }

        private void InitializeReadModel()
        {
            // One transaction id is shared by the five initial pushes below, so they belong to a
            // single transaction.
            TransactionId transactionId = new TransactionId();

            _readModel = new SpeechMappingConfigurationReadModel(SpeechMappingConfigurationId.UniqueId);
            // The read model is registered before the pushes below, so it is already on the stream
            // when the null updates go out.
            RegisterReadModel(_readModel);

            // Each initial event carries null, which leaves the setting unset; the read model's
            // nullable properties also start as null.
            PushScaleConfigurationEvent(SpeechMappingConfigurationId.UniqueId, transactionId, null);
            PushBroadbandCorrectionEvent(SpeechMappingConfigurationId.UniqueId, transactionId, null);
            PushCurveTypeEvent(SpeechMappingConfigurationId.UniqueId, transactionId, null);
            PushCurveResolutionEvent(SpeechMappingConfigurationId.UniqueId, transactionId, null);
            PushMeasurementTypeEvent(SpeechMappingConfigurationId.UniqueId, transactionId, null);
        }

        public void RegisterReadModel(IQueryModel<IEvent<SpeechMappingConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// Fallback for a command of this aggregate type without a typed overload; the message
        /// includes the command's string form.
        /// </summary>
        public void Process(IDomainCommand<SpeechMappingConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command "+cmd);
        }

        public void Process(ScaleConfigurationCommand cmd)
        {
            // The command's own aggregate id goes into the event, and the read model ignores
            // events whose id differs from its own.
            PushScaleConfigurationEvent(cmd.AggregateId, cmd.TransactionId, cmd.Scale);
        }

        public void Process(BroadbandCorrectionCommand cmd)
        {
            PushBroadbandCorrectionEvent(cmd.AggregateId, cmd.TransactionId, cmd.BroadbandCorrection);
        }

        /// <summary>
        /// Receives the curve-resolution value from CurveResolutionCommand, passed in as
        /// compressionRatio.
        /// </summary>
        private void PushCurveResolutionEvent(SpeechMappingConfigurationId id, TransactionId transactionId, IxbeVel.Pmm.PmmConfigurationModel.Interface.CompressionRatioResolution? compressionRatio)
        {
            _eventStream.Push(transactionId, new CurveResolutionUpdatedEvent(id, compressionRatio));
        }

        private void PushMeasurementTypeEvent(SpeechMappingConfigurationId id, TransactionId transactionId, MeasurementType? measurementType)
        {
            _eventStream.Push(transactionId, new MeasurementTypeUpdatedEvent(id, measurementType));
        }

        private void PushCurveTypeEvent(SpeechMappingConfigurationId id, TransactionId transactionId, CurveType? curveType)
        {
            _eventStream.Push(transactionId, new CurveTypeUpdatedEvent(id, curveType));
        }

        private void PushScaleConfigurationEvent(SpeechMappingConfigurationId id, TransactionId transactionId, IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale? scale)
        {
            _eventStream.Push(transactionId, new ScaleConfigurationUpdatedEvent(id, scale));
        }

        private void PushBroadbandCorrectionEvent(SpeechMappingConfigurationId id, TransactionId transactionId, bool? broadbandCorrection)
        {
            _eventStream.Push(transactionId, new BroadbandCorrectionUpdatedEvent(id, broadbandCorrection));
        }

        public void Process(CurveTypeCommand cmd)
        {
            PushCurveTypeEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveType);
        }

        public void Process(CurveResolutionCommand cmd)
        {
            PushCurveResolutionEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveResolution);
        }

        public void Process(MeasurementTypeCommand cmd)
        {
            PushMeasurementTypeEvent(cmd.AggregateId, cmd.TransactionId, cmd.MeasurementType);
        }

        /// <summary>
        /// No command keyed by ConfigurationModelId is handled; every such command throws.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        public void Process(InitializationCompletedCommand<SpeechMappingConfigurationId> cmd)
        {
            // Sets only the flag and pushes no event, so the read model's values stay as they
            // were.
            InitializedFromProvider = true;
        }

        public bool InitializedFromProvider { get; private set; }
    }
}
