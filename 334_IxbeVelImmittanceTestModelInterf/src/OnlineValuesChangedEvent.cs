/*
 * Event sent by the device handler with live readings: the complex admittance baseline, the
 * current admittance-pressure point and the time they were taken.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class OnlineValuesChangedEvent : EventBase<DeviceHandlerId>
    {
        /// <summary>
        /// The base receives default(Guid) as its second argument, alongside the sender id, rather
        /// than a generated value.
        /// </summary>
        public OnlineValuesChangedEvent(DeviceHandlerId senderId, Complex admittanceBaseLine, AdmittancePressurePoint admittancePressurePoint, DateTime time)
            : base(senderId, default(Guid))
        {
            AdmittanceBaseLine = admittanceBaseLine;
            CurrentAdmittancePressurePoint = admittancePressurePoint;
            Time = time;
        }

        public Complex AdmittanceBaseLine { get; private set; }
        public AdmittancePressurePoint CurrentAdmittancePressurePoint { get; private set; }
        public DateTime Time { get; private set; }
    }
}
