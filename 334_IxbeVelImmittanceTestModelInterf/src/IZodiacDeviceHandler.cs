/*
 * Handler for a device type, exposing its DeviceType. It is bound to a device through
 * AssociateDevice and then shows calibration, probe check and retrieve screens, imports a
 * standalone configuration, and asks the take-control delete question.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IZodiacDeviceHandler: ICompositionDependency
    {
        DeviceType DeviceType { get; }
        void AssociateDevice(IImmittanceDevice device);
        void ShowAnnualCalibration();
        void ShowAdmittanceCalibration();
        void ShowProbeCheck();
        void ShowCalibrationExpired();
        void ShowRetrieveScreen();
        void StandaloneImportConfiguration(string filePath);
        bool ShowTakeControlDeleteQuestion();
    }
}
