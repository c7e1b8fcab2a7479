/*
 * Holds the tymp view options in an event stream and applies the set command to it. The
 * constructor creates the stream, starts it with no prior events and a reset event, and registers
 * the query model that Settings exposes. The set command becomes one update event pushed under the
 * command's transaction. Any other command addressed to this model throws.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.TympScreening
{
    /// <summary>
    /// The tymp view options as the settings repository holds them, changed by the set command
    /// (the plug-in's options through their adapter, the screens' menu and graph).
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public sealed class TympScreeningViewOptionsModel : ISettingsModel, ICommandModel<SettingsModelId, SetTympScreeningViewOptionsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly TympScreeningViewOptionsQueryModel _queryModel = new TympScreeningViewOptionsQueryModel();

        public TympScreeningViewOptionsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory)
        {
            // The stream comes from the factory, so each instance of this model owns its own
            // stream.
            _stream = streamFactory.CreateInstance();
            _stream.Initialize(ModelId, new IEvent<SettingsModelId>[0], new ResetEvent<SettingsModelId>(ModelId));
            // The query model is registered after Initialize, with the stream already holding the
            // model id.
            _stream.RegisterQueryModel(_queryModel);
        }

        public SettingsModelId ModelId { get { return TympScreeningViewOptionsModelId.UniqueId; } }

        /// <summary>
        /// Returns the live query model itself, so readers see later updates without asking again.
        /// </summary>
        public ISettings Settings { get { return _queryModel; } }

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            // Commands for other aggregates pass silently. Only a command addressed to this model,
            // and not handled by the typed overload, throws.
            if (cmd.AggregateId == ModelId)
            {
                throw new InvalidOperationException("Unexpected command");
            }
        }

        public void Process(SetTympScreeningViewOptionsCommand cmd)
        {
            // A command with no new settings pushes nothing, so no empty update event reaches the
            // query model.
            if (cmd.AggregateId == ModelId && cmd.NewSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new TympScreeningViewOptionsUpdatedEvent(cmd.NewSettings, cmd.TympSelectionArgs));
            }
        }
    }
}
