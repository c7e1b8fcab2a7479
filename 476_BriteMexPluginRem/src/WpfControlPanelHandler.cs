/*
 * Wraps a WPF control in a Windows Forms panel so it can sit in a WinForms layout. Key-down events
 * from the WPF control are passed to the panel, and help requests on the panel open help using a
 * stored keyword. GetWpfControlPanel sets that keyword, overwriting any value given through
 * HelpKeyword.
 */
namespace BriteMex.Plugin.Rem
{
    using BriteMex.GuiTools;
    using BriteMex.Utility;
    using BriteMex.Plugin.Rem.UI.Process;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Media;

    public class WpfControlPanelHandler
    {
        private string helpKeyword;

        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        public WpfControlPanelHandler()
        {
            ;
        }

        public Control GetWpfControlPanel(System.Windows.Controls.Control wpfControlPanel, string helpKeyword)
        {
            // Kept so ControlPanel_HelpRequested later shows help for this keyword.
            this.helpKeyword = helpKeyword;

            // Display mode lays out WPF text with GDI-compatible metrics.
            TextOptions.SetTextFormattingMode(wpfControlPanel, TextFormattingMode.Display);

            // Wrap in PublicProcessKeyPreviewPanel, which receives the key presses of the WPF control panel
            Control remControlPanel = new PublicProcessKeyPreviewPanel();
            remControlPanel.HelpRequested += new HelpEventHandler(ControlPanel_HelpRequested);

            ElementHostEx elementHost = new ElementHostEx((PublicProcessKeyPreviewPanel)remControlPanel)
            {
                Dock = DockStyle.Fill,
                Child = wpfControlPanel,
                Text = "ElementHostControlPanel"
            };

            remControlPanel.Controls.Add(elementHost);
            remControlPanel.Text = "controlPanel";
            // Forwards each key-down raised inside the WPF control to the panel's
            // PublicProcessKeyDown.
            wpfControlPanel.AddHandler(Keyboard.KeyDownEvent, new System.Windows.Input.KeyEventHandler(((PublicProcessKeyPreviewPanel)remControlPanel).PublicProcessKeyDown));

            return remControlPanel;
        }


        protected virtual void ControlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Uses whatever HelpKeyword holds at request time.
            HelpLogger.ShowHelp(ToString(), LogicSingleton.GetHelpNamespace(), HelpKeyword, hlpevent);
        }
     }
}
