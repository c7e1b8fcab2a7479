/*
 * Design-time main view model. It fills each calibration page with design-data view models and
 * sets the admittance page to service calibration mode. It also assigns sample statuses so that
 * Passed, Failed, NoData and Recalibrated all appear in the designer.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class MainViewVMDD : MainViewVM
    {
        public MainViewVMDD()
        {
            // Overview
            DiagOverviewVM = new ProbeCalibrationOverviewVM();
            ScrOverviewVM = new ProbeCalibrationOverviewVM();

            // Pressure / Pump
            PressureCalibrationVM = new PressureCalibrationVMDD();

            // Probetone
            LevelsCalibrationVM = new LevelsCalibrationVM();

            // Admittance
            AdmittanceCalibrationVM = new AdmittanceCalibrationVMDD { InServiceCal = true };

            // DeviceInfo / Cert.
            CertificateFieldsVM = new CertificateFieldsVMDD();
            ThisCalId = "ALEX SAMPLE";


            // Each overview status value is used at least once, so every status look can be
            // checked at design time.
            ScrOverviewVM.Pressure.Status = CalStatusEnum.Passed;
            ScrOverviewVM.Probetone.Status = CalStatusEnum.Failed;
            ScrOverviewVM.IpsiReflex.Status = CalStatusEnum.NoData;
            ContraReflexInsert.Status = CalStatusEnum.Recalibrated;
            ContraReflexSupra.Status = CalStatusEnum.Failed;
            ScrOverviewVM.Admittance.Status = CalStatusEnum.Recalibrated;

            ScrAvailable = true;

            ScrStandard = Utils.ToMultiLineString(CalibrationStandard.Aii2001);

        }
    }
}
