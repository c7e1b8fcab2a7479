using System.Windows;
using System.Windows.Controls;

namespace NorsaVel.CommonControls.AutoCheckRadioButton
{
    /// <summary>
    /// A radio button that, with AutoCheck off, does not check itself when clicked: the click
    /// still raises Click and runs Command, and the owner sets IsChecked from its state.
    /// </summary>
    public class AutoCheckRadiobutton : RadioButton
    {
        public static readonly DependencyProperty AutoCheckProperty =
            DependencyProperty.Register("AutoCheck", typeof(bool), typeof(AutoCheckRadiobutton), new PropertyMetadata(true));

        public bool AutoCheck
        {
            get { return (bool)GetValue(AutoCheckProperty); }
            set { SetValue(AutoCheckProperty, value); }
        }

        protected override void OnToggle()
        {
            if (AutoCheck)
                base.OnToggle();
        }
    }
}
