/*
 * A curve drawn as a polyline through frequency/cB points, rebuilt from an FftCurve on each
 * Update. Both constructors forward to CurveShape: the first fixes smoothing to Smoothing.Yes and
 * the second lets the caller choose. Update hands the work to UpdatePointCurve, which subclasses
 * can override to change how the points are built.
 */
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    using FftCurve = BriteMex.Modules.FftCurve.Interface.Curve;
    using BriteMex.BaseGraph;
    using BriteMex.Data.Rem_200;
    using BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Modules.FftCurve.Interface.CurveType;
    using BriteMex.Plugin.Rem;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Utility;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using BriteMex.Plugin.Rem.Data.Configuration;

    public partial class Graph
    {
        internal class SmoothCurveShape : CurveShape
        {
            /// <summary>
            /// Shorthand for a smoothed curve. live defaults to false and is passed on to the base.
            /// </summary>
            internal SmoothCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, Smoothing.Yes, live)
            {
            }
            internal SmoothCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, Smoothing smoothing, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, smoothing, live)
            {
            }

            /// <summary>
            /// Rebuilds the polyline from source, using the current view mode.
            /// </summary>
            internal override void Update(FftCurve source)
            {
                // A null source leaves the existing points as they are; they are not cleared.
                if (source == null)
                {
                    return;
                }

                // Update relies on _shape being a PolyLineShape, and the cast throws
                // InvalidCastException otherwise.
                var pls = (PolyLineShape)_shape;
                // The view mode is read from viewSettings at call time, so a view change only
                // shows after the next Update.
                UpdatePointCurve(source, pls, broadbandCorrection, viewSettings.ViewMode);
            }
        }
    }
}
