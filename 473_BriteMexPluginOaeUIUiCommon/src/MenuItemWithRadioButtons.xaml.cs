/*
 * Defines a WPF menu item subclass whose visual content is built from its paired XAML markup when
 * constructed.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaktionslogik für MenuItemWithRadioButton.xaml
    /// </summary>
    public partial class MenuItemWithRadioButton : MenuItem
    {
        public MenuItemWithRadioButton()
        {
            // Loads the paired XAML markup, so named child elements exist only after this call.
            InitializeComponent();
        }

        private void MenuItemWithRadioButtons_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
