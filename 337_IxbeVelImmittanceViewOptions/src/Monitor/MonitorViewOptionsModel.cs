/*
 * Exposes the monitor view options as a settings model with its own event stream. The stream is
 * created and initialized with no events under this model's id. The query model is then registered
 * on it and returned by Settings. A set command for this model that carries settings becomes an
 * update event.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Monitor
{
    /// <summary>
    /// The monitor view options as the settings repository holds them: the query model over an event stream, changed
    /// by the set command (the plug-in's options through their adapter, the screens' menus).
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public sealed class MonitorViewOptionsModel : ISettingsModel, ICommandModel<SettingsModelId, SetMonitorViewOptionsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly MonitorViewOptionsQueryModel _queryModel = new MonitorViewOptionsQueryModel();

        public MonitorViewOptionsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory)
        {
            _stream = streamFactory.CreateInstance();
            // The reset event is tied to ModelId, the same id that incoming commands are checked
            // against.
            _stream.Initialize(ModelId, new IEvent<SettingsModelId>[0], new ResetEvent<SettingsModelId>(ModelId));
            _stream.RegisterQueryModel(_queryModel);
        }

        public SettingsModelId ModelId { get { return MonitorViewOptionModelId.UniqueId; } }

        public ISettings Settings { get { return _queryModel; } }

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            // Only generic commands for this model throw; the rest do nothing.
            if (cmd.AggregateId == ModelId)
            {
                throw new InvalidOperationException("Unexpected command");
            }
        }

        public void Process(SetMonitorViewOptionsCommand cmd)
        {
            // Empty settings or another model's id: no event and no error.
            if (cmd.AggregateId == ModelId && cmd.NewSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new MonitorViewOptionsUpdatedEvent(cmd.NewSettings));
            }
        }
    }
}
