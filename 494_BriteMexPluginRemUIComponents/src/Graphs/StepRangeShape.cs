/*
 * A filled band between a low and a high curve, drawn as steps. For each band in Min_Hz..Max_Hz
 * where neither curve is -32767, Update adds two upper points at the high value and two lower
 * points at the low value, spanning the band's clamped cross frequencies. The upper points run
 * left to right and the lower points are reversed, so the polygon goes along the top and back
 * along the bottom. The shape is built with Smoothing.No.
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
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class Graph
    {
        internal class StepRangeShape : RangeShape
        {
            /// <summary>
            /// Passes Smoothing.No to RangeShape, so the step corners stay sharp.
            /// </summary>
            internal StepRangeShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid, Brush brush, 
                ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid, brush, viewSettings, 
                broadbandCorrection, Smoothing.No, live)
            {
            }

            /// <summary>
            /// Rebuilds the stepped band outline from the two curves.
            /// </summary>
            protected internal override void Update(FftCurve low, FftCurve high)
            {
                // Mismatched resolutions throw ArgumentException before the old points are
                // cleared.
                if (low.Resolution != high.Resolution)
                {
                    throw new ArgumentException("'low' and 'high' argument must have same resolution");
                }

                FillPolygonShape fillPolygonShape = (FillPolygonShape)_shape;
                fillPolygonShape.Points.Clear();

                // Two points per band on each edge.
                var upperPoints = new List<PointF>(2 * CurveTypes.R2Length(low.Resolution));
                var lowerPoints = new List<PointF>(2 * CurveTypes.R2Length(low.Resolution));
                foreach (Enum r2 in Enum.GetValues(CurveTypes.R2Type(low.Resolution)))
                {
                    // The range and both values are checked together. A band missing from either
                    // curve is dropped, and the outline joins straight across the gap.
                    if ((CurveTypes.Rx2Frequency(r2) >= Min_Hz) && (CurveTypes.Rx2Frequency(r2) <= Max_Hz) &&
                        (high.cB[r2] != -32767) && (low.cB[r2] != -32767))
                    {
                        var crossFrequencies = CurveTypes.Rx2CrossFrequencies(r2);

                        // The upper and lower pairs share the same clamped X values, so the two
                        // edges line up band by band.
                        var upper0 = new PointF((float)(crossFrequencies.First < Min_Hz ? Min_Hz : crossFrequencies.First), (float)high.cB[r2]);
                        var upper1 = new PointF((float)(crossFrequencies.Last > Max_Hz ? Max_Hz : crossFrequencies.Last), (float)high.cB[r2]);
                        var lower0 = new PointF((float)(crossFrequencies.First < Min_Hz ? Min_Hz : crossFrequencies.First), (float)low.cB[r2]);
                        var lower1 = new PointF((float)(crossFrequencies.Last > Max_Hz ? Max_Hz : crossFrequencies.Last), (float)low.cB[r2]);

                        // All four corners are shifted together, so the band keeps its height. For
                        // example, 60/40 with a correction of 3 becomes 63/43.
                        if ((ViewMode)viewSettings.ViewMode == ViewMode.Rx2 && low.Resolution == CurveTypes.Resolution.r161)
                        {
                            upper0.Y += broadbandCorrection;
                            upper1.Y += broadbandCorrection;
                            lower0.Y += broadbandCorrection;
                            lower1.Y += broadbandCorrection;
                        }

                        upperPoints.Add(upper0);
                        upperPoints.Add(upper1);
                        lowerPoints.Add(lower0);
                        lowerPoints.Add(lower1);
                    }
                }

                // After the reversal, the lower list runs from the last band's lower1 back to the
                // first band's lower0. One band gives upper0, upper1, lower1, lower0, which is a
                // rectangle.
                lowerPoints.Reverse();
                fillPolygonShape.Points.AddRange(upperPoints);
                fillPolygonShape.Points.AddRange(lowerPoints);
                return;
            }
        }
    }
}
