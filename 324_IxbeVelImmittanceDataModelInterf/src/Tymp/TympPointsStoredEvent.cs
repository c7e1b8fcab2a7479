/*
 * Serializable event recording a batch of stored curve points. The constructor copies them into a
 * new list, and a null curve throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public sealed class TympPointsStoredEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympPointsStoredEvent()
        {
        }

        public TympPointsStoredEvent(TympId id, IEnumerable<AdmittancePressurePoint> curve) : base(id)
        {
            Curve = new List<AdmittancePressurePoint>(curve);
        }

        [DataMember]
        public IEnumerable<AdmittancePressurePoint> Curve { get; private set; }
    }
}
