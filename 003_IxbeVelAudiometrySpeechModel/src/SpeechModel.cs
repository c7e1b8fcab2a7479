/*
 * Binds the generic command model to speech data, keyed by SpeechId with DateTime as its second
 * type argument.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SpeechModel
{
    public class SpeechModel : CommandModel<SpeechId, DateTime, ISpeechReadModel, Speech>,
        ISpeechCmdModel
    {
        /// <summary>
        /// Each command model creates its own new SpeechReadModel for the same id and passes it,
        /// with the event stream and logger, to the base class.
        /// </summary>
        public SpeechModel(SpeechId id, IEventStream<SpeechId> stream, ILogger logger) 
            : base(id, new SpeechReadModel(id), stream, logger)
        {
        }
    }
}
