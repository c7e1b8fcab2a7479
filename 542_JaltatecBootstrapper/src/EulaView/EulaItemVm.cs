/*
 * Holds the license texts shown in a EULA dialog. Each EulaItemVm pairs a product name with its
 * text and raises change notifications when either is set. EulaViewModel wraps a list of these
 * items and preselects the first one. Its close command ends the hosting window with a positive
 * dialog result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.EulaView
{


    public class EulaItemVm : ViewModelBase
    {
        private string _productName;
        private string _eulaText;

        public EulaItemVm(string productName, string eulaText)
        {
            ProductName = productName;
            EulaText = eulaText;
        }

        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                OnPropertyChanged("ProductName");

            }
        }

        public string EulaText
        {
            get { return _eulaText; }
            set
            {
                _eulaText = value;
                OnPropertyChanged("EulaText");

            }
        }
    }

    public class EulaViewModel : ViewModelBase
    {
        private EulaItemVm _selectedEula;
        /// <summary>
        /// The input sequence is copied into a new ObservableCollection, so later changes to the
        /// source sequence are not reflected.
        /// </summary>
        public EulaViewModel(IEnumerable<EulaItemVm> eulas)
        {
            Eulas = new ObservableCollection<EulaItemVm>(eulas);
            CloseCommand = new RelayCommand<Window>(w =>
            {
                // A null window is ignored, so invoking the command without a window parameter
                // does nothing.
                if (w != null)
                {
                    w.DialogResult = true;
                    w.Close();
                }
            });

            // With an empty list, SelectedEula stays null.
            SelectedEula = Eulas.FirstOrDefault();
        }



        public ObservableCollection<EulaItemVm> Eulas { get; set; }

        public ICommand CloseCommand { get; private set; }

        public EulaItemVm SelectedEula
        {
            get { return _selectedEula; }
            set
            {
                _selectedEula = value;
                OnPropertyChanged("SelectedEula");

            }
        }
    }
}
