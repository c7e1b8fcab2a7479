using System;
using System.Windows.Forms;

using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The view of the ABLB test modality: the loudness balance graph of the tested ear against the
    /// reference ear (ABLBGraphControl), filling the view. The process sets the selected ear and the
    /// audiograms; the IView members this view has no use for are empty, as in the MLD and SISI
    /// views.
    /// </summary>
    public class ABLBView : SelectableUserControlNoDlgKeys, IView
    {
        private readonly ABLBGraphControl ablbGraphControl;

        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        /// <summary>
        /// The test modality passes its service and itself; the view needs neither yet, as the
        /// process gives it the ear and the audiograms.
        /// </summary>
        public ABLBView(AudService service, ABLBTestModality testModality)
        {
            SuspendLayout();
            ablbGraphControl = new ABLBGraphControl();
            // The graph control holds the graph and its rules (reference side, points, symbol
            // size); the graph itself is what the view shows.
            ablbGraphControl.AblbGraph.Dock = DockStyle.Fill;
            ablbGraphControl.AblbGraph.BackColor = BackColor;
            Controls.Add(ablbGraphControl.AblbGraph);
            Name = "ABLBView";
            ResumeLayout(false);
        }

        public ISymbolProviderGeneric SymbolProvider
        {
            get { return ablbGraphControl.SymbolProvider; }
            set { ablbGraphControl.SymbolProvider = value; }
        }

        /// <summary>
        /// The tested ear; the graph takes the other ear as reference.
        /// </summary>
        public EarStates SelectedEar
        {
            get { return ablbGraphControl.SelectedEar; }
            set { ablbGraphControl.SelectedEar = value; }
        }

        /// <summary>
        /// Shows the ABLB audiogram of the measurement.
        /// </summary>
        public IAudioMeasurement Audiograms
        {
            set { ablbGraphControl.Audiograms = value; }
        }

        public string Notes
        {
            get { return string.Empty; }
            set { }
        }

        public string NotesPrefix
        {
            get { return string.Empty; }
            set { }
        }

        public void SetPta(PtaInfo ptaInfo)
        {
        }

        public void SetCptAma(int cptAmaLeft, int cptAmaRight)
        {
        }

        public void SetSii(int siiLeft, int siiRight)
        {
        }

        public void Activate(bool activate)
        {
        }

        public void OpenGraphContextMenu(GraphContextMenuMode menuMode)
        {
        }

        /// <summary>
        /// The symbol size follows the general view options.
        /// </summary>
        public void UpdateView(IConfiguration config)
        {
            ablbGraphControl.UpdateSymbolSize();
        }

        /// <summary>
        /// The graph shows stored points only; the current settings change nothing on it.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ablbGraphControl.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
