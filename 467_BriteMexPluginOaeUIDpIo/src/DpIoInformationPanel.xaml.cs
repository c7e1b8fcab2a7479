/*
 * Shows the level and frequency settings of a DP-IO measurement as a WPF control. Each value is a
 * dependency property with a plain CLR wrapper, and the constructor makes the panel its own
 * DataContext, so bindings without an explicit source resolve against these properties. The code
 * behind computes nothing; callers or bindings set the values.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for DpIoInformationPanel.xaml
    /// </summary>
    public partial class DpIoInformationPanel : BriteMex.MeasureControl.MeasureControl
    {
        #region DependencyProperties

        /// <summary>
        /// Each registered name must match its wrapper property name, because XAML and bindings
        /// look the property up by that string. All integer defaults are 0.
        /// </summary>
        public static readonly DependencyProperty L1MinProperty = DependencyProperty.Register("L1Min", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty L1MaxProperty = DependencyProperty.Register("L1Max", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty L1StepsizeProperty = DependencyProperty.Register("L1Stepsize", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty L2MinProperty = DependencyProperty.Register("L2Min", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty L2MaxProperty = DependencyProperty.Register("L2Max", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty L2StepsizeProperty = DependencyProperty.Register("L2Stepsize", typeof(int), typeof(DpIoInformationPanel), new UIPropertyMetadata(0));
        /// <summary>
        /// The default is 0.0d rather than 0 because WPF checks the default against the registered
        /// type, and an int default for a double property throws when the type is initialized.
        /// </summary>
        public static readonly DependencyProperty FrequencyProperty = DependencyProperty.Register("Frequency", typeof(double), typeof(DpIoInformationPanel), new UIPropertyMetadata(0.0d));
        /// <summary>
        /// Defaults to Hidden, which keeps the layout space of whatever binds to it while it is
        /// invisible, unlike Collapsed.
        /// </summary>
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(DpIoInformationPanel), new UIPropertyMetadata(Visibility.Hidden));

        #endregion

        #region Public Properties

        /// <summary>
        /// WPF bindings and styles set the value through the dependency property directly and skip
        /// these setters, so logic added to a setter would not run for them; a property-changed
        /// callback in the metadata would.
        /// </summary>
        public int L1Min
        {
            get { return (int)GetValue(L1MinProperty); }
            set
            {
                SetValue(L1MinProperty, value);
            }
        }

        public int L1Max
        {
            get { return (int)GetValue(L1MaxProperty); }
            set
            {
                SetValue(L1MaxProperty, value);
            }
        }

        public int L1Stepsize
        {
            get { return (int)GetValue(L1StepsizeProperty); }
            set
            {
                SetValue(L1StepsizeProperty, value);
            }
        }

        public int L2Min
        {
            get { return (int)GetValue(L2MinProperty); }
            set
            {
                SetValue(L2MinProperty, value);
            }
        }

        public int L2Max
        {
            get { return (int)GetValue(L2MaxProperty); }
            set
            {
                SetValue(L2MaxProperty, value);
            }
        }

        public int L2Stepsize
        {
            get { return (int)GetValue(L2StepsizeProperty); }
            set
            {
                SetValue(L2StepsizeProperty, value);
            }
        }

        public Double Frequency
        {
            get { return (Double)GetValue(FrequencyProperty); }
            set
            {
                SetValue(FrequencyProperty, value);
            }
        }

        public Visibility TextVisibility
        {
            get
            {
                return (Visibility)GetValue(TextVisibilityProperty);
            }
            set
            {
                SetValue(TextVisibilityProperty, value);
            }
        }
        #endregion

        #region Constructor(s)
        public DpIoInformationPanel()
        {
            InitializeComponent();
            
            // Without this, a DataContext set by a parent would be inherited instead and the
            // panel's own bindings would not find these properties.
            this.DataContext = this;
        }
        #endregion

    }
}
