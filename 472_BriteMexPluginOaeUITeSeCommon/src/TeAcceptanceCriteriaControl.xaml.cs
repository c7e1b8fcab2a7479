using System;
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Interaction logic for TeAcceptanceCriteriaControl.xaml
    /// </summary>
    public partial class TeAcceptanceCriteriaControl : MeasureControl.MeasureControl
    {
        /// <summary>
        /// The actual acceptance criteria. Since we could cancel editing we must have the opportunity to always reset the initial values
        /// </summary>
        private TeAcceptanceCriteria originalAcceptanceCriteria;

        /// <summary>
        /// Dependency Property AcceptanceCriteria also for binding to the control (XAML)
        /// </summary>
        public static readonly DependencyProperty AcceptanceCriteriaProperty =
            DependencyProperty.Register("AcceptanceCriteria", typeof(TeAcceptanceCriteria), typeof(TeAcceptanceCriteriaControl),
                new UIPropertyMetadata(new TeAcceptanceCriteria { }));

        /// <summary>
        /// Criteria being edited. Also for binding
        /// </summary>
        public TeAcceptanceCriteria AcceptanceCriteria
        {
            get { return (TeAcceptanceCriteria)GetValue(AcceptanceCriteriaProperty); }
            set { SetValue(AcceptanceCriteriaProperty, value); }
        }

        /// <summary>
        /// Current count of errors in entry field validation
        /// </summary>
        public static readonly DependencyProperty ErrorsProperty =
            DependencyProperty.Register("Errors", typeof(int), typeof(TeAcceptanceCriteriaControl), new UIPropertyMetadata(0));

        /// <summary>
        /// Current count of errors in entry field validation
        /// </summary>
        public int Errors
        {
            get { return (int)GetValue(ErrorsProperty); }
            set { SetValue(ErrorsProperty, value); }
        }

        /// <summary>
        /// RegualrExpression for validation of content of the textboxes the user must enter only numbers and - for negative values
        /// </summary>
        public String RegularExpression { get; set; }

        /// <summary>
        /// Lower Range of correlation value. Value will be validated against this minimum. (0 ..)
        /// </summary>
        public int MinimumCrossCorrelationMinRange { get; set; }

        /// <summary>
        /// Upper Range of value. Correlation Value will be validated against this maximum. (.. 100)
        /// </summary>
        public int MinimumCrossCorrelationMaxRange { get; set; }

        /// <summary>
        /// Lower Range of SNR value. Value will be validated against this minimum. (0 ..)
        /// </summary>
        public int MinimumSNRMinRange { get; set; }

        /// <summary>
        /// Upper Range of value. SNR Value will be validated against this maximum. (.. 50)
        /// </summary>
        public int MinimumSNRMaxRange { get; set; }

        /// <summary>
        /// Gets/sets whether the image which shows the that all needed entering is done is drawn or not
        /// </summary>
        public bool ShowValidationImage
        {
            get { return (bool)GetValue(ShowValidationImageProperty); }
            set { SetValue(ShowValidationImageProperty, value); }
        }

        /// <summary>
        /// Indicates that showed validation result (green tick). This will allow to hide the image if not needed
        /// </summary>
        public static readonly DependencyProperty ShowValidationImageProperty =
            DependencyProperty.Register("ShowValidationImage", typeof(bool), typeof(TeAcceptanceCriteriaControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TeAcceptanceCriteriaControl()
        {
            // The XAML binds to this control's own properties, so DataContext must be set to this
            // before any binding is evaluated against AcceptanceCriteria.
            this.InitializeComponent();
            this.DataContext = this;

            // Only digits and minus are allowed; nothing in this class applies it, and the XAML
            // range rules hardcode 0..100 and 0..50 rather than reading the properties below.
            this.RegularExpression = @"^[0-9\-]+$";
            // These bounds mirror the Min and Max given to RangeValidationRule in the XAML;
            // changing them here alone does not change what the text boxes accept.
            this.MinimumCrossCorrelationMaxRange = 100;
            this.MinimumCrossCorrelationMinRange = 0;
            this.MinimumSNRMaxRange = 50;
            this.MinimumSNRMinRange = 0;
        }

        /// <summary>
        /// Initialize the control with default or preset criteria values
        /// </summary>
        /// <param name="acceptanceCriteria">criteria to show</param>
        public void Initialize(TeAcceptanceCriteria acceptanceCriteria)
        {
            // Errors is reset first so a count left over from an earlier edit cannot keep the
            // dialog's OK button disabled.
            Errors = 0;

            // we make it running with a clone and keep it as our editing criteria
            this.AcceptanceCriteria = (TeAcceptanceCriteria)acceptanceCriteria.Clone();

            // we have the original to reset if necessary
            this.originalAcceptanceCriteria = acceptanceCriteria;
        }

        /// <summary>
        /// ValidationError handler. We use it to count errors so the Dialog which contains this control can react accordingly.
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">ValidationError Event arguments</param>
        private void Validation_Error(object sender, ValidationErrorEventArgs e)
        {
            // WPF raises Added once per new error and Removed when it clears, so Errors equals the
            // number of fields currently invalid; the dialog enables OK only at zero.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                Errors++;
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                // Without this decrement a corrected field would keep the count above zero and OK
                // would stay disabled.
                Errors--;
            }
        }

        /// <summary>
        /// On Uncheck 1000 Hz
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void checkbox1000Hz_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unchecking disables this band's boxes, but an invalid entry would still hold its
            // error and block OK; the original value is written back so the field becomes valid
            // again.
            if (Validation.GetHasError(this.minimumCrossCorrelation1000HzTextBox))
            {
                // Restoring from the original criteria, not the clone, undoes only the invalid
                // entry; a field with no error keeps its edited value.
                this.AcceptanceCriteria.Band1000.MinimumCrossCorrelation = this.originalAcceptanceCriteria.Band1000.MinimumCrossCorrelation;
            }
            if (Validation.GetHasError(this.minimumSNR1000HzTextBox))
            {
                this.AcceptanceCriteria.Band1000.SNRatio = this.originalAcceptanceCriteria.Band1000.SNRatio;
            }
        }

        /// <summary>
        /// On Uncheck 1500 Hz
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void checkbox1500Hz_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same undo as for 1000 Hz: a field left in error under a disabled band would keep
            // Errors above zero.
            if (Validation.GetHasError(this.minimumCrossCorrelation1500HzTextBox))
            {
                this.AcceptanceCriteria.Band1500.MinimumCrossCorrelation = this.originalAcceptanceCriteria.Band1500.MinimumCrossCorrelation;
            }

            if (Validation.GetHasError(this.minimumSNR1500HzTextBox))
            {
                this.AcceptanceCriteria.Band1500.SNRatio = this.originalAcceptanceCriteria.Band1500.SNRatio;
            }
        }

        /// <summary>
        /// On Uncheck 2000 Hz
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void checkbox2000Hz_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same undo as for 1000 Hz, applied to the 2000 Hz band.
            if (Validation.GetHasError(this.minimumCrossCorrelation2000HzTextBox))
            {
                this.AcceptanceCriteria.Band2000.MinimumCrossCorrelation = this.originalAcceptanceCriteria.Band2000.MinimumCrossCorrelation;
            }
            if (Validation.GetHasError(this.minimumSNR2000HzTextBox))
            {
                this.AcceptanceCriteria.Band2000.SNRatio = this.originalAcceptanceCriteria.Band2000.SNRatio;
            }
        }

        /// <summary>
        /// On Uncheck 3000 Hz
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void checkbox3000Hz_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same undo as for 1000 Hz, applied to the 3000 Hz band.
            if (Validation.GetHasError(this.minimumCrossCorrelation3000HzTextBox))
            {
                this.AcceptanceCriteria.Band3000.MinimumCrossCorrelation = this.originalAcceptanceCriteria.Band3000.MinimumCrossCorrelation;
            }
            if (Validation.GetHasError(this.minimumSNR3000HzTextBox))
            {
                this.AcceptanceCriteria.Band3000.SNRatio = this.originalAcceptanceCriteria.Band3000.SNRatio;
            }
        }

        /// <summary>
        /// On Uncheck 4000 Hz
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void checkbox4000Hz_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same undo as for 1000 Hz, applied to the 4000 Hz band.
            if (Validation.GetHasError(this.minimumCrossCorrelation4000HzTextBox))
            {
                this.AcceptanceCriteria.Band4000.MinimumCrossCorrelation = this.originalAcceptanceCriteria.Band4000.MinimumCrossCorrelation;
            }
            if (Validation.GetHasError(this.minimumSNR4000HzTextBox))
            {
                this.AcceptanceCriteria.Band4000.SNRatio = this.originalAcceptanceCriteria.Band4000.SNRatio;
            }
        }
    }


}
