/*
 * Records an update of a configuration's normalized-axis flag and its two normative data curves.
 * It mirrors the values in SpeechGraphNormativeDataCommand.
 */
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event
{
    public class SpeechGraphNormativeDataUpdatedEvent : IEvent<SpeechConfigurationId>
    {
        /// <summary>
        /// Parameters follow the property order: id, flag, then the two curves, all stored as
        /// given.
        /// </summary>
        public SpeechGraphNormativeDataUpdatedEvent(
            SpeechConfigurationId aggregateId, 
            bool? showNormalizedGraphAxis, 
            SpeechNormativeData normDataCurve1, 
            SpeechNormativeData normDataCurve2)
        {
            AggregateId = aggregateId;
            ShowNormalizedGraphAxis = showNormalizedGraphAxis;
            NormDataCurve1 = normDataCurve1;
            NormDataCurve2 = normDataCurve2;
        }

        public SpeechConfigurationId AggregateId { get; private set; }

        /// <summary>
        /// Has a public setter, so handlers can change the flag after the event is built.
        /// </summary>
        public bool? ShowNormalizedGraphAxis { get; set; }

        public SpeechNormativeData NormDataCurve1 { get; private set; }

        public SpeechNormativeData NormDataCurve2 { get; private set; }
    }
}
