/*
 * Serializable event recording that a reflex curve was aborted. Besides the test id and reflex
 * type, it holds whether the measurement had been paused.
 */
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public sealed class ReflexCurveAbortedEvent : ChangeReflexCurveBaseEvent
    {
        [System.Obsolete]
        public ReflexCurveAbortedEvent()
        {
        }

        public ReflexCurveAbortedEvent(ReflexId id, int testId, ReflexType reflexType, bool measurementWasPaused)
            : base(id, testId, reflexType)
        {
            this.MeasurementWasPaused = measurementWasPaused;
        }
        [DataMember]
        public bool MeasurementWasPaused { get; private set; }
    }
}
