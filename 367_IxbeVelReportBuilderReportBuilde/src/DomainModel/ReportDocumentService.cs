/*
 * Creates report document models and tracks the live ones by id. It serves both as the document
 * service and as the command-model repository that resolves an aggregate id to its model. Models
 * are held through WeakReference entries, so the dictionary does not keep them alive, and entries
 * whose target was collected stay until Delete removes them. New registers each model, and Delete
 * releases one and returns another live model. GetCommandModel looks a model up for command
 * handling and throws when the id is absent or its model has been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [RegisterType(typeof(ICommandModelRepository<ReportDocumentModelId>))]
    [RegisterType(typeof(IReportDocumentService))]
    public class ReportDocumentService : IReportDocumentService, IGlobalSingletonDependency, ICommandModelRepository<ReportDocumentModelId>
    {
        private readonly IReportElementSettingsModel _settingsModel;
        private readonly IReportElementSettingsReadModel _settingsReadModel;
        private readonly IObjectFactory<IEventStream<ReportDocumentModelId>> _factory;
        private readonly ILogger _logger;
        /// <summary>
        /// A plain Dictionary with no locking, so New, Delete and GetCommandModel calls from
        /// different threads are not coordinated here.
        /// </summary>
        private readonly Dictionary<ReportDocumentModelId, WeakReference> _activeModels = new Dictionary<ReportDocumentModelId, WeakReference>();


        public ReportDocumentService(IReportElementSettingsModel settingsModel, IReportElementSettingsReadModel settingsReadModel, IObjectFactory<IEventStream<ReportDocumentModelId>> factory, ILogger logger)
        {
            _settingsModel = settingsModel;
            _settingsReadModel = settingsReadModel;
            _factory = factory;
            _logger = logger;
        }


        public IReportDocumentModel New(IMultiPageElementCoordinator multiPageCoordinator)
        {
            // Each model gets a fresh event stream from the factory, plus the shared settings
            // model and settings read model.
            var documentModel = new ReportDocumentModel(_settingsModel, _settingsReadModel, _factory.CreateInstance(), multiPageCoordinator, _logger);
            // Dictionary.Add throws on a duplicate key, so a model whose Id matches any existing
            // entry, even one whose target is dead, fails here.
            _activeModels.Add(documentModel.Id, new WeakReference(documentModel));
            return documentModel;
        }


        public IReportDocumentModel Delete(ReportDocumentModelId reportId)
        {
            if(_activeModels.ContainsKey(reportId))
            {
                // Multi-page elements are released only while the model is still alive; a
                // collected model is just dropped from the map.
                if(_activeModels[reportId] != null && _activeModels[reportId].IsAlive)
                {
                    ((ReportDocumentModel)_activeModels[reportId].Target).ReleaseMultiPageElements();
                }
                _activeModels.Remove(reportId);
            }

            // Takes the first live entry in dictionary enumeration order, which is not guaranteed
            // to be insertion order. Dead entries are skipped but not removed.
            var firstActiveModel = _activeModels.FirstOrDefault(x => x.Value != null && x.Value.IsAlive);
            // FirstOrDefault yields a pair with null key and value when no live entry exists; only
            // that case matches the default and returns null.
            if(firstActiveModel.Equals(default(KeyValuePair<ReportDocumentModelId, WeakReference>)))
            {
                return null;
            }

            return (IReportDocumentModel)firstActiveModel.Value.Target;
        }

        public ICommandModel<ReportDocumentModelId, IDomainCommand<ReportDocumentModelId>> GetCommandModel(ReportDocumentModelId aggregateId)
        {
            WeakReference modelWeakReference;
            if(_activeModels.TryGetValue(aggregateId, out modelWeakReference) && modelWeakReference != null && modelWeakReference.IsAlive)
            {
                // The target can still be collected between the IsAlive check and this read, hence
                // the as-cast and the null test before returning.
                var model = modelWeakReference.Target as ReportDocumentModel;
                if(model != null)
                {
                    return model;
                }
            }

            // The message lists every tracked id, including ids of collected models that Delete
            // has not removed yet.
            throw new InvalidOperationException
                (string.Format("{0} is not an active document model (currently active: {1})", aggregateId,
                    string.Join(", ", _activeModels.Keys)));
        }
    }
}
