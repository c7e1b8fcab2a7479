/*
 * Wraps an ABLBGraph in a WinForms measure control and keeps it in step with the selected ear, the
 * symbol provider, the current audiogram and the global symbol size. Callers set SymbolProvider
 * and SelectedEar, then assign Audiograms, which loads the measurement conditions and curves into
 * the graph inside one suspended update. UpdateSymbolSize rescales the graph's symbols from
 * GeneralViewOptions.
 */
using System;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBGraphControl : MeasureFormControl
    {
        protected IAudioDevice audiometer;
        /// <summary>
        /// Graph that does the drawing. It can be replaced through AblbGraph, and it is disposed
        /// with this control only when the printInProgress constructor created it, because only
        /// that constructor registers it in components.
        /// </summary>
        private ABLBGraph ablbGraph;
        private EarStates selectedEar;
        private ISymbolProviderGeneric symbolProvider;
        private ABLBAudiogram ablbAudiogram;
        private System.ComponentModel.IContainer components;

        public ABLBGraph AblbGraph
        {
            get { return ablbGraph; }
            set { ablbGraph = value; }
        }

        private System.Windows.Forms.Panel ablbGraphPanel;

        public ABLBGraphControl()
        {
            ablbGraph = new ABLBGraph();
        }

        public ABLBGraphControl(bool printInProgress)
            : base()
        {
            ablbGraph = new ABLBGraph(printInProgress);
            components = new System.ComponentModel.Container();
            components.Add(ablbGraph);
        }

        public void SetSize(System.Drawing.Point p, System.Drawing.Size s)
        {
            this.ablbGraph.SetBounds(p.X, p.Y, s.Width, s.Height);
            ablbGraph.DrawBackGroundColor();
        }

        public ISymbolProviderGeneric SymbolProvider
        {
            get { return symbolProvider; }
            set
            {
                symbolProvider = value;
                ablbGraph.SymbolProvider = value;
            }
        }

        /// <summary>
        /// The graph's reference side is always set to the other ear: Left gives Right, and any
        /// other value gives Left.
        /// </summary>
        public virtual EarStates SelectedEar
        {
            get { return selectedEar; }
            set
            {
                selectedEar = value;
                ablbGraph.RefSide = selectedEar == EarStates.Left ? EarStates.Right : EarStates.Left;
            }
        }

        public IAudioMeasurement Audiograms
        {
            // Updates are suspended so that the condition, any ear change and the new curves reach
            // the graph together before ResumeUpdate(true). SelectedEar is reassigned only when
            // the side read from the conditions differs, and that reassignment also flips the
            // graph's RefSide.
            set
            {
                ablbAudiogram = value.ABLBAudiogram;
                ablbGraph.SuspendUpdate();
                ablbGraph.MeasCond = value.ABLBAudiogram.MeasCond;
                if (ablbGraph.MeasCond.GetSide() != SelectedEar)
                {
                    SelectedEar = ablbGraph.MeasCond.GetSide();
                }
                ablbGraph.ABLBPoints = ablbAudiogram.Curves;
                ablbGraph.ResumeUpdate(true);
            }
        }

        #region Symbol size
        public void UpdateSymbolSize()
        {
            generelViewOptions_OptionsChanged(this, EventArgs.Empty);
        }

        private void generelViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            var generalViewOptions = GeneralViewOptions.Instance;
            // Scales the base ABLB symbol height by a percentage. For example, a
            // RelativeSymbolSize of 150 gives 1.5 times ABLBGraph.SymbolSizeABLB, and 100 leaves
            // it unchanged.
            this.ablbGraph.SymbolHeightInYUnit = ABLBGraph.SymbolSizeABLB * generalViewOptions.RelativeSymbolSize / 100f;
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// Do not modify the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.ablbGraphPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ablbGraphPanel
            // 
            this.ablbGraphPanel.BackColor = System.Drawing.SystemColors.Window;
            this.ablbGraphPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ablbGraphPanel.Location = new System.Drawing.Point(0, 0);
            this.ablbGraphPanel.Name = "ablbGraphPanel";
            this.ablbGraphPanel.Size = new System.Drawing.Size(692, 552);
            this.ablbGraphPanel.TabIndex = 0;
            // 
            // ABLBGraphControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ablbGraphPanel);
            this.Name = "ABLBGraphControl";
            this.Size = new System.Drawing.Size(692, 552);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
