/*
 * Toggle control that shows the current fitting mode as an image, a label and a tooltip, and asks
 * its owner to switch between real-ear and coupler. A click on the button or the label does not
 * change the mode; it raises FittingModeChanged with the opposite mode, and the display changes
 * only when the owner calls SetFittingMode. The coupler label is computed only inside the
 * FittingMode setter, so SetCouplerType has to run before SetFittingMode for the label to show 711
 * or 2cc. The display values are dependency properties so the XAML can bind to them.
 */
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using System;
using System.Windows;
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class FittingModeGroup
    {
        /// <summary>
        /// Dependency properties, so that values assigned in the FittingMode setter reach the XAML
        /// bindings without extra change notification.
        /// </summary>
        public static readonly DependencyProperty FittingModeSourceImageProperty =
            DependencyProperty.Register("FittingModeSourceImage", typeof(string), typeof(FittingModeGroup), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty FittingModeToolTipProperty =
            DependencyProperty.Register("FittingModeToolTip", typeof(string), typeof(FittingModeGroup), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.Register("LabelContent", typeof(string), typeof(FittingModeGroup), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// No default is given, so Enabled starts as false until an owner sets it.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(FittingModeGroup), new UIPropertyMetadata());

        private Types.FittingMode fittingMode;
        private bool visible;
        /// <summary>
        /// Starts as Undefined; while it stays Undefined, the coupler branch of the FittingMode
        /// setter matches no case and leaves LabelContent unchanged.
        /// </summary>
        private TCouplerType couplerType = TCouplerType.CouplerType_Undefined;

        /// <summary>
        /// Carries the mode the user asked for, not the mode currently shown.
        /// </summary>
        public event EventHandler<EventArgs<Types.FittingMode>> FittingModeChanged;

        public FittingModeGroup()
        {
            InitializeComponent();

            // Shows the real-ear tooltip before any mode has been set.
            FittingModeToolTip = StringResource.strFittingModeRealEar;

            DataContext = this;
        }

        /// <summary>
        /// Stores the coerced type but does not refresh the label; a following
        /// SetFittingMode(Coupler) applies it.
        /// </summary>
        public void SetCouplerType(TCouplerType couplerType)
        {
            CouplerType = couplerType;
        }

        /// <summary>
        /// Updates the image, the label and the tooltip together; this is the only public way to
        /// change what the control shows.
        /// </summary>
        public void SetFittingMode(Types.FittingMode fittingMode)
        {
            FittingMode = fittingMode;
        }

        public string FittingModeSourceImage
        {
            get { return (string)GetValue(FittingModeSourceImageProperty); }
            set { SetValue(FittingModeSourceImageProperty, value); }
        }

        public string FittingModeToolTip
        {
            get { return (string)GetValue(FittingModeToolTipProperty); }
            set { SetValue(FittingModeToolTipProperty, value); }
        }

        public string LabelContent
        {
            get { return (string)GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        /// <summary>
        /// The button and the label both request the same toggle, so a click on either one behaves
        /// the same way.
        /// </summary>
        private void fittingModeButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeFittingMode();
        }


        private void fittingModeLabel_Click(object sender, RoutedEventArgs e)
        {
            ChangeFittingMode();
        }

        /// <summary>
        /// With no subscriber, nothing happens. Example: while fittingMode is RealEar, a click
        /// raises Coupler, and fittingMode stays RealEar until the owner calls
        /// SetFittingMode(Coupler). Modes other than RealEar and Coupler raise nothing.
        /// </summary>
        private void ChangeFittingMode()
        {
            if (FittingModeChanged != null)
            {
                switch (fittingMode)
                {
                    case Types.FittingMode.RealEar:
                        FittingModeChanged(this, new EventArgs<Types.FittingMode>(Types.FittingMode.Coupler));
                        break;
                    case Types.FittingMode.Coupler:
                        FittingModeChanged(this, new EventArgs<Types.FittingMode>(Types.FittingMode.RealEar));
                        break;
                }
            }
        }

        private TCouplerType CouplerType
        {
            get
            {
                return couplerType;
            }
            set
            {
                // Coerces any other type to 2cc; for example,
                // SetCouplerType(CouplerType_Undefined) stores CouplerType_2cc, so the coupler
                // label is always one of the two known strings.
                if (value != TCouplerType.CouplerType_711 && value != TCouplerType.CouplerType_2cc)
                {
                    value = TCouplerType.CouplerType_2cc;
                }
                couplerType = value;
            }
        }

        private Types.FittingMode FittingMode
        {
            get { return fittingMode; }
            set
            {
                fittingMode = value;

                // Chooses the icon and label for the new mode; for any other mode both keep their
                // previous values.
                switch (fittingMode)
                {
                    case Types.FittingMode.RealEar:
                        FittingModeSourceImage = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/realear_24x24.png";
                        LabelContent = StringResource.strRealEar;
                        break;
                    case Types.FittingMode.Coupler:
                        FittingModeSourceImage = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/coupler_24x24.png";
                        // Reads the couplerType stored earlier, so a coupler type set afterwards
                        // does not relabel the control.
                        switch (couplerType)
                        {
                            case TCouplerType.CouplerType_711:
                                LabelContent = StringResource.str711;
                                break;
                            case TCouplerType.CouplerType_2cc:
                                LabelContent = StringResource.str2cc;
                                break;
                        }
                        break;
                }

                SetToolTip(fittingMode);
                // Forces a layout pass so that the new image and label are measured right away.
                UpdateLayout();
            }
        }

        private void SetToolTip(Types.FittingMode fittingMode)
        {
            switch (fittingMode)
            {
                case Types.FittingMode.RealEar:
                    FittingModeToolTip = StringResource.strFittingModeRealEar;
                    break;
                case Types.FittingMode.Coupler:
                    FittingModeToolTip = StringResource.strFittingModeCoupler;
                    break;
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

        /// <summary>
        /// Maps the three WPF visibility states to a bool: only Visible reads as true, and both
        /// Hidden and Collapsed read as false.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (Visibility == Visibility.Collapsed)
                {
                    return false;
                }
                else if (Visibility == Visibility.Visible)
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
            set 
            {
                // false becomes Collapsed, not Hidden, so the control gives up its layout space.
                if (value == true)
                {
                    Visibility = Visibility.Visible;
                }
                else
                {
                    Visibility = Visibility.Collapsed;
                }
                visible = value;
            }
        }
    }
}
