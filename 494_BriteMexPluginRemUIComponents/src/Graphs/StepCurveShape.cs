/*
 * A curve drawn as flat steps, without smoothing. For each band within Min_Hz..Max_Hz whose value
 * is not -32767, UpdateStepCurve adds two points at the same cB value: one at the band's first
 * cross frequency and one at its last, each clamped to the range. The polyline joins the end of
 * one step to the start of the next. UpdateStepCurve is virtual, so subclasses can change how
 * points are built while keeping Update.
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
        internal class StepCurveShape : CurveShape
        {
            /// <summary>
            /// Always passes Smoothing.No, so each step stays flat.
            /// </summary>
            internal StepCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, Smoothing.No, live)
            {
            }

            /// <summary>
            /// Rebuilds the steps using the view mode read from viewSettings at call time.
            /// </summary>
            internal override void Update(FftCurve source)
            {
                var pls = (PolyLineShape)_shape;

                // This is a virtual call, so a subclass override of UpdateStepCurve runs here.
                UpdateStepCurve(source, pls, broadbandCorrection, viewSettings.ViewMode);
            }

            protected internal virtual void UpdateStepCurve(FftCurve source, PolyLineShape pls, int broadbandCorrection, ViewMode viewMode)
            {
                pls.Points.Clear();

                // Two points per band, so the capacity is twice the band count.
                var points = new List<PointF>(2 * CurveTypes.R2Length(source.Resolution));
                foreach (Enum r in Enum.GetValues(CurveTypes.R2Type(source.Resolution)))
                {
                    // Inclusion depends on Rx2Frequency(r). Only the step's cross-frequency edges
                    // are clamped afterwards.
                    if ((CurveTypes.Rx2Frequency(r) >= Min_Hz) && (CurveTypes.Rx2Frequency(r) <= Max_Hz))
                    {
                        if (source.cB[r] != -32767)
                        {
                            var crossFrequencies = CurveTypes.Rx2CrossFrequencies(r);
                            // If First is below Min_Hz, p1 sits at Min_Hz instead, so no step
                            // reaches left of the range. p2 is clamped to Max_Hz in the same way.
                            var p1 = new PointF((float)(crossFrequencies.First < Min_Hz ? Min_Hz : crossFrequencies.First), (float)source.cB[r]);
                            var p2 = new PointF((float)(crossFrequencies.Last > Max_Hz ? Max_Hz : crossFrequencies.Last), (float)source.cB[r]);

                            // The correction is added to both ends only in Rx2 view with r161
                            // data, so the step stays flat.
                            if ((ViewMode)viewMode == ViewMode.Rx2 && source.Resolution == CurveTypes.Resolution.r161)
                            {
                                p1.Y += broadbandCorrection;
                                p2.Y += broadbandCorrection;
                            }
                            points.Add(p1);
                            points.Add(p2);
                        }
                    }
                }
                // Any band that is out of range or equal to -32767 simply adds no step.
                pls.Points.AddRange(points);
            }
        }
    }
}
