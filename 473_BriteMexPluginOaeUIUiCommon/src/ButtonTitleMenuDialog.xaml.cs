/*
 * A menu item that carries an editable title in its ButtonTitle property and raises TitleChanged
 * when the user presses Return in its title text box. The constructor makes the item its own data
 * context, so bindings that take their source from the data context resolve against ButtonTitle.
 * Listeners read the new title from the property after the event fires.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ButtonTitleMenuDialog.xaml
    /// </summary>
    public partial class ButtonTitleMenuDialog : MenuItem
    {
        #region Dependency Properties

        public static readonly DependencyProperty ButtonTitleProperty = DependencyProperty.Register(
            "ButtonTitle",
            typeof(string),
            typeof(ButtonTitleMenuDialog),
            new UIPropertyMetadata(string.Empty));

        #endregion

        #region Events

        public event EventHandler TitleChanged;

        #endregion

        public ButtonTitleMenuDialog()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        #region Properties

        /// <summary> Getter/Setter for the Button title. </summary>
        public string ButtonTitle
        {
            get
            {
                return (string)GetValue(ButtonTitleProperty);
            }

            set
            {
                SetValue(ButtonTitleProperty, value);
            }
        }

        #endregion

        #region Callbacks

        private void buttonTitleTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            // In WPF, Key.Return and Key.Enter are the same value, so either key name matches
            // here. Every other key returns without raising anything.
            if (e.Key == Key.Return)
            {
                if (TitleChanged != null)
                {
                    TitleChanged(this, new RoutedEventArgs());
                }
            }
        }

        #endregion
    }
}
