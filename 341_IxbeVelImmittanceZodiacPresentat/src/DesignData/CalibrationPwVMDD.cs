/*
 * Design-time password window view model built with null dependencies, showing a long unlock
 * message with the change-password option on.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class CalibrationPwVMDD : PasswordWindowVM
    {
        public CalibrationPwVMDD()
            : base(null, null)
        {
            this.UnlockInfo = "Wrong password, hahahaha you get this very long meassge even if you don't care";
            this.ChangePassword = true;
        }
    }
}
