using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Ear = IxbeVel.Pmm.Interface.Ear;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Abstract class defines behaviour of Audiogram overlay
    /// </summary>
    public abstract class AudiogramOverlay
    {
        #region Protected

        /// <summary>
        /// Gets target ear
        /// </summary>
        /// <param name="ear"></param>
        /// <returns></returns>
        protected Ears GetTargetEar(Ear ear)
        {
            // The mapping is crossed: Ear.Left gives Ears.Right and Ear.Right gives Ears.Left. Any
            // other value, including a binaural or unset one, throws.
            Ears targetEar;
            switch (ear)
            {
                case Ear.Left:
                    targetEar = Ears.Right;
                    break;
                case Ear.Right:
                    targetEar = Ears.Left;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return targetEar;
        }

        /// <summary>
        /// Get Error message layer
        /// </summary>
        /// <param name="scale">current scale HL/SPL</param>
        /// <returns>IGraphLayer</returns>
        protected IGraphLayer GetErrorMessageLayer(Scale scale)
        {
            // The note is placed at 125 on the frequency axis and 10 on the level axis, in red,
            // with a symbol size of 165, so it sits as a banner at the low-frequency end of the
            // graph.
            TextShape textShape = new TextShape();
            XamlSymbolViewModel symbolViewModel = new XamlSymbolViewModel(
                $"Note: Information that is originally in dB {scale} is not shown",
                new SolidColorBrush(Colors.Red), 165);
            PmmSymbol textSymbol = new PmmSymbol(125, 10, symbolViewModel);
            textShape.SetSymbols(new List<ISymbol> { textSymbol });

            return textShape;
        }

        /// <summary>
        /// Returns true is data point contain valid data
        /// </summary>
        /// <param name="p">TonePoint</param>
        /// <returns>boolean</returns>
        protected bool IsDataPointWithData(TonePoint p)
        {
            // A point counts only when the point and its intensity are non-null and the level is
            // not NaN; NaN marks a frequency that has no measurement.
            return p != null && p.Intensity != null && !Double.IsNaN(p.Intensity.Level);
        }

        /// <summary>
        /// Convert hl points in to curve points
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        protected IEnumerable<CurvePoint> ToCurvePoints(double frequency, double level)
        {

            return new List<CurvePoint>
            {
                new CurvePoint(frequency, level)
            };
        }

        /// <summary>
        /// Convert hl points in to curve points
        /// </summary>
        /// <param name="points">Hl Points</param>
        /// <returns>List of CurvePoint</returns>
        protected IEnumerable<CurvePoint> ToCurvePoints(IHlPoints points)
        {
            // Null in gives null out, not an empty list, so callers can tell "no points" from
            // "empty points".
            if (points == null)
            {
                return null;
            }

            List<CurvePoint> curvePoints = new List<CurvePoint>();
            foreach (HlPoint p in points)
            {
                curvePoints.Add(new CurvePoint(p.Frequency, p.HlIntensity));
            }

            return curvePoints;
        }

        /// <summary>
        /// Convert hl points in to curve points
        /// </summary>
        /// <param name="symbolPoints">Hl Points with symbol</param>
        /// <returns>List of CurvePoint</returns>
        protected IEnumerable<CurvePoint> ToCurvePoints(ISymbolPoints symbolPoints)
        {
            // Unlike the IHlPoints overload, this one has no null check, so a null collection
            // throws when enumerated.
            List<CurvePoint> curvePoints = new List<CurvePoint>();
            foreach (SymbolPoint p in symbolPoints)
            {
                curvePoints.Add(new CurvePoint(p.Point.Frequency, p.Point.HlIntensity));
            }

            return curvePoints;
        }

        /// <summary>
        /// Get A ISymbolPoints list containing a collection of hl points with symbol
        /// </summary>
        /// <param name="symbolPoints">list containing the hl points with symbol</param>
        /// <param name="curvePoints">list containing the converted curve points</param>
        /// <returns>ISymbolPoints</returns>
        protected ISymbolPoints GetConvertedSymbolPoints(ISymbolPoints symbolPoints, IEnumerable<CurvePoint> curvePoints)
        {
            SymbolPointsHelper convertedSymbolPoints = new SymbolPointsHelper();

            // Curve points are matched to symbol points by position, so the converted list must
            // keep the input order and must not be longer than symbolPoints, or indexing throws.
            int i = 0;
            foreach (CurvePoint cp in curvePoints)
            {
                SymbolPoint sp = new SymbolPoint(new HlPoint(cp.Frequency,cp.Level), symbolPoints[i].Symbol);
                convertedSymbolPoints.Add(sp);
                i++;
            }

            return convertedSymbolPoints;
        }

        class SymbolPointsHelper : List<SymbolPoint>, ISymbolPoints
        {
            /// <summary>
            /// Clone returns a new instance holding the same points.
            /// </summary>
            public object Clone()
            {
                var clone = new SymbolPointsHelper();
                clone.AddRange(this);
                return clone;
            }
        }
        
        #endregion
    }
}
