/*
 * A step curve that chooses its drawing by source resolution. Audiometric-only curves, as judged
 * by SmoothOrLineCurveShape.IsAudiometricOnly, are drawn as plain points through UpdatePointCurve.
 * r1863 curves use the inherited step logic. r161 curves are drawn as steps on the r1863 band
 * grid, with each band taking an r161 value. A source of any other resolution leaves the existing
 * points unchanged. The shape is created with Smoothing.No.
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
        internal class StepOrLineCurveShape : StepCurveShape
        {
            internal StepOrLineCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, live)
            {
            }

            /// <summary>
            /// Chooses one of three drawing paths. The audiometric test runs first, and since it
            /// returns false for r1863, its order matters only for r161.
            /// </summary>
            internal override void Update(FftCurve source)
            {
                var pls = (PolyLineShape)_shape;
                if (SmoothOrLineCurveShape.IsAudiometricOnly(source))
                {
                    UpdatePointCurve(source, pls, broadbandCorrection, viewSettings.ViewMode);
                    return;
                }

                if (source.Resolution == CurveTypes.Resolution.r1863)
                {
                    // This goes through StepCurveShape.Update and so through the virtual
                    // UpdateStepCurve.
                    base.Update(source);
                    return;
                }

                // No branch clears the polyline for other resolutions, so the previous points
                // remain.
                if (source.Resolution == CurveTypes.Resolution.r161)
                {
                    UpdateR161(source, pls, broadbandCorrection, viewSettings.ViewMode);
                }
            }

            /// <summary>
            /// Static, and it reads and writes only its arguments.
            /// </summary>
            internal static void UpdateR161(FftCurve source, PolyLineShape pls, int broadbandCorrection, ViewMode viewMode)
            {
                pls.Points.Clear();

                // The capacity and the loop follow r1863, not the source's resolution, so r161
                // data gets the r1863 band edges.
                var points = new List<PointF>(2 * CurveTypes.R2Length(CurveTypes.Resolution.r1863));
                foreach (Enum r in Enum.GetValues(CurveTypes.R2Type(CurveTypes.Resolution.r1863)))
                {
                    // The 'r1863' will not be clipped, so We need to check the frequency bound for 'r1863'.
                    if ((CurveTypes.Rx2Frequency(r) >= Min_Hz) && (CurveTypes.Rx2Frequency(r) <= Max_Hz))
                    {
                        // Each r1863 band is turned into a frequency, and FrequencytoR161 then
                        // picks the r161 entry that supplies its value.
                        var cB = source.cB[CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency((CurveTypes.R21)r))];

                        if (cB != -32767)
                        {
                            var crossFrequencies = CurveTypes.Rx2CrossFrequencies(r);
                            var p1 = new PointF((float)(crossFrequencies.First < Min_Hz ? Min_Hz : crossFrequencies.First), (float)cB);
                            var p2 = new PointF((float)(crossFrequencies.Last > Max_Hz ? Max_Hz : crossFrequencies.Last), (float)cB);
                            // When called from Update the resolution is always r161, so in Rx2
                            // view the correction is always added.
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
                pls.Points.AddRange(points);
            }
        }
    }
}
