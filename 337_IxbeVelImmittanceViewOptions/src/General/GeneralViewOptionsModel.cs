/*
 * Exposes the general view options as a settings model with its own event stream. After creating
 * the stream, the constructor initializes it under this model's id and registers the query model,
 * which Settings returns. A set command carrying settings for this model becomes one update event;
 * other commands either throw or do nothing.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.General
{
    /// <summary>
    /// The general view options as the settings repository holds them: the query model over an
    /// event stream, changed by the set command (from the plug-in's settings adapter).
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public sealed class GeneralViewOptionsModel : ISettingsModel, ICommandModel<SettingsModelId, SetGeneralViewOptionsCommand>
    {
        private readonly IEventStream<SettingsModelId> _stream;
        private readonly GeneralViewOptionsQueryModel _queryModel = new GeneralViewOptionsQueryModel();

        public GeneralViewOptionsModel(IObjectFactory<IEventStream<SettingsModelId>> streamFactory)
        {
            _stream = streamFactory.CreateInstance();
            // An empty event list means no update reaches the query model until the first push.
            _stream.Initialize(ModelId, new IEvent<SettingsModelId>[0], new ResetEvent<SettingsModelId>(ModelId));
            _stream.RegisterQueryModel(_queryModel);
        }

        public SettingsModelId ModelId { get { return GeneralViewOptionModelId.UniqueId; } }

        public ISettings Settings { get { return _queryModel; } }

        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            // Throws for a generic command addressed to this model; commands for other models
            // pass.
            if (cmd.AggregateId == ModelId)
            {
                throw new InvalidOperationException("Unexpected command");
            }
        }

        public void Process(SetGeneralViewOptionsCommand cmd)
        {
            // Another model's command or an empty settings set pushes nothing.
            if (cmd.AggregateId == ModelId && cmd.NewSettings.Count > 0)
            {
                _stream.Push(cmd.TransactionId, new GeneralViewOptionsUpdatedEvent(cmd.NewSettings));
            }
        }
    }
}
