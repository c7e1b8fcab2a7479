/*
 * A step curve that splits into separate pieces where the source has gaps. It overrides
 * UpdateStepCurve. As in StepCurveShape, each in-range entry other than -32767 becomes a two-point
 * step clamped to Min_Hz..Max_Hz. Each run of in-range -32767 entries adds a single NaN point
 * between the pieces. An empty cB gives no points at all.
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
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class Graph
    {
        internal class StepPiecewiseCurveShape : StepCurveShape
        {
            /// <summary>
            /// There is no Smoothing parameter; the base passes Smoothing.No.
            /// </summary>
            internal StepPiecewiseCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, live)
            {
            }

            /// <summary>
            /// The body matches the inherited Update. The virtual call reaches this class's
            /// UpdateStepCurve either way.
            /// </summary>
            internal override void Update(FftCurve source)
            {
                var pls = (PolyLineShape)_shape;

                UpdateStepCurve(source, pls, broadbandCorrection, viewSettings.ViewMode);
            }

            protected internal override void UpdateStepCurve(FftCurve source, PolyLineShape pls, int broadbandCorrection, ViewMode viewMode)
            {
                pls.Points.Clear();

                var points = new List<PointF>(2 * CurveTypes.R2Length(source.Resolution));
                // An empty cB skips the loop, leaving the cleared polyline empty.
                if (source.cB.IsEmpty == false)
                {
                    // True while the last point added was a NaN marker, so consecutive -32767
                    // bands add only one.
                    bool NaNMarked = false;
                    foreach (Enum r in Enum.GetValues(CurveTypes.R2Type(source.Resolution)))
                    {
                        // The range check wraps both branches, unlike in
                        // SmoothPiecewiseCurveShape. Out-of-range -32767 bands never add a marker,
                        // and out-of-range bands do not reset NaNMarked.
                        if ((CurveTypes.Rx2Frequency(r) >= Min_Hz) && (CurveTypes.Rx2Frequency(r) <= Max_Hz))
                        {
                            if (source.cB[r] != -32767)
                            {
                                var crossFrequencies = CurveTypes.Rx2CrossFrequencies(r);
                                var p1 = new PointF((float)(crossFrequencies.First < Min_Hz ? Min_Hz : crossFrequencies.First), (float)source.cB[r]);
                                var p2 = new PointF((float)(crossFrequencies.Last > Max_Hz ? Max_Hz : crossFrequencies.Last), (float)source.cB[r]);

                                if ((ViewMode)viewMode == ViewMode.Rx2 && source.Resolution == CurveTypes.Resolution.r161)
                                {
                                    p1.Y += broadbandCorrection;
                                    p2.Y += broadbandCorrection;
                                }
                                points.Add(p1);
                                points.Add(p2);
                                // Resetting the flag lets the next gap add its own marker. For
                                // example, value, -32767, -32767, value, -32767 gives step, NaN,
                                // step, NaN.
                                NaNMarked = false;
                                continue;
                            }
                            else if (!NaNMarked)
                            {
                                // One NaN point stands in for the whole run of -32767 bands.
                                PointF point = new PointF();
                                point.X = float.NaN;
                                point.Y = float.NaN;
                                points.Add(point);
                                NaNMarked = true;
                                continue;
                            }
                        }
                    }
                }
                // The collected points replace the cleared ones in one call.
                pls.Points.AddRange(points);
            }
        }
    }
}
