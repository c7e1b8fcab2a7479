/*
 * Abstract serializable base for reflex-curve events that record which test and which reflex type
 * changed; both values are data members set once by the constructor.
 */
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public abstract class ChangeReflexCurveBaseEvent : EventBase<ReflexId>
    {
        /// <summary>
        /// Obsolete and empty: leaves TestId at 0 and ReflexType at its default.
        /// </summary>
        [System.Obsolete]
        protected ChangeReflexCurveBaseEvent()
        {
        }

        internal ChangeReflexCurveBaseEvent(ReflexId id, int testId, ReflexType reflextype)
            : base(id)
        {
            this.TestId = testId;
            this.ReflexType = reflextype;
        }
        
        [DataMember]
        public int TestId { get; private set; }
                
        [DataMember]
        public ReflexType ReflexType { get; private set; }
    }
}
