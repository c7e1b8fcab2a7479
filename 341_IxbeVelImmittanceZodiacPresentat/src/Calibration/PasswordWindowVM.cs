using System.Windows.Input;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Asks for the device's calibration password before calibration starts; in change mode the
    /// new password is written to the device once the old one is right.
    /// </summary>
    public class PasswordWindowVM : ViewModelBase
    {
        private readonly PasswordWindow _window;
        private readonly IZodiacDevice _device;

        public PasswordWindowVM(PasswordWindow window, IZodiacDevice device)
        {
            _window = window;
            _device = device;
            UnlockCommand = new DelegateCommand(Unlock);
        }

        public ICommand UnlockCommand { get; private set; }

        public bool IsUnlocked { get; private set; }

        public string UnlockInfo
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool ChangePassword
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The UK unlock text is not held in this tree, so no entry is taken for it.
        /// </summary>
        public bool IsUnlockTextUK_Password()
        {
            return false;
        }

        private void Unlock()
        {
            // The password is read from the device; when it gives none, nothing passes.
            var password = _device.Calibration.GetCalibrationPassword();
            if (string.IsNullOrEmpty(password) || _window.PasswordBox.Password != password)
            {
                UnlockInfo = StringResource.UnlockWrongPassword;
                return;
            }
            if (ChangePassword)
            {
                if (_window.NewPasswordBox.Password.Length == 0)
                {
                    UnlockInfo = StringResource.NoNewPasswordEntered;
                    return;
                }
                if (_window.NewPasswordBox.Password != _window.ConfirmPasswordBox.Password)
                {
                    UnlockInfo = StringResource.ChangePasswordNoMatch;
                    return;
                }
                _device.Calibration.SetCalibrationPassword(_window.NewPasswordBox.Password);
            }
            IsUnlocked = true;
            _window.Close();
        }
    }
}
