/*
 * Renders the ABLB graph of a print page into the paint area. DrawGraph fills a print-mode
 * ABLBGraphControl with the audiogram taken from Data, then borrows its graph. When there is no
 * audiogram, or the control has no graph, it uses an empty ABLBGraph sized to the clip rectangle.
 * DrawToBitmap paints the graph through its IPrintable view, and then both objects are disposed.
 */
using System.Windows.Forms;
using System.Windows.Media;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.Graph;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class ABLBGraphBase : GraphBase
    {

        
        protected AidedCondition AidedCondition {get;set;}

        protected override void DrawGraph(PaintEventArgs e)
        {
            ABLBGraphControl printControl = new ABLBGraphControl(true);
            ABLBGraph graph = null;

            var audioMeasurement = ServiceUtil.GetAudiogramFrom(Data);

            ToneSymbolProvider.Create(PluginConfiguration.SymbolSelection);
            var symbolProvider = SymbolProviderGeneric.Create(PluginConfiguration.SymbolSelection);

            if (audioMeasurement != null)
            {
                printControl.SelectedEar = EarStates.Right;
                printControl.SymbolProvider = symbolProvider;
                printControl.SetSize(new System.Drawing.Point (e.ClipRectangle.X, e.ClipRectangle.Y),
                                     new System.Drawing.Size (e.ClipRectangle.Width, e.ClipRectangle.Height));
                printControl.UpdateSymbolSize();

                // Symbol provider, ear and size are set before Audiograms is assigned, so the
                // graph is built with them already in place.
                printControl.Audiograms = audioMeasurement;

                graph = printControl.AblbGraph;
            }

            // This covers two cases: no audiogram was found, or the control's AblbGraph is null.
            // An empty graph keeps the print area drawn.
            if (graph == null)
            {
                graph = new ABLBGraph(true);
                graph.SetBounds(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
            }

            IPrintable graphPrintable = graph;
            DrawToBitmap(e,graphPrintable);
            // Both objects are disposed only after DrawToBitmap has finished painting.
            graph.Dispose();
            printControl.Dispose();
        }

        public override string OptionsType
        {
            get { return "BriteMex.Plugin.Aud.ABLBTest"; }
        }
    }
}
