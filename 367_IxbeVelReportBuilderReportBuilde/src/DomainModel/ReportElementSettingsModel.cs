/*
 * Holds the settings value for each report element and keeps it in step with an event stream.
 * Update turns a request into an ElementSettingsChangedEvent and pushes it onto the stream. The
 * object registers itself on that stream as a query model, and
 * Process(ElementSettingsChangedEvent) is the only method that writes the dictionary. Update never
 * writes it directly, so the getters see a change only once that event has been processed. Reset
 * clears the local state without touching the stream.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [RegisterType(typeof(IReportElementSettingsReadModel))]
    [RegisterType(typeof(IReportElementSettingsModel))]
    public class ReportElementSettingsModel : IReportElementSettingsReadModel, IGlobalSingletonDependency, IReportElementSettingsModel,
                                              IQueryModel<IElementSettingsModelDomainEvent>,
                                              IQueryModel<ElementSettingsChangedEvent>, 
                                              IQueryModel<IEvent<ReportElementSettingsId>>
    {
        private readonly IEventStream<ReportElementSettingsId> _eventStream;
        /// <summary>
        /// Holds the latest settings per element. It is written only by
        /// Process(ElementSettingsChangedEvent) and emptied by Reset.
        /// </summary>
        private Dictionary<ReportElementId, ReportElementSettingsVO> _settingsByElementId = new Dictionary<ReportElementId, ReportElementSettingsVO>();


        public ReportElementSettingsModel(IEventStream<ReportElementSettingsId> eventStream)
        {
            _eventStream = eventStream;
            
            // The stream is initialized with the single settings id, an empty starting event list
            // and a reset event before this object registers itself as a query model.
            _eventStream.Initialize(ReportElementSettingsId.UniqueId, new List<IElementSettingsModelDomainEvent>(), new ElementSettingsResetEvent(ReportElementSettingsId.UniqueId));
            _eventStream.RegisterQueryModel(this);
        }


        public void Update(TransactionId transactionId, ReportElementId elementId, ReportElementSettingsVO settings)
        {
            var ev = ProcessUpdateCommand(transactionId, elementId, settings);
            // The event is pushed under the caller's transaction id, which is also stored inside
            // the event.
            _eventStream.Push(transactionId, ev);
        }


        private ElementSettingsChangedEvent ProcessUpdateCommand(TransactionId transactionId, ReportElementId elementId, ReportElementSettingsVO settings)
        {
            return new ElementSettingsChangedEvent(ReportElementSettingsId.UniqueId, elementId, settings, transactionId);
        }


        public ReportElementSettingsVO GetReportElementSettings(ReportElementId elementId)
        {
            // The indexer already throws KeyNotFoundException for an unknown id. The null check
            // below therefore fires only when null settings were stored for a known id.
            var settings = _settingsByElementId[elementId];
            if (settings == null)
            {
                throw new KeyNotFoundException("Id not found: " + elementId);
            }
            return settings;
        }


        public bool TryGetReportElementSettings(ReportElementId elementId,out ReportElementSettingsVO reportElementSettings)
        {
            // Returns false both for unknown ids and for ids stored with null settings; in either
            // case the out value is null.
            _settingsByElementId.TryGetValue(elementId,out reportElementSettings);
            return (reportElementSettings != null);
        }


        public void Reset()
        {
            // Clears only the local dictionary; nothing is pushed to the event stream.
            _settingsByElementId.Clear();
        }

        /// <summary>
        /// Events of the general settings-event interface type are accepted and ignored.
        /// </summary>
        public void Process(IElementSettingsModelDomainEvent ev)
        {
        }

        public void Process(ElementSettingsChangedEvent ev)
        {
            _settingsByElementId[ev.ElementId] = ev.Settings;
        }


        /// <summary>
        /// Any event reaching this overload throws. C# picks among the Process overloads by the
        /// caller's static argument type, so which one runs depends on how the event is typed at
        /// the call.
        /// </summary>
        public void Process(IEvent<ReportElementSettingsId> ev)
        {
            throw new NotSupportedException();
        }
    }
}
