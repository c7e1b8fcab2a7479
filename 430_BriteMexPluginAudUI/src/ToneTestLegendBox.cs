using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The legend box of the tone view (shown when the tone view options ask for the legend): the
    /// masked legend (plain, unmasked and masked symbols of both ears) in a box of the tone view's
    /// box panel. The legend follows the symbol options itself (MaskedLegendBox.Init).
    /// </summary>
    public class ToneTestLegendBox : UserViewBox, IPrintable
    {
        private readonly MaskedLegendBox legend;

        public ToneTestLegendBox(IPluginConfiguration pluginConfiguration)
        {
            this.type_ = BoxType.Info;
            this.priority_ = 5;
            this.Name = "ToneTestLegendBox";
            legend = new MaskedLegendBox();
            this.Size = legend.Size;
            legend.Dock = DockStyle.Fill;
            this.Controls.Add(legend);
            legend.Init(pluginConfiguration);
        }

        /// <summary>Paints the box for a print (431's legend, which then captures it with its symbols).</summary>
        public void Draw(PaintEventArgs pe)
        {
            OnPaint(pe);
        }
    }
}
