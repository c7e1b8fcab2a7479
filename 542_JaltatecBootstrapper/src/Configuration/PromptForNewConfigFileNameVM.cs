/*
 * Dialog view model for entering a new configuration file name. The IDataErrorInfo indexer reports
 * an error, whatever column is asked, when the name holds any character from
 * Path.GetInvalidPathChars. The OK command is enabled only while that check passes. Running it
 * sets the passed window's DialogResult to true and closes the window.
 */
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class PromptForNewConfigFileNameVM : ViewModelBase, IDataErrorInfo
    {
        private string _selectedFilename;

        public PromptForNewConfigFileNameVM()
        {
            SelectedFilename = string.Empty;

            OkCommand = new RelayCommand<Window>(w =>
            {
                w.DialogResult = true;
                w.Close();
            }, IsValidPathName);
        }

        public string SelectedFilename { get { return _selectedFilename; }
            set
            {
                _selectedFilename = value;
                OnPropertyChanged("SelectedFilename");
            }
        }

        public ICommand OkCommand { get; }

        public string this[string columnName]
        {
            get
            {
                var path = this.SelectedFilename;

                var processed = path.ToCharArray();

                // The join pairs each invalid character with each matching character of the name,
                // so any pair rejects the name. An empty name passes.
                var arebad =
                    Path.GetInvalidPathChars()
                        .Join(processed,
                            i => i,
                            c => c,
                            (i, c) => c)
                        .Any();

                return arebad ? $"[{path}] invalid character" : null;
            }
        }

        private bool IsValidPathName(Window arg)
        {
            return this["SelectedFilename"] == null;
        }

        public string Error => this["SelectedFilename"];
    }
}
