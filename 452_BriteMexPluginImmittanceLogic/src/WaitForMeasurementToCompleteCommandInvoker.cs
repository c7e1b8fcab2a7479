using System.Collections.Generic;
using System.Threading;

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>
    /// Runs on the background thread the service starts when a measurement begins: waits until one of
    /// the end-of-measurement conditions is set (index 0: the measurement finished, then: the device was
    /// disconnected) and, when the measurement finished, sends the measured data of both ears to the kernel
    /// as refresh commands.
    /// </summary>
    internal class WaitForMeasurementToCompleteCommandInvoker
    {
        private readonly List<AutoResetEvent> endMeasurementConditions;
        private readonly Service service;

        internal WaitForMeasurementToCompleteCommandInvoker(List<AutoResetEvent> endMeasurementConditions, Service service)
        {
            this.endMeasurementConditions = endMeasurementConditions;
            this.service = service;
        }

        internal void SendNotification()
        {
            int condition = WaitHandle.WaitAny(this.endMeasurementConditions.ToArray());
            if (condition != 0)
            {
                // Disconnected: nothing was measured to completion.
                return;
            }

            ImmittanceMeasurement measurement = this.service.GetMeasurementFromNative();
            if (measurement.ActionL != null)
            {
                NotificationEngine.Instance.Execute(new RefreshImmittanceCommand(measurement, EarStates.Left));
            }
            if (measurement.ActionR != null)
            {
                NotificationEngine.Instance.Execute(new RefreshImmittanceCommand(measurement, EarStates.Right));
            }
        }
    }
}
