/*
 * Design-time view model for the admittance calibration view. Its constructor fills the inherited
 * properties with fixed sample values, so the view can be previewed without a device. Each of the
 * four status fields gets a different state (Done, Error, Measuring, Waiting), so every status
 * look is visible at once.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class AdmittanceCalibrationVMDD : AdmittanceCalibrationVM
    {
        public AdmittanceCalibrationVMDD()
        {
            this.ScrAvailable = true;
            this.DiagAvailable = true;
            this.IsRunning = false;

            this.Status_05cc_VM = new StatusFieldVM { Status = StatusFieldEnum.Done };
            this.Status_20cc_VM = new StatusFieldVM { Status = StatusFieldEnum.Error };
            this.Status_50cc_VM = new StatusFieldVM { Status = StatusFieldEnum.Measuring };
            this.Status_HF_VM = new StatusFieldVM { Status = StatusFieldEnum.Waiting };

            // The text is long enough to need wrapping, which shows how multi-line info text is
            // laid out.
            this.InfoText = "Wrong cavity. Please do as I say! - haha and this is most likely wrapped into two lines";

            this.DiagAdmCalDate = "2014-05-19";
            this.ScrAdmCalDate = "2013-11-30";

            this.Accuracy05cc = "0.034";
            this.Accuracy20cc = "0.001";
            this.Accuracy50cc = "0.002";
            this.AccuracyHF = "0.003";
        }
    }
}
