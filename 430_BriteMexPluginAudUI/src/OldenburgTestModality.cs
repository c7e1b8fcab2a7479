/*
 * Hosts the WPF Oldenburg view inside a Windows Forms control, where it fills the containsView
 * panel, and registers context help for the OLDENBURG test modality.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Die GUI für die Frequenzauswahl im Plugin Oldenburg.
    /// </summary>
    public partial class OldenburgTestModality : SelectableUserControlNoDlgKeys
    {
        private readonly TestModalityHelpProvider testModalityHelpProvider;

        /// <summary>
        /// The WPFHostView of the OldenburgView
        /// </summary>
        public WPFHostView<WpfOldenburgView> OldenburgView
        {
            get { return oldenburgView; }
        }
        private readonly WPFHostView<WpfOldenburgView> oldenburgView;

        /// <summary>
        /// Erzeugt eine neue Instanz
        /// </summary>
        public OldenburgTestModality(IConfiguration config, IAudioDevice audiometer)
        {
          InitializeComponent();

          // Runs after InitializeComponent, which turns on AutoScroll, so the minimum scroll size
          // follows the DPI scaling.
          AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();
          
          // The audiometer and the configuration are passed straight on to the hosted view, which
          // fills its panel.
          oldenburgView = new WPFHostView<WpfOldenburgView>(audiometer,  config) {Dock = DockStyle.Fill };
          containsView.Controls.Add(oldenburgView);

          testModalityHelpProvider = new TestModalityHelpProvider(this, TM.OLDENBURG, audiometer);
          testModalityHelpProvider.SetHelp(Controls);
        }
    }
}
