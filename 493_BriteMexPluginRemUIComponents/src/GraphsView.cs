/*
 * Lays out a set of per-ear graph controls in one panel and draws them. The constructor builds one
 * primary graph per ear and, when asked, a lower graph per ear in delta view. It routes each
 * graph's double-click to the panel's own DoubleClick event, tagged with that graph's row. Row
 * order, viewed ears and on-top mode are panel state; every setter that changes them calls
 * PerformLayout, whose OnLayout places each graph through Places. Draw reuses Places to render the
 * graphs into any area, scaling each one from its current on-screen size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Components.Graphs;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The graphs of a REM view: one graph per ear, placed side by side as the REM view settings'
    /// DualGraphView says (right ear first for RightLeft). Views with two graph rows (hasLowerGraphs)
    /// get a second graph per ear below; SetPrimaryGraphs says which row is the upper one.
    /// </summary>
    public class GraphsView : Panel
    {
        /// <summary>
        /// After the constructor this always holds a graph for every ear in Types.EarValues.
        /// </summary>
        private readonly Dictionary<Ear, Graph> primaryGraphs = new Dictionary<Ear, Graph>();
        /// <summary>
        /// Stays empty unless hasLowerGraphs is set; its Count alone decides whether Places lays
        /// out one row or two.
        /// </summary>
        private readonly Dictionary<Ear, Graph> lowerGraphs = new Dictionary<Ear, Graph>();
        private readonly RemView remViewSettings;
        /// <summary>
        /// The primary row is on top until SetPrimaryGraphs says otherwise.
        /// </summary>
        private GraphLocation primaryLocation = GraphLocation.Higher;
        /// <summary>
        /// Both ears are shown until SetViewEars narrows the view.
        /// </summary>
        private EarStates viewEars = EarStates.Both;

        /// <summary>
        /// This hides Control.DoubleClick, so handlers attached through a Control-typed reference
        /// go to the base event and never see these graph double-clicks. The args carry the row of
        /// the graph that was clicked.
        /// </summary>
        public new event EventHandler<Plugin.EventArgs<GraphLocation>> DoubleClick;

        public GraphsView(TestModality testModality, TestType testType, Configuration configuration, ICommonView viewSettings,
            IAudiogramData audiogramData, RuntimeState runtimeState, int numberOfCurves, bool hasLowerGraphs, Control owner,
            string debugString, TubeNormativeArea tubeNormativeArea)
        {
            remViewSettings = configuration.RemViewSettings;
            // Layout is suspended so that each Controls.Add does not trigger its own layout pass;
            // ResumeLayout below does one pass for all graphs.
            SuspendLayout();
            foreach (Ear ear in Types.EarValues)
            {
                // Any null along the chain (no audiogram data, or no data for this modality)
                // passes a null audiogram to the graph instead of throwing.
                IAudiogramCurveSet audiogram = audiogramData?[testModality]?[ear == Ear.Left ? EarStates.Left : EarStates.Right];
                // The lambda captures the current ear and audiogram, and each call captures its
                // own location, so every graph reports its own row on double-click.
                Func<GraphLocation, Graph> create = location =>
                {
                    var graph = new Graph(testModality, testType, ear, remViewSettings, configuration.RemMeasurementSettings, viewSettings,
                        configuration.ReadOnly, audiogram, configuration.SeverityBands, configuration.RemMeasurementSettings.FittingDetails,
                        false, debugString);
                    // The event is raised with this panel as sender, not the inner graph.
                    graph.DoubleClick += (s, e) => DoubleClick?.Invoke(this, new Plugin.EventArgs<GraphLocation>(location));
                    Controls.Add(graph);
                    return graph;
                };
                primaryGraphs[ear] = create(GraphLocation.Higher);
                if (hasLowerGraphs)
                {
                    lowerGraphs[ear] = create(GraphLocation.Lower);
                    // Lower-row graphs always start in delta view; the DeltaView property below
                    // only switches the primary row.
                    lowerGraphs[ear].DeltaView = true;
                }
            }
            ResumeLayout();
        }

        /// <summary>The (upper row's) graph of an ear.</summary>
        public Graph this[Ear ear] => primaryGraphs[ear];

        /// <summary>Shows the difference (delta) curves in the primary graphs.</summary>
        public bool DeltaView
        {
            // The getter reads only the left primary graph; the setter keeps both primaries equal,
            // so this reflects both.
            get => primaryGraphs[Ear.Left].DeltaView;
            set
            {
                foreach (Graph graph in primaryGraphs.Values)
                    graph.DeltaView = value;
            }
        }

        public void OnTopMode(bool newOnTopModeStatus)
        {
            // Unlike DeltaView, on-top mode reaches both rows, and the relayout afterwards lets
            // the graphs' new mode take effect in their places.
            foreach (Graph graph in AllGraphs())
                graph.IsOnTopMode = newOnTopModeStatus;
            PerformLayout();
        }

        public void SetPrimaryGraphs(GraphLocation primaryGraphs)
        {
            // Inside this method the parameter name hides the primaryGraphs dictionary field; only
            // the row choice is stored, and the relayout swaps the rows' vertical places.
            primaryLocation = primaryGraphs;
            PerformLayout();
        }

        public void UpdateSpeechBananaOverlay(IToneAudiogramCurve speechBanana, Ear ear)
        {
            // Both rows of the ear get the same banana data.
            foreach (Graph graph in GraphsOf(ear))
                graph.UpdateSpeechBananaOverlayData(speechBanana);
        }

        public void UpdateSpeechLetterOverlay(ISymbolPoints speechLetters, Ear ear)
        {
            foreach (Graph graph in GraphsOf(ear))
                graph.UpdateSpeechLetterOverlayData(speechLetters);
        }

        /// <summary>Shows the graphs of the viewed ear(s) only.</summary>
        public bool Viewed(Ear ear) => viewEars == EarStates.Both || viewEars == (ear == Ear.Left ? EarStates.Left : EarStates.Right);

        public void SetViewEars(EarStates ears)
        {
            // The field must be set before the loop because Viewed reads it. For example, with
            // Left only, the right graphs are hidden and the relayout gives the left graphs the
            // full width.
            viewEars = ears;
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in GraphsOf(ear))
                    graph.Visible = Viewed(ear);
            PerformLayout();
        }


        /// <summary>The graphs (both rows) of an ear.</summary>
        public IEnumerable<Graph> GraphsOf(Ear ear)
        {
            // Primary first, then the lower graph when there is one. The sequence is lazy, so it
            // reflects the dictionaries at the time it is enumerated.
            yield return primaryGraphs[ear];
            if (lowerGraphs.ContainsKey(ear))
                yield return lowerGraphs[ear];
        }

        public IEnumerable<Graph> AllGraphs()
        {
            // Graphs come ear by ear in Types.EarValues order, each ear's primary before its lower
            // graph.
            foreach (Ear ear in Types.EarValues)
                foreach (Graph graph in GraphsOf(ear))
                    yield return graph;
        }

        /// <summary>Each graph's place in the given area: ears side by side, rows one above the other.</summary>
        private Dictionary<Graph, Rectangle> Places(Rectangle area)
        {
            var places = new Dictionary<Graph, Rectangle>();
            bool both = Viewed(Ear.Left) && Viewed(Ear.Right);
            // Integer division: for an 801-pixel-wide area showing both ears, each column is 400
            // wide and one pixel stays unused.
            int rows = lowerGraphs.Count > 0 ? 2 : 1, width = both ? area.Width / 2 : area.Width, height = area.Height / rows;
            foreach (Ear ear in Types.EarValues)
            {
                if (!Viewed(ear))
                    continue;
                // A single viewed ear is always placed first, at the left edge. With both ears,
                // the left ear comes first unless DualGraphView is RightLeft. For RightLeft, the
                // left ear gives (true == false), so it is not first and gets x = width; the right
                // ear gives (false == false), so it gets x = 0.
                bool first = !both || (ear == Ear.Left) == (remViewSettings.DualGraphView != DualGraphView.RightLeft);
                int x = area.X + (first ? 0 : width);
                bool primaryOnTop = primaryLocation == GraphLocation.Higher;
                // Example: area 800x600, two rows, both ears, primary row Higher gives width 400
                // and height 300. The primary graph goes at y = 0 and the lower at y = 300; with
                // Lower, they swap.
                places[primaryGraphs[ear]] = new Rectangle(x, area.Y + (rows == 2 && !primaryOnTop ? height : 0), width, height);
                if (rows == 2)
                    places[lowerGraphs[ear]] = new Rectangle(x, area.Y + (primaryOnTop ? height : 0), width, height);
            }
            // When neither ear is viewed the dictionary is empty and nothing gets placed.
            return places;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Hidden graphs get no entry, so they keep their old bounds.
            foreach (var place in Places(ClientRectangle))
                place.Key.Bounds = place.Value;
        }

        /// <summary>Draws every graph into its place of the printed area.</summary>
        public void Draw(PaintEventArgs pe)
        {
            // The clip rectangle serves as the target area, so a print page or any other region
            // gets the same arrangement as the screen.
            foreach (var place in Places(pe.ClipRectangle))
            {
                // Saving and restoring per graph keeps one graph's translate and scale from piling
                // onto the next.
                var state = pe.Graphics.Save();
                pe.Graphics.TranslateTransform(place.Value.X, place.Value.Y);
                // The scale maps the graph's on-screen size onto its target place; for example,
                // 400x300 on screen into a 1000x750 place gives 2.5 on each axis. Math.Max(1, …)
                // keeps a zero-sized graph from dividing by zero.
                pe.Graphics.ScaleTransform(place.Value.Width / (float)Math.Max(1, place.Key.Width), place.Value.Height / (float)Math.Max(1, place.Key.Height));
                // The graph draws in its own coordinates from the origin at its own size, and the
                // transform above moves and stretches that into place.
                place.Key.Draw(new PaintEventArgs(pe.Graphics, new Rectangle(System.Drawing.Point.Empty, place.Key.Size)));
                pe.Graphics.Restore(state);
            }
        }
    }
}
