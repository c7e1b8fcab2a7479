/*
 * Code-behind for the password dialog. It copies the PasswordBox text into the PasswordWindowVM
 * held in DataContext, because PasswordBox.Password is not a bindable dependency property.
 * Pressing Enter submits the password.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    /// <summary>
    /// Interaction logic for PasswordWindow.xaml
    /// </summary>
    public partial class PasswordWindow : Window
    {
        public PasswordWindow()
        {
            InitializeComponent();
            unlockPasswordBox.Focus();
        }

        private void PasswordBoxChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            var dc = DataContext as PasswordWindowVM;

            if (sender == unlockPasswordBox)
            {
                dc.Password = passwordBox.Password;
                return;
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter copies the current text again before calling TryPassword, so the check sees
            // exactly what is in the box. Both handlers need DataContext to be a PasswordWindowVM
            // already.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                var passwordBox = sender as PasswordBox;
                var dc = DataContext as PasswordWindowVM;
                if (sender == unlockPasswordBox)
                {
                    dc.Password = passwordBox.Password;
                    dc.TryPassword();
                    return;
                }
            }
        }
    }
}
