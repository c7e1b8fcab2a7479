/*
 * A toggle button whose click result can be pinned. After the normal toggle, the CheckFreeze
 * setting may force IsChecked back to true or false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BriteMex.Plugin.Aud.UI
{
    public class ToggleButtonWithCheckFreeze : ToggleButton 
    {
        /// <summary>
        /// Defaults to NoFreeze, which leaves ordinary toggling unchanged.
        /// </summary>
        public static readonly DependencyProperty CheckFreezeProperty = DependencyProperty.Register(
            "CheckFreeze",
            typeof(FreezeStatus),
            typeof(ToggleButtonWithCheckFreeze),
            new PropertyMetadata(FreezeStatus.NoFreeze));

        public FreezeStatus CheckFreeze
        {
            get { return (FreezeStatus)this.GetValue(CheckFreezeProperty); }
            set { SetValue(CheckFreezeProperty, value); }
        }

        /// <summary>
        /// base.OnToggle flips IsChecked first, and the switch then overrides it. Example: clicking
        /// a checked button set to FreezeToChecked makes the base set false, then the switch sets
        /// true again, so Unchecked and then Checked can both fire. NoFreeze and FreezeToXor keep
        /// the base result.
        /// </summary>
        protected override void OnToggle()
        {
            base.OnToggle();

            // over ride standard behaviour of check/uncheck
            switch(CheckFreeze)
            {
                case FreezeStatus.FreezeToXor:
                    break;

                case FreezeStatus.FreezeToChecked:
                    IsChecked = true;
                    break;

                case FreezeStatus.FreezeToUnchecked:
                    IsChecked = false;
                    break;
            }
        }

    }
}
