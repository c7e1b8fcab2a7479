/*
 * Provides a measurement control for a sequence button. It forwards the button's click,
 * mouse-enter and mouse-leave as events, each tagged with MeasureButton.Sequence. The control is
 * its own DataContext, so its markup binds to the dependency properties here. Enabled keeps a
 * plain field and copies each assignment into the bindable SeqButtonEnabled property.
 */
using System;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using System.Windows.Ink;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class SequenceGroup : BriteMex.MeasureControl.MeasureControl
    {
        #region Members
        /// <summary>
        /// Backing store for Enabled only; it is not a dependency property, so bindings see
        /// SeqButtonEnabled instead.
        /// </summary>
        bool enabled = false;
        #endregion //Members

        #region Events
        public event EventHandler<EventArgs<MeasureButton>> MouseEnterButton;
        public event EventHandler<EventArgs<MeasureButton>> MouseLeaveButton;
        public event EventHandler<EventArgs<MeasureButton>> ButtonClick;
        #endregion //Events

        #region Constructor
        public SequenceGroup()
        {
            this.InitializeComponent();

            this.DataContext = this;
        }
        #endregion //Constructor

        #region EventHandling
        /// <summary>
        /// Click passes this control as the sender, while the mouse-enter and mouse-leave handlers
        /// below pass on the original sender.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(this, new EventArgs<MeasureButton>(MeasureButton.Sequence));
        }

        /// <summary>
        /// Subscribers are told that the pointer entered the sequence button; nothing is raised
        /// when no one is listening.
        /// </summary>
        private void btnStart_MouseEnter(object sender, System.EventArgs e)
        {
            if (MouseEnterButton != null)
                MouseEnterButton(sender, new EventArgs<MeasureButton>(MeasureButton.Sequence));
        }

        private void btnStart_MouseLeave(object sender, System.EventArgs e)
        {
            if (MouseLeaveButton != null)
                MouseLeaveButton(sender, new EventArgs<MeasureButton>(MeasureButton.Sequence));
        }
        #endregion //EventHandling

        #region Properties
        /// <summary>
        /// Setting Enabled updates both the field and SeqButtonEnabled. Setting SeqButtonEnabled
        /// directly does not touch the field, so Enabled can then report a stale value.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                SeqButtonEnabled = value;
            }
        }

        public bool SeqButtonEnabled
        {
            get { return (bool)GetValue(SeqButtonEnabledProperty); }
            set { SetValue(SeqButtonEnabledProperty, value); }
        }

        public static readonly DependencyProperty SeqButtonEnabledProperty =
          DependencyProperty.Register("SeqButtonEnabled", typeof(bool), typeof(SequenceGroup),
          new UIPropertyMetadata(false));

        /// <summary>
        /// A bool flag with a default of false. This class does not derive
        /// ShowSnapShotButtonVisibility from it; the two are set separately.
        /// </summary>
        public bool ShowSnapShotButton
        {
            get { return (bool)GetValue(ShowSnapShotButtonProperty); }
            set { SetValue(ShowSnapShotButtonProperty, value); }
        }

        public static readonly DependencyProperty ShowSnapShotButtonProperty =
          DependencyProperty.Register("ShowSnapShotButton", typeof(bool), typeof(SequenceGroup),
          new UIPropertyMetadata(false));

        /// <summary>
        /// Visible by default, so the arrow shows unless a caller hides it.
        /// </summary>
        public Visibility ShowArrowSymbol
        {
            get { return (Visibility)GetValue(ShowArrowSymbolProperty); }
            set { SetValue(ShowArrowSymbolProperty, value); }
        }

        public static readonly DependencyProperty ShowArrowSymbolProperty =
          DependencyProperty.Register("ShowArrowSymbol", typeof(Visibility), typeof(SequenceGroup),
          new UIPropertyMetadata(Visibility.Visible));


        /// <summary>
        /// Collapsed by default, so the snapshot button takes up no layout space until a caller
        /// makes it visible.
        /// </summary>
        public Visibility ShowSnapShotButtonVisibility
        {
            get { return (Visibility)GetValue(ShowSnapShotButtonVisibilityProperty); }
            set { SetValue(ShowSnapShotButtonVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ShowSnapShotButtonVisibilityProperty =
          DependencyProperty.Register("ShowSnapShotButtonVisibility", typeof(Visibility), typeof(SequenceGroup),
          new UIPropertyMetadata(Visibility.Collapsed));

        #endregion //Properties
    }
}
