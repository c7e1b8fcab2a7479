/*
 * Modal dialog that lets the user choose the red/blue orientation and the stimulus position,
 * starting from the values the caller passes in. The constructor sets up the layout, any saved
 * window placement and the radio buttons. Clicking a label panel checks its button, and the
 * orientation Checked handlers update LookPatientInTheEye right away. Only OK copies the buttons
 * into LookPatientInTheEye and StimulusPosition before closing with DialogResult true. Cancel
 * closes with false, and StimulusPosition keeps its default because the constructor never assigns
 * it, so callers should read the properties only after a true result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Interaction logic for FlippingOfControlsDialog.xaml
    /// </summary>
    public partial class FlippingOfControlsDialog : MeasureWindow {
        #region Constructor etc.
        public FlippingOfControlsDialog(bool usingAstera, bool lookPatientInTheEye,
            StimulusPosition stimulusPosition, WindowPositionAndState posInfo)
        {
            UsingAstera = usingAstera;

            InitializeComponent();

            // Without Astera the window is 100 units shorter, the separator line's end point moves
            // up by the same 100, and both labels get a top margin of 16 instead of 10.
            if ( UsingAstera ) {
                RedBlueButtonLabel.Margin = BlueRedButtonLabel.Margin = new Thickness(0, 10, 0, 0);
            } else {
                RedBlueButtonLabel.Margin = BlueRedButtonLabel.Margin = new Thickness(0, 16,0,0);
                Height -= 100;
                Separator.Y2 -= 100;
            }

            // Saved placement is applied only when valid; otherwise the window keeps the position
            // and state set by its XAML.
            if ( posInfo.IsValid ) {
                Left = posInfo.Left;
                Top = posInfo.Top;
                WindowState = posInfo.WindowState;
            }

            // The property is assigned directly as well as through the buttons, so it holds the
            // caller's value even before any Checked event fires.
            LookPatientInTheEye = lookPatientInTheEye;
            if ( lookPatientInTheEye ) {
                RedBlueButton.IsChecked = true;
            } else {
                BlueRedButton.IsChecked = true;
            }

            // Each known position checks exactly one button; any other enum value aborts
            // construction with an exception.
            switch ( stimulusPosition ) {
            case StimulusPosition.Follow:
                FollowPatientButton.IsChecked = true;
                break;
            case StimulusPosition.FixedToLeft:
                FixToLeftButton.IsChecked = true;
                break;
            case StimulusPosition.FixedToRight:
                FixToRightButton.IsChecked = true;
                break;
            default:
                throw new ArgumentOutOfRangeException(
                    "Unknown StimulusPosition: " + stimulusPosition);
            }
        }
        #endregion Constructor etc.


        #region Properties
        private static readonly DependencyProperty UsingAsteraProperty =
            DependencyProperty.Register("UsingAstera", typeof(bool), typeof(Window));

        private static readonly DependencyProperty LookPatientInTheEyeProperty =
            DependencyProperty.Register("LookPatientInTheEye", typeof(bool), typeof(Window));

        internal bool UsingAstera {
            get { return (bool) GetValue(UsingAsteraProperty); }
            private set { SetValue(UsingAsteraProperty, value); }
        }

        public bool LookPatientInTheEye {
            get { return (bool) GetValue(LookPatientInTheEyeProperty); }
            private set { SetValue(LookPatientInTheEyeProperty, value); }
        }

 
        public StimulusPosition StimulusPosition { get; private set; }
        #endregion Properties


        #region Event handlers
        /// <summary>
        /// The buttons are read back into the properties before DialogResult is set, because
        /// setting DialogResult on a dialog shown with ShowDialog closes it and hands control back
        /// to the caller.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e) {
            SetStimulusPosition();
            SetLookPatientInTheEye();
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Tests the three buttons in a fixed order and takes the first whose IsChecked is true; a
        /// null or false value falls through to the next. If none is true, the property keeps its
        /// previous value and an error is reported.
        /// </summary>
        private void SetStimulusPosition() {
            if ( FollowPatientButton.IsChecked.HasValue ) {
                if ( FollowPatientButton.IsChecked.Value ) {
                    StimulusPosition = StimulusPosition.Follow;
                    return;
                }
            }

            if ( FixToLeftButton.IsChecked.HasValue ) {
                if ( FixToLeftButton.IsChecked.Value ) {
                    StimulusPosition = StimulusPosition.FixedToLeft;
                    return;
                }
            }

            if ( FixToRightButton.IsChecked.HasValue ) {
                if ( FixToRightButton.IsChecked.Value ) {
                    StimulusPosition = StimulusPosition.FixedToRight;
                    return;
                }
            }

            OdsTrace.Instance.WriteErrorAndFail("None of the stimulus position radio "
                + "buttons are checked!");
        }

        /// <summary>
        /// Same first-match rule as SetStimulusPosition, applied to the two orientation buttons.
        /// </summary>
        private void SetLookPatientInTheEye() {
            if ( RedBlueButton.IsChecked.HasValue ) {
                if ( RedBlueButton.IsChecked.Value ) {
                    LookPatientInTheEye = true;
                    return;
                }
            }

            if ( BlueRedButton.IsChecked.HasValue ) {
                if ( BlueRedButton.IsChecked.Value ) {
                    LookPatientInTheEye = false;
                    return;
                }
            }

            OdsTrace.Instance.WriteErrorAndFail("None of the 'look patient in the eye' "
                + "radio buttons are checked!");
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
            Close();
        }
        #endregion Event handlers


        #region Event handlers for RadioButton.Checked
        /// <summary>
        /// Keeps LookPatientInTheEye in step with the selection while the dialog is open; Cancel
        /// does not restore the original value.
        /// </summary>
        private void RedBlueButton_Checked(object sender, RoutedEventArgs e) {
            LookPatientInTheEye = true;
        }
        private void BlueRedButton_Checked(object sender, RoutedEventArgs e) {
            LookPatientInTheEye = false;
        }
        #endregion Event handlers for RadioButton.Checked


        #region Event handlers for Label Mouse Down
        /// <summary>
        /// Clicking the panel around a label checks its radio button, so the whole area beside each
        /// button is selectable.
        /// </summary>
        private void BlueRedPanel_MouseDown(object sender, MouseButtonEventArgs e) {
            BlueRedButton.IsChecked = true;
        }

        private void RedBluePanel_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            RedBlueButton.IsChecked = true;
        }

        private void FixToLeftPanel1_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            FixToLeftButton.IsChecked = true;
        }

        private void FixToRightPanel1_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            FixToRightButton.IsChecked = true;
        }

        private void FollowPanel2_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            FollowPatientButton.IsChecked = true;
        }
        #endregion Event handlers for Label Mouse Down
    }
}
