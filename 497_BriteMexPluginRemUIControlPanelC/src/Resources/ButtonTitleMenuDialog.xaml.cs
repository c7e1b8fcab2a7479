/*
 * A menu item that holds an editable button title and announces when the user confirms it.
 * ButtonTitle is a dependency property the XAML binds to through the control's own DataContext.
 * Pressing Return in the title textbox raises TitleChanged.
 */
using System;
using BriteMex.GuiTools.WpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using BriteMex.GuiTools;
using System.Windows.Threading;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// Represent the a window where user may enter a curve title.
    /// </summary>
    public partial class ButtonTitleMenuDialog : MenuItem
    {
        #region Event

        public event EventHandler TitleChanged;

        #endregion

        #region Constructor

        public ButtonTitleMenuDialog()
            : base()
        {
            InitializeComponent();
            // Self as DataContext lets the XAML textbox bind to ButtonTitle without a named
            // source.
            this.DataContext = this;
        }
        #endregion

        #region Properties

        public static readonly DependencyProperty ButtonTitleProperty = DependencyProperty.Register("ButtonTitle", typeof(string), typeof(ButtonTitleMenuDialog), new UIPropertyMetadata(""));
        public string ButtonTitle
        {

            get { return (string)GetValue(ButtonTitleProperty); }
            set { SetValue(ButtonTitleProperty, value); }
        }
        #endregion

        #region Event hanling methods

        private void buttonTitleTextbox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Return key raises the event, and the key event is not marked handled, so it
            // continues to route.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (TitleChanged != null)
                {
                    // Declared as a plain EventHandler but passed RoutedEventArgs, which
                    // subscribers receive typed as EventArgs.
                    TitleChanged(this, new RoutedEventArgs());
                }
            }
        }
        #endregion

    }
}
