using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataController
{
    /// <summary>
    /// Controller of one immittance test type. Besides the selected model of the NorsaVel
    /// controller it keeps the active model, the one a measurement writes into: the measurement
    /// that connects to the controller (its aggregate id) is joined to the active model through the
    /// current-model adaptor, now and whenever a new active model is made.
    /// </summary>
    public abstract class ModelControllerBase<TId, TReadModel, TCmdModel, TDataId, TIDataItem, TITest, TTest> :
        ModelController<TId, TDataId, TReadModel>,
        IModelController<TITest, TId, TReadModel, TDataId, TIDataItem>
        where TId : AggregateId
        where TReadModel : class, IImmittanceReadModel<TITest, TId, TDataId, TIDataItem>
        where TCmdModel : ICommandModelAccess<TId, TDataId, TReadModel, TIDataItem>, ICommandModel<TId, IDomainCommand<TId>>
        where TITest : class, ITest
        where TTest : class, TITest
    {
        private readonly IMessenger _messenger;
        private readonly IModelRepository<TId, TDataId, TCmdModel, TReadModel, TIDataItem, TITest> _repository;
        private readonly ILogger _logger;
        private readonly ICurrentModelAdaptor<TId> _currentModelAdaptor;
        private TId _currentModelId;
        private AggregateId _senderId;

        protected ModelControllerBase(IMessenger messenger, IModelRepository<TId, TDataId, TCmdModel, TReadModel, TIDataItem, TITest> repository,
            ILogger logger, ICurrentModelAdaptor<TId> currentModelAdaptor)
            : base(messenger, repository, logger)
        {
            _messenger = messenger;
            _repository = repository;
            _logger = logger;
            _currentModelAdaptor = currentModelAdaptor;
        }

        public string DebugString { get; set; }

        /// <summary>
        /// The data id of a new model is its creation time.
        /// </summary>
        public override TDataId GetNewDataId()
        {
            return (TDataId)(object)DateTime.Now;
        }

        public void ConnectToModels(AggregateId id)
        {
            _senderId = id;
            if (_currentModelId != null)
            {
                _currentModelAdaptor.ConnectModels(_currentModelId, _senderId);
            }
        }

        public TId GetCurrentModelId()
        {
            return _currentModelId;
        }

        public TReadModel GetCurrentModel()
        {
            return _currentModelId == null ? null : _repository.GetReadModel(_currentModelId);
        }

        public bool CreateNewActiveModel()
        {
            return CreateNewActiveModel(DateTime.Now);
        }

        /// <summary>
        /// A new model opened for editing becomes the active one; false when the repository does
        /// not open it.
        /// </summary>
        public bool CreateNewActiveModel(DateTime now)
        {
            var model = _repository.CreateNew((TDataId)(object)now);
            if (!_repository.OpenForEditing(model.ModelId))
            {
                _logger.WriteWarning(DebugString + " CreateNewActiveModel: the new model could not be opened for editing");
                return false;
            }

            _currentModelId = model.ModelId;
            if (_senderId != null)
            {
                _currentModelAdaptor.ConnectModels(_currentModelId, _senderId);
            }

            _messenger.Send(new ActiveModelChangedEvent<TId>(_currentModelId));
            return true;
        }

        /// <summary>
        /// The active model is kept while it is open for editing and not read-only (and, when asked,
        /// holds no old data); otherwise a new one is made.
        /// </summary>
        public bool EnsureEditableModel(bool ensureNoOldData)
        {
            var model = GetCurrentModel();
            if (model != null && model.IsOpenForEdit && !model.IsReadOnly && !(ensureNoOldData && model.IsOld))
            {
                return true;
            }

            return CreateNewActiveModel();
        }

        public void EnsureEditableModel()
        {
            EnsureEditableModel(false);
        }
    }
}
