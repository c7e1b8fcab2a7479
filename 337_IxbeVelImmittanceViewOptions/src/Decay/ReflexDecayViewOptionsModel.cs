/*
 * Exposes the reflex decay view options as a settings model with its own event stream. The stream
 * is created, initialized under this model's id and given the query model. Settings returns that
 * query model, which receives the update events pushed here. Only the set command turns into an
 * update event.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Decay
{
    /// <summary>
    /// The reflex decay view options as the settings repository holds them: the query model over an event stream, changed
    /// by the set command (the plug-in's options through their adapter, the screens' menus).
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public sealed class ReflexDecayViewOptionsModel : ISettingsModel, ICommandModel<SettingsModelId, SetReflexDecayViewOptionsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly ReflexDecayViewOptionsQueryModel _queryModel = new ReflexDecayViewOptionsQueryModel();

        public ReflexDecayViewOptionsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory)
        {
            _stream = streamFactory.CreateInstance();
            // With no prior events, the query model keeps its constructor defaults until the first
            // update is pushed.
            _stream.Initialize(ModelId, new IEvent<SettingsModelId>[0], new ResetEvent<SettingsModelId>(ModelId));
            _stream.RegisterQueryModel(_queryModel);
        }

        public SettingsModelId ModelId { get { return ReflexDecayViewOptionModelId.UniqueId; } }

        public ISettings Settings { get { return _queryModel; } }

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            // A generic command for this model throws; one for another model passes without
            // effect.
            if (cmd.AggregateId == ModelId)
            {
                throw new InvalidOperationException("Unexpected command");
            }
        }

        public void Process(SetReflexDecayViewOptionsCommand cmd)
        {
            // A command for another model or with no new settings pushes nothing, so it neither
            // changes the options nor marks the query model initialized.
            if (cmd.AggregateId == ModelId && cmd.NewSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new ReflexDecayViewOptionUpdatedEvent(cmd.NewSettings));
            }
        }
    }
}
