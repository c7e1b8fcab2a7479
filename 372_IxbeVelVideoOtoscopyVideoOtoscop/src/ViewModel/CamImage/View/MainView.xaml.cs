/*
 * Code-behind for a view that exposes which ear it shows as the bindable ThisEar property; the
 * code here only stores that value.
 */
using System.Windows;
using System.Windows.Controls;
using IxbeVel.VideoOtoscopy.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Defaults to Ear.Left. A change invalidates measure and arrange, animation is allowed,
        /// and bindings update their source on every change.
        /// </summary>
        public static readonly DependencyProperty ThisEarProperty = DependencyProperty.Register("ThisEar", typeof(Ear), typeof(MainView), new FrameworkPropertyMetadata(Ear.Left, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnValueCallback, CoerceValueCallback, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        public Ear ThisEar
        {
            get
            {
                return (Ear)GetValue(ThisEarProperty);
            }
            set
            {
                SetValue(ThisEarProperty, value);
            }
        }

        public MainView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the value unchanged, and the change callback is empty, so setting ThisEar only
        /// triggers a new layout.
        /// </summary>
        static object CoerceValueCallback(DependencyObject dependencyObject, object baseValue)
        {
            return baseValue;
        }

        static void OnValueCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {

        }
    }

}
