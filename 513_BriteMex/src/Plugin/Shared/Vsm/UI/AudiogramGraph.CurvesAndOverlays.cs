/*
 * Draws the audiogram graph's curves and overlays as shapes on baseGraph1. These cover zero and
 * normal reference curves, the unheard area, severity bands, the speech banana and letters, axis
 * pictures, the measured and simulator curves and the live FFT curves. Most methods refill the
 * points of a shape that already lives on the graph, so hiding a curve means clearing its points.
 * Text and picture overlays are instead removed from the graph and rebuilt. The tone audiogram
 * methods cut curves at frequency 8000 and interpolate an end point there when the curve has none.
 * Overlay methods return at once while overlaysEnabled is off, and live methods while
 * liveCurvesEnabled is off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

using AudiogramCurveType = BriteMex.Plugin.Shared.Vsm.Types.AudiogramCurveType;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
    // Inside the namespace, so that it wins over BriteMex.Plugin.Action of the enclosing namespace.
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;
    public partial class AudiogramGraph : MeasureControl.MeasureFormControl, IPrintable
    {
        /// <summary>
        /// Fills the HTL or UCL zero curve. The symbol shape gets only the visible points up to
        /// 8000; its pen is transparent, so only its symbols show. The line shape gets every point
        /// up to 8000 plus an interpolated end point. Any action other than Normal, or an empty
        /// curve, leaves both shapes cleared.
        /// </summary>
        public void ZeroAudiogramCurve(IToneAudiogramCurve curve, AudiogramCurveType curveType, EarStates side, Action action)
        {
            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] ZeroAudiogramCurve: " + curveType + ", " + side + ", " + action);

            try {
                PolyLineShape pls = new PolyLineShape();
                PolyLineShape pls2 = new PolyLineShape();
                int interpolationIndex = 0;
                int interpolatedLevel = 0;
                bool frequencyInterpolationNeeded = true;

                // Every type other than Htl uses the UCL zero shapes.
                if (curveType == AudiogramCurveType.Htl) {
                    pls = zeroAudiogramCurveHtl.SymbolCurve;
                    pls2 = zeroAudiogramCurveHtl.LineCurve;
                }
                else {
                    pls = zeroAudiogramCurveUcl.SymbolCurve;
                    pls2 = zeroAudiogramCurveUcl.LineCurve;
                }

                pls.Points.Clear();
                pls2.Points.Clear();

                if (action == Action.Normal && curve.Count > 0) {
                    // Example with points at 250, 500, 1000, 2000, 4000 and 10000: five lie at or
                    // below 8000, and 8000 is absent. Not all points lie below it, so
                    // numberOfPoints becomes 6 and slot 5 takes the interpolated point. When every
                    // point is at or below 8000, no end point is added.
                    int numberOfPoints = NumberOfPointsUpToFrequency(curve, 8000);
                    bool frequencyFound = FindFrequency(curve, 8000) || numberOfPoints == curve.Count;
                    if (!frequencyFound) numberOfPoints++;
                    // The symbol array counts only the visible points among the first entries up
                    // to the count at or below 8000, so its length equals j after the loop.
                    PointF[] pointFArray = new PointF[GetNumberOfVisiblePoints(curve, NumberOfPointsUpToFrequency(curve, 8000))];
                    PointF[] pointF2Array = new PointF[numberOfPoints];
                    // The symbol size scales with the graph's current width.
                    float symbolSize = GetAudiogramSymbolSize(((Control)baseGraph1).Width);

                    pls.Pen = penTransparent;
                    if (side == EarStates.Left) {
                        pls2.Pen = penBlue2;
                        if (curveType == AudiogramCurveType.Htl)
                            pls.LinePointSymbol = zeroAudiogramLinePointSymbolLeftHtlColor;
                        else
                            pls.LinePointSymbol = zeroAudiogramLinePointSymbolLeftUclColor;
                    }
                    else {
                        pls2.Pen = penRed2;
                        if (curveType == AudiogramCurveType.Htl)
                            pls.LinePointSymbol = zeroAudiogramLinePointSymbolRightHtlColor;
                        else
                            pls.LinePointSymbol = zeroAudiogramLinePointSymbolRightUclColor;
                    }

                    pls.LinePointSymbol.ImageSize = new SizeF(symbolSize, symbolSize);

                    int j = 0;
                    // The index arithmetic needs the frequencies in ascending order. Then the
                    // points at or below 8000 fill the first slots, and interpolationIndex is the
                    // first point above 8000, which is also the free slot for the end point.
                    for (int i = 0; i < curve.Count; i++) {
                        if (curve[i].Frequency <= 8000) {
                            if (curve[i].Visible) {
                                pointFArray[j] = new PointF((float)curve[i].Frequency, (float)curve[i].Level);
                                j++;
                            }
                            pointF2Array[i] = new PointF((float)curve[i].Frequency, (float)curve[i].Level);
                        }
                        else if (frequencyInterpolationNeeded) {
                            interpolationIndex = i;
                            frequencyInterpolationNeeded = false;
                        }

                    }
                    if (!frequencyFound) {
                        // The level at 8000 is interpolated between the last point below it and
                        // the first point above it.
                        interpolatedLevel = ToneAudiogramCurve.InterpolateLevel(8000, curve[interpolationIndex - 1], curve[interpolationIndex]);
                        pointF2Array[interpolationIndex] = new PointF(8000f, (float)interpolatedLevel);
                    }
                    // Symbols are added only when at least one point is visible; the line is
                    // always filled.
                    if (j > 0)
                        pls.Points.AddRange((ICollection)pointFArray);
                    pls2.Points.AddRange((ICollection)pointF2Array);
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// Counts the visible points among the first range entries, in index order.
        /// </summary>
        private int GetNumberOfVisiblePoints(IToneAudiogramCurve curve, int range)
        {
            int numberOfVisiblePoints = 0;

            for (int i = 0; i < range; i++) {
                if (curve[i].Visible)
                    numberOfVisiblePoints++;
            }

            return numberOfVisiblePoints;
        }

        /// <summary>
        /// Redraws the normal HTL curve in the given color, cut at 8000 as for the zero curve. The
        /// pen is replaced on every call, even when draw is false, in which case the shape is only
        /// cleared. An empty curve gives 0 points, and since 0 equals the count no interpolation is
        /// done, so the shape stays empty.
        /// </summary>
        public void NormalAudiogramCurve(IToneAudiogramCurve curve, Color color, bool draw)
        {
            int interpolationIndex = 0;
            int interpolatedLevel = 0;
            bool frequencyInterpolationNeeded = true;

            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] NormalAudiogramCurve: " + draw);

            try {
                int numberOfPoints = NumberOfPointsUpToFrequency(curve, 8000);
                bool frequencyFound = FindFrequency(curve, 8000) || numberOfPoints == curve.Count;
                if (!frequencyFound) numberOfPoints++;
                PointF[] pointFArray = new PointF[numberOfPoints];

                normalAudiogramCurveHtl.Points.Clear();
                normalAudiogramCurveHtl.Pen = new Pen(color, 2.0f);

                if (draw) {

                    for (int i = 0; i < curve.Count; i++) {
                        if (curve[i].Frequency <= 8000) {
                            pointFArray[i] = new PointF((float)curve[i].Frequency, (float)curve[i].Level);
                        }
                        else if (frequencyInterpolationNeeded) {
                            interpolationIndex = i;
                            frequencyInterpolationNeeded = false;
                        }

                    }
                    if (!frequencyFound) {
                        interpolatedLevel = ToneAudiogramCurve.InterpolateLevel(8000, curve[interpolationIndex - 1], curve[interpolationIndex]);
                        pointFArray[interpolationIndex] = new PointF(8000f, (float)interpolatedLevel);
                    }
                    normalAudiogramCurveHtl.Points.AddRange((ICollection)pointFArray);
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// Fills the area between the curve and the graph's edge. HTL and adaptive HTL curves close
        /// at the Y axis minimum; every other type closes at its maximum. The array holds the curve
        /// points cut at 8000 and then two corners, (8000, edge) and (first frequency, edge). The
        /// polygon thus runs along the curve, then to the edge and back. Example: 4 points up to
        /// 8000 give 6 slots, with the corners in slots 4 and 5.
        /// </summary>
        public void UnusableArea(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw)
        {
            FillPolygonShape fps;
            float lowUnheardYValue;
            int interpolationIndex = 0;
            int interpolatedLevel = 0;
            bool frequencyInterpolationNeeded = true;

            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] UnusableArea: " + type + ", " + draw);

            try {
                if (type == AudiogramCurveType.Htl || type == AudiogramCurveType.AdaptiveHTL) {
                    lowUnheardYValue = baseGraph1.YAxis.Minimum;
                    fps = unheardAreaOverlayHtl;
                }
                else {
                    lowUnheardYValue = baseGraph1.YAxis.Maximum;
                    fps = unheardAreaOverlayUcl;
                }
                // The points are cleared first, so an empty curve or draw set to false leaves no
                // area.
                fps.Points.Clear();

                if (curve.Count > 0) {
                    int numberOfPoints = NumberOfPointsUpToFrequency(curve, 8000);
                    bool frequencyFound = FindFrequency(curve, 8000) || numberOfPoints == curve.Count;
                    if (!frequencyFound) numberOfPoints++;
                    PointF[] pointFArray = new PointF[numberOfPoints + 2];

                    if (draw) {

                        for (int i = 0; i < curve.Count; i++) {
                            if (curve[i].Frequency <= 8000) {
                                pointFArray[i] = new PointF((float)curve[i].Frequency, (float)curve[i].Level);
                            }
                            else if (frequencyInterpolationNeeded) {
                                interpolationIndex = i;
                                frequencyInterpolationNeeded = false;
                            }

                        }
                        if (!frequencyFound) {
                            interpolatedLevel = ToneAudiogramCurve.InterpolateLevel(8000, curve[interpolationIndex - 1], curve[interpolationIndex]);
                            pointFArray[interpolationIndex] = new PointF(8000f, (float)interpolatedLevel);
                        }
                        pointFArray[pointFArray.GetUpperBound(0) - 1] = new PointF(8000f, lowUnheardYValue);
                        pointFArray[pointFArray.GetUpperBound(0)] = new PointF((float)curve[0].Frequency, lowUnheardYValue);

                        fps.Points.AddRange((ICollection)pointFArray);
                        // Each call creates a brush, so the previous one is disposed before it is
                        // replaced.
                        if (fps.Brush != null)
                            fps.Brush.Dispose();
                        fps.Brush = new SolidBrush(color);
                    }
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// Exact equality on frequency; it decides whether an 8000 point has to be interpolated.
        /// </summary>
        private bool FindFrequency(IToneAudiogramCurve curve, int frequency)
        {
            for (int i = 0; i < curve.Count; i++) {
                if (curve[i].Frequency == frequency) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the points at or below the frequency over the whole curve, regardless of their
        /// order or visibility.
        /// </summary>
        private int NumberOfPointsUpToFrequency(IToneAudiogramCurve curve, int frequency)
        {
            int numberOfPoints = 0;
            for (int i = 0; i < curve.Count; i++) {
                if (curve[i].Frequency <= frequency) {
                    numberOfPoints++;
                }
            }
            return numberOfPoints;
        }

        /// <summary>
        /// Rebuilds each severity band's polygon and the bands' headlines. A band whose lower
        /// boundary is empty is skipped, and its shape keeps its old points. The headline text
        /// shapes are always removed and the list emptied; they are recreated, one per band, only
        /// when draw is set.
        /// </summary>
        public void Severity(ISeverityBands curve, bool draw)
        {
            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] Severity: " + draw);

            try {
                for (int i = 0; i < curve.Count; i++) {
                    if (curve[i].LowerBoundaryCurve.Count > 0) {
                        FillPolygonShape fps = GetSeverityOverlayShape(curve, i);

                        if (draw) {
                            // The outline walks the lower boundary forward and then the upper
                            // boundary backward, so the polygon closes without crossing itself.
                            // Example: 3 lower and 3 upper points give 6 slots; slots 0 to 2 hold
                            // the lower points in order, and slots 3 to 5 the upper points from
                            // last to first.
                            PointF[] pointFArray = new PointF[curve[i].LowerBoundaryCurve.Count + curve[i].UpperBoundaryCurve.Count];
                            fps.Points.Clear();

                            int j = curve[i].LowerBoundaryCurve.Count;
                            for (int k = 0; k < curve[i].LowerBoundaryCurve.Count; k++) {
                                pointFArray[k] = new PointF((float)curve[i].LowerBoundaryCurve[k].Frequency, (float)curve[i].LowerBoundaryCurve[k].Level);
                            }
                            for (int l = curve[i].UpperBoundaryCurve.Count - 1; l >= 0; l--) {
                                pointFArray[j] = new PointF((float)curve[i].UpperBoundaryCurve[l].Frequency, (float)curve[i].UpperBoundaryCurve[l].Level);
                                j++;
                            }

                            fps.Points.AddRange((ICollection)pointFArray);
                        }
                        else {
                            fps.Points.Clear();
                        }
                    }
                }
                foreach (TextShape item in severityOverlayHeadlines) {
                    if (item != null)
                        baseGraph1.Shapes.Remove(item);
                }
                severityOverlayHeadlines.Clear();
                if (draw) {
                    for (int i = 0; i < curve.Count; i++) {
                        SymbolPoint(curve[i], graphText, severityOverlayHeadlines, StringAlignment.Near);
                    }

                    baseGraph1.Shapes.AddRange((ICollection)severityOverlayHeadlines);
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// Fills the speech banana with fillColor and frames it with color. One extra slot repeats
        /// the first point, so the frame polyline ends where it began; the fill polygon gets the
        /// same points. An empty curve leaves both shapes as they were, and draw set to false
        /// clears them.
        /// </summary>
        public void SpeechBanana(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw)
        {
            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] SpeechBanana: " + draw);

            try {
                if (curve.Count > 0) {
                    FillPolygonShape fps = speechBananaOverlayShape;
                    PolyLineShape pls = speechBananaOverlayFrameShape;
                    PointF[] pointFArray = new PointF[curve.Count + 1];
                    fps.Points.Clear();
                    pls.Points.Clear();

                    if (draw) {
                        int i = 0;
                        for (; i < curve.Count; i++) {
                            pointFArray[i] = new PointF((float)curve[i].Frequency, (float)curve[i].Level);
                        }
                        pointFArray[i] = new PointF((float)curve[0].Frequency, (float)curve[0].Level);

                        fps.Points.AddRange((ICollection)pointFArray);
                        if (fps.Brush != null)
                            fps.Brush.Dispose();
                        fps.Brush = new SolidBrush(fillColor);

                        pls.Points.AddRange((ICollection)pointFArray);
                        // A new frame pen is set only when the frame already has one; a frame
                        // without a pen keeps none.
                        if (pls.Pen != null)
                            pls.Pen =(new Pen(color, 1));
                    }
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        public void Redraw()
        {
            // A hidden graph is not painted; the shapes stay updated for the next paint.
            if (((Control)baseGraph1).Visible)
                baseGraph1.PerformExplicitPaint();
        }

        /// <summary>
        /// Removes every current letter shape from the graph, disposes it and empties the list.
        /// When draw is set, it builds one centered text shape per definition point in the given
        /// color and adds them all to the graph at once.
        /// </summary>
        public void SpeechLetters(ISymbolPoints speechLettersDefinition, Color color, bool draw)
        {
            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] SpeechLetters: " + draw);

            try {
                List<TextShape> tsList = speechLetters;

                foreach (TextShape ts in tsList) {
                    if (ts != null)
                        baseGraph1.Shapes.Remove(ts);
                    ts.Dispose();
                }
                tsList.Clear();

                if (draw) {
                    for (int i = 0; i < speechLettersDefinition.Count; i++) {
                        SymbolPoint(speechLettersDefinition[i], color, tsList, StringAlignment.Center);
                    }
                    baseGraph1.Shapes.AddRange((ICollection)tsList);
                }
            }
            catch (NullReferenceException) {
                // supresses the NullReferenceException avoid annoying exception message boxes.
            }
            catch (Exception e) {
                throw e;
            }
        }

        public float GraphAspectRatio()
        {
            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] GraphAspectRatio()");
            
            // The ratio is numberOfYaxisSteps divided by 60. With 120 steps it is 2.0, so
            // ToBaseGraphHeight(300) gives 600 and ToBaseGraphWidth(600) gives 300. Both
            // conversions truncate toward zero.
            float gar = numberOfYaxisSteps / 10f / 6f;

            return gar;
        }

        public int ToBaseGraphHeight(int graphWidth)
        {
            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] ToBaseGraphHeight: " + graphWidth);

            int height = (int)(graphWidth * GraphAspectRatio());

            return height;
        }

        public int ToBaseGraphWidth(int graphHeight)
        {
            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] ToBaseGraphWidth: " + graphHeight);

            int width = (int)(graphHeight / GraphAspectRatio());

            return width;
        }

        public void SetPointDeleteableStatus(bool deletable)
        {
            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] SetPointDeleteableStatus: " + deletable);

            selectedPointDeletable = deletable;
        }

        /// <summary>
        /// Takes the picture shapes off the graph, disposes their symbols and empties the list. The
        /// list is therefore always empty afterwards, so with draw set the pictures are rebuilt
        /// from pictures on every call. They are then sized to the graph's current width and added
        /// back.
        /// </summary>
        public void ShowAxisPictures(ISymbolPoints pictures, bool draw)
        {
            if (!overlaysEnabled)
                return;

            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowAxisPictures: " + draw);

            foreach (PolyLineShape pls in overlayPictures) {
                baseGraph1.Shapes.Remove(pls);
            }

            ClearOverlayPictures();

            if (draw) {
                if (overlayPictures.Count < 1) {
                    GetAxisPictures(pictures);
                }

                ResizeAxisPictures(overlayPictures, ((Control)baseGraph1).Width);
                baseGraph1.Shapes.AddRange((ICollection)overlayPictures);
            }
        }
        private void ClearOverlayPictures()
        {
            foreach (PolyLineShape pls in overlayPictures) {
                if (pls.LinePointSymbol != null) {
                    pls.LinePointSymbol.Dispose();
                }

            }
            overlayPictures.Clear();
        }
        public void SetHeadlineText(string headlineText)
        {
            if (debugOn)
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] SetHeadlineText: " + headlineText);

            baseGraph1.Title = headlineText;
        }

        /// <summary>
        /// Empties the line and symbol points of the measured and simulator curves for both ears.
        /// The shapes stay on the graph, so later updates refill them.
        /// </summary>
        public void ClearAllAudiogramCurves()
        {
            if (debugOn) {
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] ClearAllAudiogramCurves()");
            }

            ClearAudiogramCurve(audiogramCurveHtlLeft);
            ClearAudiogramCurve(audiogramCurveHtlRight);

            ClearAudiogramCurve(audiogramCurvePredictedUclLeft);
            ClearAudiogramCurve(audiogramCurvePredictedUclRight);

            ClearAudiogramCurve(audiogramCurveUclLeft);
            ClearAudiogramCurve(audiogramCurveUclRight);

            ClearAudiogramCurve(simulatorCurveHtlLeft);
            ClearAudiogramCurve(simulatorCurveHtlRight);

            ClearAudiogramCurve(simulatorCurvePredictedAidedHtlLeft);
            ClearAudiogramCurve(simulatorCurvePredictedAidedHtlRight);
            
            ClearAudiogramCurve(simulatorCurvePredictedUclLeft);
            ClearAudiogramCurve(simulatorCurvePredictedUclRight);

            ClearAudiogramCurve(simulatorCurveUclLeft);
            ClearAudiogramCurve(simulatorCurveUclRight);

        }

        private void ClearAudiogramCurve(DualPolyLineShape dualPls)
        {
            dualPls.LineCurve.Points.Clear();
            dualPls.SymbolCurve.Points.Clear();
        }

        /// <summary>
        /// Updates a measured curve only for the enabled ear, or for any ear when both are enabled.
        /// It picks the shape pair and symbol for curve, ear and type. The first time a pair is
        /// used, recognized by its symbol curve having no point symbol yet, it reorders the graph's
        /// shapes for that ear. Any action other than Normal is passed on as ZeroOut.
        /// </summary>
        public void UpdateCurve(IDualAudiogramCurve curve, EarStates ear, AudiogramCurveType type, bool colored, bool showSymbols, bool showExtrapolationCurve, Action action, bool useReferenceAudiogram)
        {
            if ((this.enabledEar != ear) && (this.enabledEar != EarStates.BothEars))
                return;

            if (debugOn) {
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] UpdateCurve: , " + ear + ", " + type + ", " + colored + ", " + showSymbols + ", " + action);
            }


            DualPolyLineShape dps = SelectCurve(curve, ear, type, useReferenceAudiogram);
            LinePointSymbol lps = SelectLinePointSymbol(type, ear, colored);

            if (dps.SymbolCurve.LinePointSymbol == null) {
                UpdateShapesOrder(ear);
            }

            if (action == Action.Normal) {
                DualAudiogramCurve(curve, dps, lps, colored, showSymbols, ear, type, showExtrapolationCurve, Action.Normal);
            }
            else {
                DualAudiogramCurve(curve, dps, lps, colored, showSymbols, ear, type, showExtrapolationCurve, Action.ZeroOut);
            }
        }

        public void UpdateCurve(IDualAudiogramCurve curve, EarStates ear, AudiogramCurveType type, bool colored, bool showSymbols, Action action, bool useReferenceAudiogram)
        {
            // The same as the full overload, with the extrapolation curve shown.
            UpdateCurve(curve, ear, type, colored, showSymbols, true, action, useReferenceAudiogram);
        }

        /// <summary>
        /// Adds the shape to the graph once, and only on Normal. It then draws it as a sawtooth, or
        /// as a stair for every other presentation mode. A non-Normal action is passed on as
        /// ZeroOut.
        /// </summary>
        public void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates ear, Action action)
        {
            if (!liveCurvesEnabled)
                return;

            if (action == Action.Normal)
                AddLiveCurve(liveFallingPeakStairCurve, true);

            if (liveCurveType == FftPresentationMode.Sawtooth) {
                if (action == Action.Normal)
                    LiveSawtoothCurve(curve, color, liveFallingPeakStairCurve, liveCurveResolution, Action.Normal);
                else
                    LiveSawtoothCurve(curve, color, liveFallingPeakStairCurve, liveCurveResolution, Action.ZeroOut);
            }
            else {
                if (action == Action.Normal)
                    LiveStairCurve(curve, color, liveFallingPeakStairCurve, liveCurveResolution, Action.Normal);
                else
                    LiveStairCurve(curve, color, liveFallingPeakStairCurve, liveCurveResolution, Action.ZeroOut);
            }
        }

        /// <summary>
        /// The same steps as the falling-peak curve, applied to the peak shape.
        /// </summary>
        public void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates ear, Action action)
        {
            if (!liveCurvesEnabled)
                return;

            if (action == Action.Normal)
                AddLiveCurve(livePeakStairCurve, true);

            if (liveCurveType == FftPresentationMode.Sawtooth) {
                if (action == Action.Normal)
                    LiveSawtoothCurve(curve, color, livePeakStairCurve, liveCurveResolution, Action.Normal);
                else
                    LiveSawtoothCurve(curve, color, livePeakStairCurve, liveCurveResolution, Action.ZeroOut);
            }
            else {
                if (action == Action.Normal)
                    LiveStairCurve(curve, color, livePeakStairCurve, liveCurveResolution, Action.Normal);
                else
                    LiveStairCurve(curve, color, livePeakStairCurve, liveCurveResolution, Action.ZeroOut);
            }
        }

        /// <summary>
        /// In sawtooth mode the average is drawn as pins and the bar curve is zeroed. In every
        /// other mode the pins are zeroed and the bar curve is drawn. A non-Normal action zeroes
        /// both. The pin shape is created or re-added only on Normal and is kept in
        /// liveAveragePinCurve.
        /// </summary>
        public void UpdateLiveAverageCurve(IFftCurve curve, Color curveColor, Color barCurveColor, Color fillColor, EarStates ear, Action action)
        {
            if (!liveCurvesEnabled)
                return;

            if (action == Action.Normal) {
                liveAveragePinCurve = AddLivePinCurves(liveAveragePinCurve, curve.Length);
                if (liveCurveType == FftPresentationMode.Sawtooth) {
                    LiveBarCurve(curve, barCurveColor, fillColor, liveAverageStairCurve, liveCurveResolution, Action.ZeroOut);
                    LivePinCurve(curve, curveColor, liveAveragePinCurve, liveCurveResolution, Action.Normal);
                }
                else {
                    LivePinCurve(curve, curveColor, liveAveragePinCurve, liveCurveResolution, Action.ZeroOut);
                    AddLiveCurve(liveAverageStairCurve, true);
                    LiveBarCurve(curve, barCurveColor, fillColor, liveAverageStairCurve, liveCurveResolution, Action.Normal);
                }
            }
            else {
                LivePinCurve(curve, curveColor, liveAveragePinCurve, liveCurveResolution, Action.ZeroOut);
                LiveBarCurve(curve, barCurveColor, fillColor, liveAverageStairCurve, liveCurveResolution, Action.ZeroOut);
            }
        }

        /// <summary>
        /// The volatile flag and bar pen are set only when the shape is first added; a shape
        /// already on the graph keeps its settings.
        /// </summary>
        private void AddLiveCurve(PolyLineShape pls, bool volatileCurve)
        {
            if (!liveCurvesEnabled)
                return;

            if (!baseGraph1.Shapes.Contains(pls)) {
                pls.Volatile = volatileCurve;
                pls.Pen = penBarCurve;
                baseGraph1.Shapes.Add(pls);
            }
        }

        /// <summary>
        /// Creates the pin shape on first use with one point per curve value, so its point count is
        /// fixed by the first curve's length. Each time it is added to the graph, its points are
        /// reset to (labelCoordinatesPositionLeft, 0) and it is marked volatile.
        /// </summary>
        private PinPointShape AddLivePinCurves(PinPointShape pps, int curveLenght)
        {
            if (pps == null) {
                pps = new PinPointShape(new PointF[curveLenght], penPinCurve);
                pps.Tag = "liveAveragePinCurve";
            }

            if (!baseGraph1.Shapes.Contains(pps)) {
                pps.Volatile = true;
                for (int i = 0; i < pps.Points.Count; i++) {
                    pps.Points[i] = new PointF(labelCoordinatesPositionLeft, 0);
                }
                baseGraph1.Shapes.Add(pps);
            }

            return pps;
        }

        /// <summary>
        /// Acts only when both ears are shown. It resets every HTL, UCL and predicted UCL pen to
        /// its ear's normal pen and then gives the selected curves the selected pen. Any type other
        /// than Htl counts as UCL and marks both UCL and predicted UCL; any side other than Left
        /// counts as right. With one ear shown, nothing changes and no redraw happens.
        /// </summary>
        public void HighlightSelectedCurve(AudiogramCurveType curveType, EarStates side)
        {
            if (debugOn) {
                OdsTrace.Instance.WriteInfo("[AudiogramGraph] HighlightSelectedCurve: " + curveType + ", " + side);
            }


            if (enabledEar == EarStates.BothEars) {

                audiogramCurveHtlLeft.LineCurve.Pen = penLeftCurve;
                audiogramCurvePredictedUclLeft.LineCurve.Pen = penLeftCurve;
                audiogramCurveUclLeft.LineCurve.Pen = penLeftCurve;

                audiogramCurveHtlRight.LineCurve.Pen = penRightCurve;
                audiogramCurvePredictedUclRight.LineCurve.Pen = penRightCurve;
                audiogramCurveUclRight.LineCurve.Pen = penRightCurve;

                audiogramCurveHtlLeft.SymbolCurve.Pen = penLeftCurve;
                audiogramCurvePredictedUclLeft.SymbolCurve.Pen = penLeftCurve;
                audiogramCurveUclLeft.SymbolCurve.Pen = penLeftCurve;

                audiogramCurveHtlRight.SymbolCurve.Pen = penRightCurve;
                audiogramCurvePredictedUclRight.SymbolCurve.Pen = penRightCurve;
                audiogramCurveUclRight.SymbolCurve.Pen = penRightCurve;

                if (curveType == AudiogramCurveType.Htl) {
                    if (side == EarStates.Left) {
                        audiogramCurveHtlLeft.LineCurve.Pen = penLeftCurveSelected;
                        audiogramCurveHtlLeft.SymbolCurve.Pen = penLeftCurveSelected;
                    }
                    else {
                        audiogramCurveHtlRight.LineCurve.Pen = penRightCurveSelected;
                        audiogramCurveHtlRight.SymbolCurve.Pen = penRightCurveSelected;
                    }
                }
                else {
                    if (side == EarStates.Left) {
                        audiogramCurveUclLeft.LineCurve.Pen = penLeftCurveSelected;
                        audiogramCurveUclLeft.SymbolCurve.Pen = penLeftCurveSelected;
                        audiogramCurvePredictedUclLeft.LineCurve.Pen = penLeftCurveSelected;
                        audiogramCurvePredictedUclLeft.SymbolCurve.Pen = penLeftCurveSelected;
                    }
                    else {
                        audiogramCurveUclRight.LineCurve.Pen = penRightCurveSelected;
                        audiogramCurveUclRight.SymbolCurve.Pen = penRightCurveSelected;
                        audiogramCurvePredictedUclRight.LineCurve.Pen = penRightCurveSelected;
                        audiogramCurvePredictedUclRight.SymbolCurve.Pen = penRightCurveSelected;
                    }
                }

                Redraw();
            }
        }
    }
}
