/*
 * A measurement-control panel that exposes the test settings as dependency properties: frequency
 * range, points per octave, L1/L2 levels and text visibility. The control serves as its own
 * DataContext, so its XAML binds straight to these properties. PointsPerOctaveNameConverter turns
 * a PointsPerOctave value into display text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BriteMex.MeasureControl;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for DpOaeInformationPanel.xaml
    /// </summary>
    public partial class DpOaeInformationPanel : MeasureControl.MeasureControl
    {
        /// <summary>
        /// The defaults are written as 0.0 because WPF requires the metadata default to match the
        /// registered type. An int literal here would fail at registration.
        /// </summary>
        public static readonly DependencyProperty LowerFrequencyProperty = DependencyProperty.Register(
            "LowerFrequency", typeof(double), typeof(DpOaeInformationPanel), new UIPropertyMetadata(0.0));
            
        public static readonly DependencyProperty UpperFrequencyProperty = DependencyProperty.Register(
            "UpperFrequency", typeof(double), typeof(DpOaeInformationPanel), new UIPropertyMetadata(0.0));
                        
        public static readonly DependencyProperty PointPerOctaveProperty = DependencyProperty.Register(
            "PointPerOctave", typeof(PointsPerOctave), typeof(DpOaeInformationPanel),
            new UIPropertyMetadata(PointsPerOctave.Fr_1));

        public static readonly DependencyProperty L1Property = DependencyProperty.Register(
            "L1", typeof(int), typeof(DpOaeInformationPanel), new UIPropertyMetadata(0));

        public static readonly DependencyProperty L2Property = DependencyProperty.Register(
            "L2", typeof(int), typeof(DpOaeInformationPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The text stays hidden until a caller sets this to Visible.
        /// </summary>
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register(
            "TextVisibility", typeof(Visibility), typeof(DpOaeInformationPanel), new UIPropertyMetadata(System.Windows.Visibility.Hidden));

        public DpOaeInformationPanel()
        {
            InitializeComponent();
            // Set after InitializeComponent so that XAML bindings without an explicit source
            // resolve against this control's own properties.
            DataContext = this;
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue/SetValue. WPF bindings and XAML set the
        /// dependency property directly, so logic added here would be skipped.
        /// </summary>
        public double LowerFrequency
        {
            get { return (double)GetValue(LowerFrequencyProperty); }
            set { SetValue(LowerFrequencyProperty, value); }
        }
        
        public double UpperFrequency
        {
            get { return (double)GetValue(UpperFrequencyProperty); }
            set { SetValue(UpperFrequencyProperty, value); }
        }
        
        public PointsPerOctave PointPerOctave
        {
            get { return (PointsPerOctave)GetValue(PointPerOctaveProperty); }
            set { SetValue(PointPerOctaveProperty, value); }
        }

        public int L1
        {
            get { return (int)GetValue(L1Property); }
            set { SetValue(L1Property, value); }
        }

        public int L2
        {
            get { return (int)GetValue(L2Property); }
            set { SetValue(L2Property, value); }
        }

        public Visibility TextVisibility
        {
            get { return (Visibility)GetValue(TextVisibilityProperty); }
            set { SetValue(TextVisibilityProperty, value); }
        }
    }

    /// <summary>
    /// A one-way converter from a PointsPerOctave value to a label, for the panel's bindings.
    /// </summary>
    public class PointsPerOctaveNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue and unlisted enum values give an empty string. Fr_1 uses the singular
            // description format, and the other fractional settings use the plural one with their
            // enum name. Audiometric frequencies show only the name, and Oct24 shows the custom
            // text.
            if (value != DependencyProperty.UnsetValue)
            {
                switch ((PointsPerOctave)value)
                {
                    case PointsPerOctave.Fr_1:
                        return string.Format(StringResources.strPointPerOctaveDecription, 
                            EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_1));

                    case PointsPerOctave.Fr_3:
                        return string.Format(StringResources.strPointsPerOctaveDecription,
                            EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_3));

                    case PointsPerOctave.Fr_4:
                        return string.Format(StringResources.strPointsPerOctaveDecription,
                            EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_4));

                    case PointsPerOctave.Fr_6:
                        return string.Format(StringResources.strPointsPerOctaveDecription,
                            EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_6));

                    case PointsPerOctave.Fr_10:
                        return string.Format(StringResources.strPointsPerOctaveDecription,
                            EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_10));

                    case PointsPerOctave.Fr_AudiometricFrequencies:
                        return EnumTypeConverter.ConvertToString<PointsPerOctave>(PointsPerOctave.Fr_AudiometricFrequencies);

                    case PointsPerOctave.Oct24:
                        return StringResources.strCustomPPO;

                    default:
                        return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Throws on any call, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
