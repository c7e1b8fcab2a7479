namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Progress of the running install: the engine's overall and package percentages and what runs.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        private int _overallPercentage;
        private int _packageProgress;
        private string _message;

        public int OverallPercentage
        {
            get { return _overallPercentage; }
            set
            {
                _overallPercentage = value;
                OnPropertyChanged(nameof(OverallPercentage));
            }
        }

        public int PackageProgress
        {
            get { return _packageProgress; }
            set
            {
                _packageProgress = value;
                OnPropertyChanged(nameof(PackageProgress));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Back to idle: nothing done, nothing running.
        /// </summary>
        public override void Initialize()
        {
            OverallPercentage = 0;
            PackageProgress = 0;
            Message = string.Empty;
        }
    }
}
