/*
 * Code-behind for an ear-selection panel that exposes one Visibility dependency property
 * (registered as "IsBinuaral", default Visible). Each change to that property is copied onto the
 * BothEarButton element defined in the markup, so hosts show or hide the both-ears choice through
 * this single property.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    public partial class TestEarPanelControl : MeasureControl.MeasureControl
    {
        /// <summary>
        /// The callback runs only when the effective value changes, so setting Visible while still
        /// at the default leaves the button's markup visibility untouched.
        /// </summary>
        public static readonly DependencyProperty IsBinauralVisibleProperty =
            DependencyProperty.Register("IsBinuaral", typeof(Visibility), typeof(TestEarPanelControl),
                                        new PropertyMetadata(Visibility.Visible, IsBinaural_PropertyChanges));

        private static void IsBinaural_PropertyChanges(DependencyObject d,
                                                       DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the instance comes from d, and anything that is not this
            // control type is ignored.
            TestEarPanelControl t = d as TestEarPanelControl;
            if (t != null)
            {
                t.OnSetTextChanged(e);
            }
        }

        [SuppressMessage("Gendarme.Rules.Maintainability.AvoidUnnecessarySpecializationRule", "AvoidUnnecessarySpecializationRule", Justification = "Pragprob in Gendarme.")]
        private void OnSetTextChanged(DependencyPropertyChangedEventArgs e)
        {
            // NewValue arrives boxed as object and is unboxed to Visibility; Collapsed also frees
            // the button's layout space, while Hidden keeps it.
            BothEarButton.Visibility = (Visibility)e.NewValue;
        }

        /// <summary>
        /// Specifies whether the block is binaural or not.
        /// </summary>
        public Visibility IsBinuaral
        {
            // The wrapper goes only through GetValue/SetValue, so code, bindings and styles all
            // reach the same stored value and trigger the same callback.
            get { return (Visibility)GetValue(IsBinauralVisibleProperty); }
            set { SetValue(IsBinauralVisibleProperty, value); }
        }

        public TestEarPanelControl()
        {
            InitializeComponent();
        }
    }
}
