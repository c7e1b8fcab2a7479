/*
 * View model for a copy progress window. The copying code sets TotalBytes, CurrentBytes and
 * StatusText, and each setter raises a change notification under the property's name so bound
 * views refresh. The cancel command records the request in WasCanceled, which the copy loop polls.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class CopyProgressWindowVM : ViewModelBase
    {
        private long _currentBytes;
        private string _statusText;
        private long _totalBytes;

        public bool WasCanceled { get; set; }

        public CopyProgressWindowVM()
        {
            // The command's parameter is the window to close; the flag is set before closing, so
            // anything reacting to the close already sees WasCanceled as true.
            CancelCommand = new RelayCommand<Window>(w =>
                                                     {
                                                         WasCanceled = true;
                                                         w.Close();
                                                     });
        }

        public long TotalBytes
        {
            get { return _totalBytes; }
            set
            {
                _totalBytes = value;
                OnPropertyChanged("TotalBytes");
            }
        }

        public long CurrentBytes
        {
            get { return _currentBytes; }
            set
            {
                _currentBytes = value;
                OnPropertyChanged("CurrentBytes");
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public ICommand CancelCommand { get; private set; }
    }
}
