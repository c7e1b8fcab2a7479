/*
 * Tymp capability of an immittance device, delivering results to a sink and allowing live pressure
 * control.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public interface ITympDevice: IImmittanceDevice
    {
        /// <summary>
        /// The defaults give an automatic sweep; with isManual true, manualTympPressure can carry a
        /// pressure and stays null when none is given.
        /// </summary>
        void StartTympMeasurement(ITympDeviceSettings tympSettings, bool isManual = false, double? manualTympPressure = null);
        void StopTympButKeepPressure();
        void SetTympDataSink(ITympDataSink sink); 
        void UpdatePressure(double pressure);
    }
}
