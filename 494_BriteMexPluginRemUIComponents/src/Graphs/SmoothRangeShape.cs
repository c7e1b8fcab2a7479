/*
 * A filled band between two curves, drawn smoothed. Update takes a low and a high FftCurve of
 * equal resolution and builds an outline from the frequencies where both have values. The upper
 * points run left to right, then the lower points run right to left, so the polygon closes on
 * itself. Frequencies where either curve is -32767, or that fall outside Min_Hz..Max_Hz, are left
 * out, and the band joins straight across them.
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
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Utility;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class Graph
    {
        internal class SmoothRangeShape : RangeShape
        {
            /// <summary>
            /// Always passes Smoothing.Yes to RangeShape.
            /// </summary>
            internal SmoothRangeShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid, Brush brush, 
                ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid, brush, viewSettings, 
                broadbandCorrection, Smoothing.Yes, live)
            {
            }

            /// <summary>
            /// Rebuilds the band outline from the low and high curves.
            /// </summary>
            protected internal override void Update(FftCurve low, FftCurve high)
            {
                // Mismatched resolutions throw ArgumentException before anything is cleared, so
                // the old outline stays as it was.
                if (low.Resolution != high.Resolution)
                {
                    throw new ArgumentException("'low' and 'high' argument must have same resolution");
                }

                FillPolygonShape fillPolygonShape = (FillPolygonShape)_shape;
                fillPolygonShape.Points.Clear();

                // One point per band on each edge.
                var upperPoints = new List<PointF>(CurveTypes.R2Length(low.Resolution));
                var lowerPoints = new List<PointF>(CurveTypes.R2Length(low.Resolution));
                foreach (Enum r2 in Enum.GetValues(CurveTypes.R2Type(low.Resolution)))
                {
                    // A band is used only when both curves have a value other than -32767 there.
                    if ((high.cB[r2] != -32767) && (low.cB[r2] != -32767))
                    {
                        var upper = new PointF((float)CurveTypes.Rx2Frequency(r2), (float)high.cB[r2]);
                        var lower = new PointF((float)CurveTypes.Rx2Frequency(r2), (float)low.cB[r2]);

                        // Both points share the same X, so the four tests reduce to checking one
                        // frequency against Min_Hz and Max_Hz.
                        if ((upper.X < Min_Hz) || (lower.X < Min_Hz) || (upper.X > Max_Hz) || (lower.X > Max_Hz)) continue;

                        // The low curve's resolution decides, and it equals the high curve's by
                        // the check above. For example, high 60 and low 40 with a correction of 3
                        // become 63 and 43.
                        if ((ViewMode)viewSettings.ViewMode == ViewMode.Rx2 && low.Resolution == CurveTypes.Resolution.r161)
                        {
                            upper.Y += broadbandCorrection;
                            lower.Y += broadbandCorrection;
                        }

                        upperPoints.Add(upper);
                        lowerPoints.Add(lower);
                    }
                }
                // Reversing the lower edge makes the outline go forward along the top and back
                // along the bottom. With three bands the order is U1 U2 U3 L3 L2 L1; without the
                // reversal the polygon would cross itself.
                lowerPoints.Reverse();
                fillPolygonShape.Points.AddRange(upperPoints);
                fillPolygonShape.Points.AddRange(lowerPoints);
                return;
            }
        }
    }
}
