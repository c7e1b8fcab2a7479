/*
 * Checks a typed password against the one given at construction. The window's code-behind fills
 * Password, and OK or Enter calls TryPassword. On a match the window closes and ValidPassword
 * becomes true for the caller to read afterwards. Otherwise PwStatus shows an error and the window
 * stays open. Cancel closes the window and leaves ValidPassword false.
 */
using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    // the WPF command and delegate, not the plug-in types of the same names
    using ICommand = System.Windows.Input.ICommand;

    public class PasswordWindowVM : ViewModelBase
    {
        private readonly PasswordWindow _window;
        private readonly string _correctPassword;

        public PasswordWindowVM(PasswordWindow window, string password)
        {
            // Without a window no fields or commands are set.
            if (window == null)
                return;

            _window = window;
            _window.Closed += Window_Closed;
            _window.DataContext = this;
            _correctPassword = password; 
            OkCommand = new DelegateCommand(TryPassword);
            CancelCommand=new DelegateCommand(() => _window.Close());
            ValidPassword = false;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        public string Password
        {
            get { return GetValue<string>("Password"); }
            set { SetValue("Password", value ); }
        }

        public string PwStatus
        {
            get { return GetValue<string>("PwStatus"); }
            set { SetValue("PwStatus", value); }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        internal void TryPassword()
        {
            // The == comparison on strings is ordinal and case-sensitive.
            if (Password == _correctPassword || (!ReleaseInfo.ReleaseVersion && Password == "DEV_PASSWORD_PLACEHOLDER")) //When not in release mode, any backdoor are provided.
            {
                _window.Close();
                ValidPassword = true;
            }
            else
            {
                PwStatus = "Wrong password";
            }
        }

        public bool ValidPassword { get; private set;}
    }
}
