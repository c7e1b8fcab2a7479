/*
 * Code-behind for a measurement panel control that exposes two boolean dependency properties,
 * IsThreshold and IsDecay, so they can be bound. Its layout is loaded by InitializeComponent in
 * the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexIpsiPanel : MeasureControl
    {
        #region Dependency Properties

        private static readonly DependencyProperty IsThresholdProperty =
            DependencyProperty.Register("IsThreshold", typeof(bool), typeof(ReflexIpsiPanel));

        private static readonly DependencyProperty IsDecayProperty =
            DependencyProperty.Register("IsDecay", typeof(bool), typeof(ReflexIpsiPanel));

        #endregion

        public ReflexIpsiPanel()
        {
            InitializeComponent();
            // Reading the property and writing it back stores the current value, the registered
            // default false unless something else set it, as a local value.
            IsThreshold = this.IsThreshold;
        }

        public bool IsThreshold
        {
            get { return (bool)GetValue(IsThresholdProperty); }
            set { SetValue(IsThresholdProperty, value); }
        }

        public bool IsDecay
        {
            get { return (bool)GetValue(IsDecayProperty); }
            set { SetValue(IsDecayProperty, value); }
        }
    }
}
