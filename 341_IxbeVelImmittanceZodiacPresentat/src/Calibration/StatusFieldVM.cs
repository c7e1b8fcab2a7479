using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// The status field beside a calibration step (measuring, waiting, done, failed ...).
    /// </summary>
    internal class StatusFieldVM : ViewModelBase
    {
        public StatusFieldEnum Status { get { return GetValue<StatusFieldEnum>("Status"); } set { SetValue("Status", value); } }

        public void Reset()
        {
            Status = StatusFieldEnum.None;
        }
    }
}
