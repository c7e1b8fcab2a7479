/*
 * Live measurement readings: OnlineValuesUpdatedEvent is a payload-free marker type, and
 * IOnlineValues is a singleton that exposes probe status, pressure, admittance and an admittance
 * time series.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.ObjectModel;
using System.Numerics;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public sealed class OnlineValuesUpdatedEvent
    {
        /// <summary>
        /// Create an instance of the <see cref="OnlineValuesUpdatedEvent"/> class.
        /// </summary>
        public OnlineValuesUpdatedEvent() { }
    }

    public interface IOnlineValues : IGlobalSingletonDependency
    {
        ProbeStatus ProbeStatus { get; }

        double CurrentTpp { get; }

        double CurrentPressure { get; }

        Complex CurrentAdmittance { get; }

        Complex AdmittanceBaseLine { get; }

        MeasurementType ActiveMeasurementType { get; }

        /// <summary>
        /// Exposed as a ReadOnlyCollection so consumers cannot add or remove points through this
        /// property.
        /// </summary>
        ReadOnlyCollection<AdmittanceTimePoint> AdmittanceTimePoints { get; }
    }
}
