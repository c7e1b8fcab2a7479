/*
 * Asks whether a bone-conduction transducer sits on the mastoid or on the forehead, and shows the
 * model and serial of the set's first transducer. The two options are kept mutually exclusive.
 * Continue records that the user chose to go on. The caller reads Continue and IsMastoid after the
 * dialog closes.
 */
using System.Linq;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    // the WPF command and delegate, not the plug-in types of the same names
    using ICommand = System.Windows.Input.ICommand;

    public class BcMsOrFhQuestionVM : ViewModelBase
    {
        private readonly BcMsOrFhQuestion _win;
        private readonly AlligatorDevice _device;

        public BcMsOrFhQuestionVM(BcMsOrFhQuestion win, AlligatorDevice device, CalibratedTransducerSet data)
        {
            // With no window nothing is set, and the commands stay null.
            if (win == null)
                return;

            _win = win;
            _win.DataContext = this;
            _device = device;
            this.ContinueCommand = new DelegateCommand(() =>
                        {
                            _win.Close();
                            // Continue is set only here, so closing the window any other way
                            // leaves it false.
                            this.Continue = true;
                        });

            this.CancelCommand = new DelegateCommand(() =>
          {
              _win.Close();
          });

            this.Info = string.Format(StringResource.IsTheBoneMSorFH, data.Transducers.First().Model.ToNiceString(),
                data.Transducers.First().Serial);
        }

        public ICommand CancelCommand { get; private set; }
        public ICommand ContinueCommand { get; private set; }
        public bool Continue { get; private set; }

        public string Info
        {
            get { return GetValue<string>("Info"); }
            set { SetValue("Info", value); }
        }

        public bool IsMastoid
        {
            get { return GetValue<bool>("IsMastoid"); }
            set
            {
                SetValue("IsMastoid", value);
                // Only a true value clears the other option, so setting IsForehead to false here
                // does not trigger this setter again. AnythingChecked is set to true but is never
                // cleared in this class.
                if (value)
                {
                    IsForehead = false;
                    AnythingChecked = true;
                }
            }
        }

        public bool IsForehead
        {
            get { return GetValue<bool>("IsForehead"); }
            set
            {
                SetValue("IsForehead", value);
                if (value)
                {
                    IsMastoid = false;
                    AnythingChecked = true;
                }
            }
        }
        public bool AnythingChecked
        {
            get { return GetValue<bool>("AnythingChecked"); }
            set { SetValue("AnythingChecked", value); }
        }
    }
}
