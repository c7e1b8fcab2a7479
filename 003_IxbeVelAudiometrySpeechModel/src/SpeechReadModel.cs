/*
 * Specializes the generic read model for speech data keyed by SpeechId and adds no behaviour of
 * its own.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SpeechModel
{
    public class SpeechReadModel : ReadModel<SpeechId, DateTime, Speech>, ISpeechReadModel
    {
        /// <summary>
        /// Only the id is needed, and it goes straight to the base.
        /// </summary>
        public SpeechReadModel(SpeechId modelId) : base(modelId)
        {
        }
    }
}
