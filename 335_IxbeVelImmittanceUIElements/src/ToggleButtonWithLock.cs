using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// A <see cref="ToggleButton"/> that can be locked to prevent
    /// the toggle behavior. This means that the <see cref="ToggleButtonWithLock"/>
    /// can be locked in the IsChecked = true situation.
    /// 
    /// To do so, use the <see cref="IsLocked"/> property.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class ToggleButtonWithLock : ToggleButton
    {
        #region Properties and Fields

        /// <summary>
        /// The key is registered as "IsLocked" to match the CLR wrapper below.
        /// </summary>
        private static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register("IsLocked", typeof(bool), typeof(ToggleButtonWithLock));

        /// <summary>
        /// Determines whether the ToggleButton is locked or not.
        /// If it is, the IsChecked value will not change when the Button is toggled.
        /// </summary>
        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        #endregion Properties and Fields

        protected override void OnToggle()
        {
            // When locked, clicks and keyboard toggles leave IsChecked unchanged, while code can
            // still set it directly.
            if (!IsLocked)
                base.OnToggle();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (IsLocked)
            {
                // Marking the preview handled stops mouse press handling, including focus and the
                // pressed look, while the button is locked.
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseDown(e);
        }
    }
}
