/*
 * Exposes the reflex threshold view options as a settings model backed by its own event stream.
 * The constructor creates the stream, initializes it under this model's id with no earlier events
 * and registers the query model. Settings hands out that query model. Only the set command reaches
 * the stream, as an update event.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Threshold
{
    /// <summary>
    /// The reflex threshold view options as the settings repository holds them: the query model over an event stream, changed
    /// by the set command (the plug-in's options through their adapter, the screens' menus).
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public sealed class ReflexThresholdViewOptionsModel : ISettingsModel, ICommandModel<SettingsModelId, SetReflexThresholdViewOptionsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ReflexThresholdViewOptionsQueryModel _queryModel = new ReflexThresholdViewOptionsQueryModel();

        public ReflexThresholdViewOptionsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory)
        {
            _stream = streamFactory.CreateInstance();
            _stream.Initialize(ModelId, new IEvent<SettingsModelId>[0], new ResetEvent<SettingsModelId>(ModelId));
            _stream.RegisterQueryModel(_queryModel);
        }

        public SettingsModelId ModelId { get { return ReflexThresholdViewOptionModelId.UniqueId; } }

        /// <summary>
        /// Settings returns the query model itself, not a copy, so readers always see the latest
        /// applied update.
        /// </summary>
        public ISettings Settings { get { return _queryModel; } }

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            if (cmd.AggregateId == ModelId)
            {
                // A generic command for this model throws; one for another model passes unnoticed.
                throw new InvalidOperationException("Unexpected command");
            }
        }

        public void Process(SetReflexThresholdViewOptionsCommand cmd)
        {
            // A command for another model or with no new settings pushes nothing.
            if (cmd.AggregateId == ModelId && cmd.NewSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new ReflexThresholdViewOptionUpdatedEvent(cmd.NewSettings));
            }
        }
    }
}
