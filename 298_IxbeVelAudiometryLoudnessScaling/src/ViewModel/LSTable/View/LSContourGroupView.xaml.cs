/*
 * Code-behind for the contour group view, which exposes the ThisEar dependency property so the ear
 * can be set through binding.
 */
using System.Windows;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.View
{
    /// <summary>
    /// Interaction logic for LSContourGroupView.xaml
    /// </summary>
    public partial class LSContourGroupView
    {
        public LSContourGroupView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the base value unchanged, so coercion never alters ThisEar.
        /// </summary>
        private static object CoerceValueCallback(DependencyObject dependencyObject, object baseValue)
        {
            return baseValue;
        }

        /// <summary>
        /// Does nothing when the value changes; any layout update comes from the metadata flags
        /// below.
        /// </summary>
        private static void OnValueCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }


        public EarState ThisEar { get { return (EarState)GetValue(ThisEarProperty); }  set { SetValue(ThisEarProperty, value); } }
        /// <summary>
        /// Defaults to Left. A change forces a new measure and arrange pass. Animation is allowed
        /// (the false argument), and two-way bindings update their source as soon as the property
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ThisEarProperty =
                DependencyProperty.Register("ThisEar", typeof(EarState), typeof(LSContourGroupView),
                    new FrameworkPropertyMetadata(EarState.Left,
                        FrameworkPropertyMetadataOptions.AffectsMeasure |
                        FrameworkPropertyMetadataOptions.AffectsArrange, OnValueCallback, CoerceValueCallback, false,
                        System.Windows.Data.UpdateSourceTrigger.PropertyChanged));


    }
}
