/*
 * A smoothed curve that breaks into separate pieces where the source has gaps. It overrides
 * UpdatePointCurve, which SmoothCurveShape.Update calls. Each entry other than -32767 inside
 * Min_Hz..Max_Hz becomes one point, and each run of -32767 entries adds a single NaN point between
 * the pieces. An empty cB leaves the polyline with no points.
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
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using BriteMex.Plugin.Rem.Data.Configuration;

    public partial class Graph
    {
        internal class SmoothPiecewiseCurveShape : SmoothCurveShape
        {
            /// <summary>
            /// Always smoothed. There is no constructor here that takes a Smoothing value.
            /// </summary>
            internal SmoothPiecewiseCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, Smoothing.Yes, live)
            {
            }

            protected internal override void UpdatePointCurve(FftCurve source, PolyLineShape pls, int broadbandCorrection, ViewMode viewMode)
            {
                // Clearing first means an empty cB ends with no points rather than the previous
                // ones.
                pls.Points.Clear();

                var points = new List<PointF>(CurveTypes.R2Length(source.Resolution));
                if (source.cB.IsEmpty == false)
                {
                    // True while the last thing added was a NaN point, so a run of consecutive
                    // -32767 entries adds only one marker.
                    bool NaNMarked = false;
                    foreach (Enum r2 in Enum.GetValues(CurveTypes.R2Type(source.Resolution)))
                    {
                        if (source.cB[r2] != -32767)
                        {
                            System.Drawing.PointF p = new PointF();
                            p.X = (float) CurveTypes.Rx2Frequency(r2);
                            // Skipped frequencies leave NaNMarked unchanged, so they neither add a
                            // gap nor end one.
                            if ((p.X < Min_Hz) || (p.X > Max_Hz)) continue;

                            p.Y = (float)source.cB[r2];
                            // The correction is added only in Rx2 view and only for r161 data. For
                            // example, a cB of 40 with a correction of 3 plots at 43.
                            if ((ViewMode)viewMode == ViewMode.Rx2 && source.Resolution == CurveTypes.Resolution.r161)
                            {
                                p.Y += broadbandCorrection;
                            }
                            points.Add(p);
                            // Resetting the flag lets the next -32767 run add its own marker.
                            NaNMarked = false;
                            continue;
                        }
                        else if (!NaNMarked)
                        {
                            // This branch does not check Min_Hz..Max_Hz, so a -32767 entry outside
                            // the range can also add a marker. A leading run makes NaN the first
                            // point.
                            System.Drawing.PointF p = new PointF();
                            p.X = float.NaN;
                            p.Y =float.NaN;
                            points.Add(p);
                            NaNMarked = true;
                            continue;
                        }
                    }
                }
                // Points are collected first and then added to the polyline in one call.
                pls.Points.AddRange(points);
                return;
            }
        }
    }
}
