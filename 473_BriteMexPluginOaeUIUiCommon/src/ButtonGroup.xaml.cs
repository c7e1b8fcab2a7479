namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ButtonGroup.xaml
    /// </summary>
    public partial class ButtonGroup : BriteMex.MeasureControl.MeasureControl
    {
        #region Dependency Properties

        /// <summary>
        /// AffectsRender makes a change to this flag trigger a re-render of the control, not only a
        /// value update.
        /// </summary>
        public static readonly DependencyProperty MainButtonEnabledProperty = DependencyProperty.Register(
            "MainButtonEnabled",
            typeof(bool),
            typeof(ButtonGroup),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ShowStopSymbolProperty = DependencyProperty.Register(
            "ShowStopSymbol",
            typeof(bool),
            typeof(ButtonGroup),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The default brush is created once here and shared by every ButtonGroup instance that
        /// does not set its own color.
        /// </summary>
        public static readonly DependencyProperty ExpandButtonColorProperty = DependencyProperty.Register(
            "ExpandButtonColor",
            typeof(Brush),
            typeof(ButtonGroup),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("Yellow")), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty CustomContextMenuProperty = DependencyProperty.Register(
            "CustomContextMenu",
            typeof(ContextMenu),
            typeof(ButtonGroup));

        public static readonly DependencyProperty ButtonNoProperty = DependencyProperty.Register(
            "ButtonNo",
            typeof(int),
            typeof(ButtonGroup));

        /// <summary>
        /// Instances show "Measure" until a title is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonTitleProperty = DependencyProperty.Register(
            "ButtonTitle",
            typeof(string),
            typeof(ButtonGroup),
            new PropertyMetadata("Measure"));

        public static readonly DependencyProperty SequenceIsCheckedProperty = DependencyProperty.Register(
            "SequenceIsChecked",
            typeof(bool),
            typeof(ButtonGroup));

        /// <summary>
        /// Progress defaults to 0.0; the registration does not clamp or coerce, so values outside 0
        /// to 1 are stored as given.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
            "Progress",
            typeof(double),
            typeof(ButtonGroup),
            new PropertyMetadata(0.0));

        #endregion

        #region Events

        /// <summary> The the container receives a click message from the main button. </summary>
        public event EventHandler MainButtonClicked;

        /// <summary> The the container receives a click message from the sequences checkbox. </summary>
        public event EventHandler<EventArgs<bool>> SequenceCheckboxClicked;

        #endregion

        public ButtonGroup()
        {
            // Builds the split button and sequence checkbox from the XAML; the main button's click
            // is wired to SplitButton_MainButtonClick there.
            this.InitializeComponent();
        }

        #region Properties

        /// <summary> Getter/Setter the Context menu hooked up to the expand toggle button. </summary>
        public ContextMenu CustomContextMenu
        {
            get
            {
                return (ContextMenu)GetValue(CustomContextMenuProperty);
            }

            set
            {
                SetValue(CustomContextMenuProperty, value);
            }
        }

        /// <summary> Getter/Setter the color for the expand toggle button. </summary>
        public Brush ExpandButtonColor
        {
            get
            {
                return (Brush)GetValue(ExpandButtonColorProperty);
            }

            set
            {
                SetValue(ExpandButtonColorProperty, value);
            }
        }

        /// <summary> Getter/Setter the flag to indicate whether to display a stop sign. </summary>
        public bool ShowStopSymbol
        {
            get
            {
                return (bool)GetValue(ShowStopSymbolProperty);
            }

            set
            {
                SetValue(ShowStopSymbolProperty, value);
            }
        }

        /// <summary> Getter/Setter that indicate whether to enable or disable the main button. </summary>
        public bool MainButtonEnabled
        {
            get
            {
                return (bool)GetValue(MainButtonEnabledProperty);
            }

            set
            {
                SetValue(MainButtonEnabledProperty, value);
            }
        }

        /// <summary> Getter/Setter that specify which button is presently used. </summary>
        public int ButtonNo
        {
            get
            {
                return (int)GetValue(ButtonNoProperty);
            }

            set
            {
                SetValue(ButtonNoProperty, value);
            }
        }

        /// <summary> Getter/Setter for the button title. </summary>
        public string ButtonTitle
        {
            get
            {
                return (string)GetValue(ButtonTitleProperty);
            }

            set
            {
                SetValue(ButtonTitleProperty, value);
            }
        }

        /// <summary> Getter/Setter for whether the checkbox is checked or not. </summary>
        public bool SequenceIsChecked
        {
            get
            {
                return (bool)GetValue(SequenceIsCheckedProperty);
            }

            set
            {
                SetValue(SequenceIsCheckedProperty, value);
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Forwards the checkbox state to SequenceCheckboxClicked. The cast of IsChecked to bool
        /// throws if the checkbox reports an indeterminate (null) state.
        /// </summary>
        private void SequenceCheckbox_Click(object sender, RoutedEventArgs e)
        {
            if (SequenceCheckboxClicked != null)
            {
                // The value is read from e.Source, so the routed event must originate from a
                // OneWayCheckBox or the cast throws.
                SequenceCheckboxClicked(this, new EventArgs<bool>((bool)((OneWayCheckBox)e.Source).IsChecked));
            }
        }

        /// <summary>
        /// Re-raises the split button's main click with this control as sender, so listeners see
        /// the ButtonGroup rather than the inner button.
        /// </summary>
        private void SplitButton_MainButtonClick(object sender, EventArgs e)
        {
            // Do stuff when the main button is clicked.
            if (MainButtonClicked != null)
            {
                MainButtonClicked(this, e);
            }
        }

        /// <summary> Gets/Sets the progress of the operation, a range between 0 and 1. </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        #endregion
    }
}
