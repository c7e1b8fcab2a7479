/*
 * A smoothed curve that switches to straight segments when the source holds values only at the
 * audiometric frequencies. Update sets the polyline's smoothing before each rebuild, so one curve
 * can move between smoothed and unsmoothed as its data changes. The smoothing given to the
 * constructor is kept and used again whenever the source has values beyond those frequencies.
 * IsAudiometricOnly is static and is also called by StepOrLineCurveShape.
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
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Collections.ObjectModel;
    using System.Linq;

    public partial class Graph
    {
        internal class SmoothOrLineCurveShape : SmoothCurveShape
        {
            /// <summary>
            /// This is the smoothing used for curves that are not audiometric-only. It is set once,
            /// in the constructor.
            /// </summary>
            private Smoothing originalSmoothing;
            // the audiometric frequencies (the R11 points, 125 Hz to 8 kHz) among the R161 points
            private  static readonly ReadOnlyCollection<CurveTypes.R161> AudiometricFrequencies =
                new ReadOnlyCollection<CurveTypes.R161>(CurveTypes.r11Values.Values.Select(CurveTypes.FrequencytoR161).ToList());

            /// <summary>
            /// Chains to the other constructor, so originalSmoothing is recorded as Smoothing.Yes.
            /// </summary>
            internal SmoothOrLineCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, bool live = false) : this(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, Smoothing.Yes, live)
            {
            }
            internal SmoothOrLineCurveShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, Smoothing smoothing, bool live = false) : base(shapeType, layers, id, layerid,
                pen, viewSettings, broadbandCorrection, smoothing, live)
            {
                // Must be stored here because DetermineSmoothing falls back to it on every Update.
                originalSmoothing = smoothing;
            }

            /// <summary>
            /// Smoothing is set before base.Update builds the points, so each rebuild is drawn with
            /// the method chosen for the current data.
            /// </summary>
            internal override void Update(FftCurve source)
            {
                ((PolyLineShape)_shape).SmoothingMethod = DetermineSmoothing(source);
                base.Update(source);
            }

            private Smoothing DetermineSmoothing(FftCurve source)
            {
                // For example, an r161 curve holding values only at the audiometric points gives
                // Smoothing.No, while one more value elsewhere brings back originalSmoothing.
                return IsAudiometricOnly(source) ? Smoothing.No : originalSmoothing;
            }
            /// <summary>
            /// Returns true only for r161 curves in which every entry other than -32767 sits at an
            /// audiometric frequency. An r161 curve whose entries are all -32767 also returns true,
            /// because the loop finds nothing to reject.
            /// </summary>
            internal static bool IsAudiometricOnly(FftCurve source)
            {
                if (source.Resolution == CurveTypes.Resolution.r1863)
                {
                    return false;
                }

                // r1863 and every other non-r161 resolution end here with false.
                if (source.Resolution != CurveTypes.Resolution.r161)
                {
                    return false;
                }
                foreach (var r in CurveTypes.r161Values.Keys)
                {
                    // The first value that is not -32767 and sits at a frequency outside
                    // AudiometricFrequencies ends the check with false.
                    if (source.cB[r] != -32767 && !AudiometricFrequencies.Contains(r))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
