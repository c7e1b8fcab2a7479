/*
 * Abstract base for overlays that plot a fixed number of speech points. It allocates a frequency
 * array and one level array per view scale, each sized to the constructor's point count, and
 * leaves drawing to the subclass's Update, which Show calls. Dispose drops the arrays, and the
 * finalizer calls Dispose.
 */
using System.Collections.Generic;
using BriteMex.BaseGraph;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal abstract class SpeechFigureOverlay : Graph.Overlay
    {
        /// <summary>
        /// Frequency of each point; the array holds pointCount entries.
        /// </summary>
        protected int[] Hz_;
        /// <summary>
        /// Level arrays keyed by view scale. Only DbSPL and DbHL are present, so looking up any
        /// other GraphType throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<GraphType, int[]> y_;

        internal FittingDetailsSettings fittingDetails;


        public SpeechFigureOverlay(Graph parent, CurveShapeType shapeType, int pointCount, GuiColors guiColors, ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            this.Hz_ = new int[pointCount];
            this.y_ = new Dictionary<GraphType, int[]>
            {
                { GraphType.DbSPL, new int[pointCount]},
                {GraphType.DbHL, new int[pointCount]}
            };
        }

        ~SpeechFigureOverlay()
        {
            this.Dispose();
        }

        public override void Dispose()
        {
            // After Dispose both arrays are null, so Update must not run on a disposed overlay.
            this.Hz_ = null;
            this.y_ = null;
        }

        protected override void _Show()
        {
            this.Update();
        }

        public abstract void Update();

        public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
        {
            this.fittingDetails = fittingDetails;
        }
    }
}
