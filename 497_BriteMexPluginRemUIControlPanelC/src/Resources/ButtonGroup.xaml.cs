/*
 * A WPF measure-button control that wraps a main button (btnStart), a snapshot symbol and a
 * sequence checkbox. It exposes their appearance through dependency properties and re-raises their
 * input as events tagged with the control's MeasureButton. Setting CurveNo stores the
 * MeasureButton in a field and derives ButtonNo through MeasureButtonHelper, and every outgoing
 * event reads that field. The ShowSequenceCheckBox setter shows or hides the checkbox, swaps which
 * of two grid columns is visible, and records the choice in a field that SequenceCheckboxEnabled
 * and SequenceCheckBoxVisible read. The control is its own DataContext, so its XAML binds directly
 * to these properties.
 */
using System;
using System.Drawing.Drawing2D;
using BriteMex.GuiTools.WpfControls;
using System.Windows;
using System.Windows.Controls;
using BriteMex.GuiTools;
using System.Windows.Threading;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.SoundUtility;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.TaskBar;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using System.Windows.Media.Effects;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    using Visibility = System.Windows.Visibility;
    /// <summary>
    /// Interaction logic for ButtonGroup.xaml
    /// </summary>
    public partial class ButtonGroup : MeasureControl.MeasureControl
    {
        #region SequenceCheckChangedEventHandler
        /// <summary>
        /// Raised by SequenceCheckbox_Click with the control's MeasureButton and a boolean derived
        /// from chkSequence.IsChecked.
        /// </summary>
        public event EventHandler<SequenceCheckChangedEventArgs> SequenceCheckChanged;
        #endregion

        #region Field
        /// <summary>
        /// The MeasureButton that every event carries. Only the CurveNo CLR setter writes it, so it
        /// keeps the enum's default until that setter runs.
        /// </summary>
        private MeasureButton _measureButton;
        /// <summary>
        /// Starts true, although ShowSequenceCheckBox defaults to false. Until that setter runs,
        /// SequenceCheckBoxVisible reports true and SequenceCheckboxEnabled follows
        /// chkSequence.IsEnabled.
        /// </summary>
        private bool sequenceCheckBoxVisible = true;
        #endregion

        #region Constructor
        public ButtonGroup()
            : base()
        {
            // Must run first: setters such as ShowSequenceCheckBox and ExpandAreaVisible use the
            // named elements (chkSequence, btnStart, the column definitions) that it creates.
            InitializeComponent();
            // Binding the control to itself lets the XAML reach these dependency properties
            // without a source. This replaces any DataContext inherited from a parent.
            this.DataContext = this;
        }
        #endregion

        #region Properties

        #region Standard properties
        /// <summary>
        /// The default None has no entry in MeasureButtonHelper, so ButtonNo stays at its own
        /// default of 1 until a listed button is assigned.
        /// </summary>
        public static readonly DependencyProperty CurveNoProperty = DependencyProperty.Register("CurveNo", typeof(MeasureButton), typeof(ButtonGroup), new UIPropertyMetadata(MeasureButton.None));
        public MeasureButton CurveNo
        {
            get { return (MeasureButton)GetValue(CurveNoProperty); }
            set
            {
                // The field and ButtonNo update only when this CLR setter runs. A binding or style
                // that sets CurveNoProperty goes straight through SetValue and leaves both
                // unchanged.
                _measureButton = value;
                // For example, Button3 sets ButtonNo to 3, while None is skipped and leaves
                // ButtonNo as it was, so GetID never throws here.
                if (MeasureButtonHelper.ContainsID(_measureButton))
                {
                    ButtonNo = MeasureButtonHelper.GetID(value);
                }
                this.SetValue(CurveNoProperty, value);
            }
        }

        public static readonly DependencyProperty CustomContextMenuProperty = DependencyProperty.Register("CustomContextMenu", typeof(ContextMenu), typeof(ButtonGroup));
        public ContextMenu CustomContextMenu
        {
            get { return (ContextMenu)GetValue(CustomContextMenuProperty); }
            set { this.SetValue(CustomContextMenuProperty, value); }
        }

        /// <summary>
        /// Raised from btnStart and from the play/stop snapshot symbol. The sender passed on is the
        /// inner element that the mouse entered or left, not this control.
        /// </summary>
        public event EventHandler<EventArgs<MeasureButton>> MouseEnterButton;
        public event EventHandler<EventArgs<MeasureButton>> MouseLeaveButton;

        public static readonly DependencyProperty ExpandButtonColorProperty = DependencyProperty.Register("ExpandButtonColor", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata());
        public Brush ExpandButtonColor
        {
            get { return (Brush)GetValue(ExpandButtonColorProperty); }
            set { this.SetValue(ExpandButtonColorProperty, value); }
        }

        public static readonly DependencyProperty SnapShotBackgroundProperty = DependencyProperty.Register("SnapShotBackground", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata(Brushes.Black));
        public Brush SnapShotBackground
        {
            get { return (Brush)GetValue(SnapShotBackgroundProperty); }
            set { this.SetValue(SnapShotBackgroundProperty, value); }
        }

        /// <summary>
        /// Raised by a main-button click, and by a snapshot-symbol click only while
        /// MainButtonEnabled is true. The sender is this control.
        /// </summary>
        public event EventHandler<EventArgs<MeasureButton>> ButtonClick;

        /// <summary>
        /// AffectsRender makes WPF re-render the control whenever this flag changes.
        /// </summary>
        public static readonly DependencyProperty ShowStopSymbolProperty =
            DependencyProperty.Register("ShowStopSymbol",
                                typeof(bool),
                                typeof(ButtonGroup),
                                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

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

        public static readonly DependencyProperty ShowPlaySymbolProperty =
            DependencyProperty.Register("ShowPlaySymbol",
                                typeof(bool),
                                typeof(ButtonGroup),
                                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool ShowPlaySymbol
        {
            get
            {
                return (bool)GetValue(ShowPlaySymbolProperty);
            }
            set
            {
                SetValue(ShowPlaySymbolProperty, value);
            }
        }

        public static readonly DependencyProperty ShowPlayImageOnSnapShotButtonVisibilityProperty = DependencyProperty.Register("ShowPlayImageOnSnapShotButtonVisibility", typeof(Visibility), typeof(ButtonGroup), new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility ShowPlayImageOnSnapShotButtonVisibility
        {
            get { return (Visibility)GetValue(ShowPlayImageOnSnapShotButtonVisibilityProperty); }
            set { this.SetValue(ShowPlayImageOnSnapShotButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Held as a string rather than an ImageSource. The default is a pack URI for the play
        /// image in this assembly.
        /// </summary>
        public static readonly DependencyProperty PlayStopSourceProperty = DependencyProperty.Register("PlayStopSource", typeof(string), typeof(ButtonGroup), new UIPropertyMetadata(@"pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_play_16x16.png"));
        public String PlayStopSource
        {
            get { return (String)GetValue(PlayStopSourceProperty); }
            set { this.SetValue(PlayStopSourceProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so snapshot-symbol clicks are ignored and keep bubbling until it is
        /// set true.
        /// </summary>
        public static readonly DependencyProperty MainButtonEnabledProperty = DependencyProperty.Register("MainButtonEnabled", typeof(bool), typeof(ButtonGroup), new UIPropertyMetadata(false));
        public bool MainButtonEnabled
        {
            get { return (bool)GetValue(MainButtonEnabledProperty); }
            set { this.SetValue(MainButtonEnabledProperty, value); }
        }

        public static readonly DependencyProperty ButtonNoProperty = DependencyProperty.Register("ButtonNo", typeof(Int32), typeof(ButtonGroup), new PropertyMetadata(1));
        public int ButtonNo
        {
            get { return (int)GetValue(ButtonNoProperty); }
            set { this.SetValue(ButtonNoProperty, value); }
        }

        public static readonly DependencyProperty ButtonNameProperty = DependencyProperty.Register("ButtonName", typeof(string), typeof(ButtonGroup), new PropertyMetadata("Measure"));
        public string ButtonName
        {
            get { return (string)GetValue(ButtonNameProperty); }
            set { this.SetValue(ButtonNameProperty, value); }
        }

        public static readonly DependencyProperty GridColumnSpanProperty = DependencyProperty.Register("GridColumnSpan", typeof(int), typeof(ButtonGroup), new UIPropertyMetadata(2));
        public int GridColumnSpan
        {
            get { return (int)GetValue(GridColumnSpanProperty); }
            set { this.SetValue(GridColumnSpanProperty, value); }
        }

        public static readonly DependencyProperty SnapshotSymbol1BrushProperty = DependencyProperty.Register("SnapshotSymbol1Brush", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata(Brushes.LightGray));
        public Brush SnapshotSymbol1Brush
        {
            get { return (Brush)GetValue(SnapshotSymbol1BrushProperty); }
            set { this.SetValue(SnapshotSymbol1BrushProperty, value); }
        }

        public static readonly DependencyProperty SnapshotSymbol2BrushProperty = DependencyProperty.Register("SnapshotSymbol2Brush", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata(Brushes.LightPink));
        public Brush SnapshotSymbol2Brush
        {
            get { return (Brush)GetValue(SnapshotSymbol2BrushProperty); }
            set { this.SetValue(SnapshotSymbol2BrushProperty, value); }
        }

        public static readonly DependencyProperty SnapshotSymbol1StrokeProperty = DependencyProperty.Register("SnapshotSymbol1Stroke", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata(Brushes.White));
        public Brush SnapshotSymbol1Stroke
        {
            get { return (Brush)GetValue(SnapshotSymbol1StrokeProperty); }
            set { this.SetValue(SnapshotSymbol1StrokeProperty, value); }
        }
        public static readonly DependencyProperty SnapshotSymbol2StrokeProperty = DependencyProperty.Register("SnapshotSymbol2Stroke", typeof(Brush), typeof(ButtonGroup), new UIPropertyMetadata(Brushes.White));
        public Brush SnapshotSymbol2Stroke
        {
            get { return (Brush)GetValue(SnapshotSymbol2StrokeProperty); }
            set { this.SetValue(SnapshotSymbol2StrokeProperty, value); }
        }

        public static readonly DependencyProperty SnapshotSymbolVisibilityOnButtonProperty = DependencyProperty.Register("SnapshotSymbolVisibilityOnButton", typeof(Visibility), typeof(ButtonGroup), new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility SnapshotSymbolVisibilityOnButton
        {
            get { return (Visibility)GetValue(SnapshotSymbolVisibilityOnButtonProperty); }
            set { this.SetValue(SnapshotSymbolVisibilityOnButtonProperty, value); }
        }

        public static readonly DependencyProperty ExpandAreaVisibilityProperty = DependencyProperty.Register("ExpandAreaVisibility", typeof(Visibility), typeof(ButtonGroup), new UIPropertyMetadata(Visibility.Visible));
        public Visibility ExpandAreaVisibility
        {
            get { return (Visibility)GetValue(ExpandAreaVisibilityProperty); }
            set { this.SetValue(ExpandAreaVisibilityProperty, value); }
        }

        #region Task19159
        /// <summary>
        /// Writes straight through to btnStart.ExpandButtonVisible and stores nothing itself. It
        /// does not touch ExpandAreaVisibilityProperty.
        /// </summary>
        public bool ExpandAreaVisible
        {
            set
            {
                if (value == true)
                {
                    btnStart.ExpandButtonVisible = Visibility.Visible;
                }
                else if (value == false)
                {
                    btnStart.ExpandButtonVisible = Visibility.Collapsed;
                }
            }
            get
            {
                // Hidden and Collapsed both read back as false.
                if (btnStart.ExpandButtonVisible == Visibility.Visible)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }
        #endregion

        public static readonly DependencyProperty SequenceIsCheckedProperty = DependencyProperty.Register("SequenceIsChecked", typeof(bool), typeof(ButtonGroup), new UIPropertyMetadata(false));
        public bool SequenceIsChecked
        {
            get { return (bool)GetValue(SequenceIsCheckedProperty); }
            set { this.SetValue(SequenceIsCheckedProperty, value); }
        }

        private IButtonConfig buttonConfig;
        /// <summary>
        /// A plain field with no change notification, so bindings to it do not refresh when it is
        /// reassigned.
        /// </summary>
        public IButtonConfig ButtonConfig
        {
            get { return buttonConfig; }
            set { buttonConfig = value; }
        }


        public static readonly DependencyProperty ShowSnapShotGridControlProperty = DependencyProperty.Register("ShowSnapShotGridControl", typeof(bool), typeof(ButtonGroup), new UIPropertyMetadata(false));
        public bool ShowSnapShotGridControl
        {
            get { return (bool)GetValue(ShowSnapShotGridControlProperty); }
            set { this.SetValue(ShowSnapShotGridControlProperty, value); }
        }

        public static readonly DependencyProperty ShowButtonNoLabelControlProperty = DependencyProperty.Register("ShowButtonNoLabelControl", typeof(bool), typeof(ButtonGroup), new UIPropertyMetadata(true));
        public bool ShowButtonNoLabelControl
        {
            get { return (bool)GetValue(ShowButtonNoLabelControlProperty); }
            set { this.SetValue(ShowButtonNoLabelControlProperty, value); }
        }

        public static readonly DependencyProperty ShowSequenceCheckBoxProperty = DependencyProperty.Register("ShowSequenceCheckBox", typeof(bool), typeof(ButtonGroup), new UIPropertyMetadata(false));
        public bool ShowSequenceCheckBox
        {
            // Reads the checkbox's actual visibility first: Hidden gives false and Visible gives
            // true.
            get
            {
                if (chkSequence.Visibility == Visibility.Hidden) return false;
                if (chkSequence.Visibility == Visibility.Visible) return true;
                // Reached only when chkSequence is Collapsed, which this setter never produces.
                // The stored property value decides then.
                return (bool)GetValue(ShowSequenceCheckBoxProperty);

            }
            set
            {
                // Setting ShowSequenceCheckBoxProperty directly, for example through a binding,
                // skips the element and column updates below.
                SetValue(ShowSequenceCheckBoxProperty, value);
                chkSequence.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                // The two columns swap: showing the checkbox hides snapShotColumn1 and shows
                // chkSeqColumn3, and hiding it does the reverse.
                snapShotColumn1.Visible = !value;
                chkSeqColumn3.Visible = value;
                // Keeps the field in step so SequenceCheckboxEnabled and SequenceCheckBoxVisible
                // match the last value set here.
                sequenceCheckBoxVisible = value;
            }
        }

        /// <summary>
        /// Whether the Sequence Checkbox is enabled.
        /// </summary>
        public bool SequenceCheckboxEnabled
        {
            set { chkSequence.IsEnabled = value; }
            get
            {
                // A checkbox hidden through ShowSequenceCheckBox reports disabled even when
                // chkSequence.IsEnabled is true.
                if (!sequenceCheckBoxVisible) { return false; }
                return chkSequence.IsEnabled;
            }
        }

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            // Stores a flag only. It does not change the control's IsEnabled or block any handler
            // below.
            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Reflects only btnStart. Hovering over the checkbox or the snapshot symbol gives false.
        /// </summary>
        public bool IsButtonMousedOver
        {
            get
            {
                if (btnStart.IsMouseOver) { return true; }
                return false;
            }
        }

        public bool SequenceCheckBoxVisible { get { return sequenceCheckBoxVisible; } }

        #endregion

        #endregion

        #region Events

        private void SequenceCheckbox_Click(object sender, RoutedEventArgs e)
        {
            if (SequenceCheckChanged != null)
            {
                // The args carry the negation of IsChecked as read inside this handler; for
                // example, IsChecked true sends false. A null IsChecked makes .Value throw
                // InvalidOperationException.
                SequenceCheckChanged(this, new SequenceCheckChangedEventArgs(_measureButton, (!chkSequence.IsChecked).Value));
            }
            // Marks the routed Click as handled so ancestors do not receive it, even when no one
            // subscribes to SequenceCheckChanged.
            e.Handled = true;
        }

        private void btnStart_MainButtonClick(object sender, EventArgs e)
        {
            if (ButtonClick != null)
            {
                // Raised with this control as sender and the MeasureButton stored by CurveNo.
                ButtonClick(this, new EventArgs<MeasureButton>(_measureButton));
            }
        }

        private void btnStart_MouseEnter(object sender, EventArgs e)
        {
            if (MouseEnterButton != null)
            {
                // Passes the original sender through, so subscribers see btnStart rather than the
                // ButtonGroup.
                MouseEnterButton(sender, new EventArgs<MeasureButton>(_measureButton));
            }
        }

        private void btnStart_MouseLeave(object sender, EventArgs e)
        {
            if (MouseLeaveButton != null)
            {
                MouseLeaveButton(sender, new EventArgs<MeasureButton>(_measureButton));
            }
        }

        private void btnSnapShotSymbol_Click(object sender, RoutedEventArgs e)
        {
            // Acts only while MainButtonEnabled is true. Otherwise the click is neither forwarded
            // nor marked handled.
            if (MainButtonEnabled)
            {
                if (ButtonClick != null)
                {
                    ButtonClick(this, new EventArgs<MeasureButton>(_measureButton));
                }
                // Set only inside the gate, so a disabled snapshot click continues to bubble.
                e.Handled = true;
            }
        }
        #endregion

        private void btnPlayStopSnapShotSymbol_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseEnterButton != null)
            {
                // Raises the same event as btnStart's handler, so subscribers cannot tell the two
                // sources apart except by sender.
                MouseEnterButton(sender, new EventArgs<MeasureButton>(_measureButton));
            }
        }

        private void btnPlayStopSnapShotSymbol_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseLeaveButton != null)
            {
                MouseLeaveButton(sender, new EventArgs<MeasureButton>(_measureButton));
            }
        }

    }
}
