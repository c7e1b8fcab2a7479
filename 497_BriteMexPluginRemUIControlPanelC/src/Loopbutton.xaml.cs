/*
 * Loop toggle control that exposes its checked state, tooltip and enabled flag as dependency
 * properties for the XAML to bind. When the user clicks, it reports the current LoopIsChecked
 * value through LoopSignalChanged. When the owner calls SetLoopSignal, it sets the same property
 * without raising the event, so the owner can set the state without getting it echoed back.
 */
using BriteMex.Plugin;
using System;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    public partial class LoopGroup
    {
        public static readonly DependencyProperty LoopIsCheckedProperty =
            DependencyProperty.Register("LoopIsChecked", typeof(bool), typeof(LoopGroup), new UIPropertyMetadata());
        /// <summary>
        /// The default tooltip comes from StringResource once, when the class first registers the
        /// property; the constructor also sets it as a local value for each instance.
        /// </summary>
        public static readonly DependencyProperty LoopToolTipProperty =
            DependencyProperty.Register("LoopToolTip", typeof(string), typeof(LoopGroup), new UIPropertyMetadata(StringResource.strLoopFunction));
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(LoopGroup), new UIPropertyMetadata());

        public event EventHandler<EventArgs<bool>> LoopSignalChanged;

        public LoopGroup()
        {
            // Dependency properties are registered statically, so this assignment works even
            // before InitializeComponent has loaded the XAML.
            LoopToolTip = StringResource.strLoopFunction;
            InitializeComponent();

            DataContext = this;
        }

        /// <summary>
        /// Does not raise LoopSignalChanged; only a user click reports a change.
        /// </summary>
        public void SetLoopSignal(bool value)
        {
            LoopIsChecked = value;
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            // Reports whatever LoopIsChecked holds when the handler runs; with no subscriber, the
            // click is still marked handled.
            if (LoopSignalChanged != null)
            {
                LoopSignalChanged(this, new EventArgs<bool>(LoopIsChecked));
            }
            // Marks the routed event handled so that parent elements do not also react to this
            // click.
            e.Handled = true;
        }

        public bool LoopIsChecked
        {
            get
            {
                return (bool)GetValue(LoopIsCheckedProperty);
            }
            set
            {
                SetValue(LoopIsCheckedProperty, value);
            }
        }

        public string LoopToolTip
        {
            get
            {
                return (string)GetValue(LoopToolTipProperty);
            }
            set
            {
                SetValue(LoopToolTipProperty, value);
            }
        }

        public bool Enabled
        {
            get
            {
                return (bool)GetValue(EnabledProperty);
            }
            set
            {
                SetValue(EnabledProperty, value);
            }
        }
    }
}
