using System.Windows;
using System.Windows.Controls;

namespace NorsaVel.CommonControls.AutoCheckCheckBox
{
    /// <summary>
    /// A check box that, with AutoCheck off, does not toggle itself when clicked: the click still
    /// raises Click and runs Command, and the owner sets IsChecked from its state.
    /// </summary>
    public class AutoCheckCheckBox : CheckBox
    {
        public static readonly DependencyProperty AutoCheckProperty =
            DependencyProperty.Register("AutoCheck", typeof(bool), typeof(AutoCheckCheckBox), new PropertyMetadata(true));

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
