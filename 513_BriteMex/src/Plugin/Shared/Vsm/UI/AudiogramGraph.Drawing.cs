/*
 * Turns audiogram and live FFT data into points, pens and symbols on the shapes of baseGraph1, and
 * sizes and colours the labels and overlay pictures around the graph. SelectCurve and
 * SelectLinePointSymbol return the DualPolyLineShape and symbol that DualAudiogramCurve takes, and
 * DualAudiogramCurve hands each half of that shape to AudiogramCurve. The curve methods rebuild
 * their shape's points on Action.Paint and clear them otherwise, while enabledEar,
 * liveCurvesEnabled and overlaysEnabled decide whether anything is drawn at all. The live curve
 * methods mark out-of-range bins, and bins with level -32767, with float.MaxValue and drop those
 * slots before adding points.
 */
using BriteMex.Diagnostics;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
    // Inside the namespace, so that it wins over BriteMex.Plugin.Action of the enclosing namespace.
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;
    public partial class AudiogramGraph : MeasureFormControl, IPrintable
    {
        #region methods
        /// <summary>
        /// Labels frequency-axis ticks, leaving every tick blank except those whose
        /// Frequency2Octave value relative to frequencyLow is a whole number and a multiple of
        /// labelFrequency. The loop stops before the final tick, so its text is never changed here.
        /// Multiples of 1000 get a "k" form: 2000 becomes "2k", 250 stays "250", and 1500 stays
        /// "1500" because IEEERemainder(1500, 1000) is -500, not zero.
        /// </summary>
        void ChangeHzTickMarkLabels(TickMarkCollection tickmarks, int labelFrequency)
        {
            int start = 1;
            for (int i = 0; i < (tickmarks.Count - 1); i++)
            {
                // Each tick starts blank, so labels from an earlier call with another
                // labelFrequency do not linger.
                tickmarks[i].Text = "";

                if (Math.IEEERemainder(Frequency2Octave((int)tickmarks[i].Value, frequencyLow), start) == 0)
                {
                    // With labelFrequency 2, a tick whose value is 3 passes the first test but not
                    // this one, so only every second whole value is labelled; labelFrequency 1
                    // labels all of them.
                    if (Math.IEEERemainder(Frequency2Octave((int)tickmarks[i].Value, frequencyLow), start * labelFrequency) == 0)
                    {
                        if (Math.IEEERemainder(tickmarks[i].Value, 1000) != 0)
                        {
                            tickmarks[i].Text = tickmarks[i].Value.ToString();
                        }
                        else
                        {
                            tickmarks[i].Text = string.Format("{0}k", tickmarks[i].Value / 1000f);
                        }
                    }
                }
                else
                {
                    tickmarks[i].Text = "";
                }
            }
        }

        /// <summary>
        /// Draws one ear's audiogram as up to two polylines: the full curve as a plain line in
        /// LineCurve, and the visible points with symbols in SymbolCurve. Nothing is drawn when
        /// enabledEar is a single ear other than side; Binaural lets both ears through.
        /// </summary>
        void DualAudiogramCurve(IDualAudiogramCurve curve, DualPolyLineShape dualPls, LinePointSymbol lps, bool colored, bool showSymbols,
            EarStates side, AudiogramCurveType type, bool showExtrapolationCurve, Action action)
        {
            if (enabledEar != side && enabledEar != EarStates.Binaural) return;

            if (showExtrapolationCurve)
            {
                // The extrapolated line never carries symbols: lps is null, showSymbols is false
                // and showCurve is forced true.
                AudiogramCurve(curve.FullCurve, dualPls.LineCurve, null, colored, true, false, side, action);
            }
            // PredictedUcl never gets symbols here. When the extrapolation line is already drawn,
            // the symbol curve gets showCurve false, so its pen stays transparent and only the
            // symbols show over the first line.
            if (showSymbols && type != AudiogramCurveType.PredictedUcl)
            {
                AudiogramCurve(curve.VisibleCurve, dualPls.SymbolCurve, lps, colored, !showExtrapolationCurve, showSymbols, side, action);
            }
        }

        /// <summary>
        /// Fills pls with the curve's points up to 8000 Hz, choosing pen and symbol by ear and
        /// colour mode. Points above 8000 Hz are not drawn; when no point lies at exactly 8000 Hz
        /// but the curve goes past it and a line is shown, an interpolated point closes the line at
        /// 8000 Hz.
        /// </summary>
        void AudiogramCurve(IToneAudiogramCurve curve, PolyLineShape pls, LinePointSymbol lps, bool colored, bool showCurve, bool showSymbols,
            EarStates side, Action action)
        {
            if (enabledEar != side && enabledEar != EarStates.Binaural) return;

            int index = 0;
            int level = 0;
            // Stays true until a point above 8000 Hz follows a visible point; it then turns false
            // at that point, which fixes index. A later visible point at or below 8000 Hz sets it
            // back to true.
            bool firstPointFound = true;

            int numberOfPoints = NumberOfPointsUpToFrequency(curve, 8000);
            bool pointExists = FindFrequency(curve, 8000);

            if (!pointExists && showCurve)
            {
                // One extra slot is reserved for the interpolated 8000 Hz point written after the
                // loop.
                numberOfPoints++;
            }

            PointF[] drawnPoints = new PointF[numberOfPoints];

            // Cleared before the action test, so any action other than Paint, or an empty curve,
            // leaves the shape with no points.
            pls.Points.Clear();

            if (action == Action.Paint)
            {
                if (curve.Count > 0)
                {
                    // Transparent is the default, so a call with showCurve false shows symbols
                    // only, with no visible connecting line.
                    pls.Pen = penTransparent;
                    if (colored)
                    {
                        // The left ear uses blue and every other side red; uncoloured mode uses
                        // gray for both.
                        if (side == EarStates.Left)
                        {
                            if (showCurve)
                                pls.Pen = penBlue2;
                            if (lps != null)
                                pls.LinePointSymbol = lps;
                        }
                        else
                        {
                            if (showCurve)
                                pls.Pen = penRed2;
                            if (lps != null)
                                pls.LinePointSymbol = lps;
                        }
                    }
                    else
                    {
                        if (showCurve)
                            pls.Pen = penGray1;
                        if (lps != null)
                            pls.LinePointSymbol = lps;
                    }

                    if (showSymbols && lps != null)
                    {
                        // Symbols scale with the graph's current width, so their size is
                        // recomputed on each paint rather than kept from an earlier layout.
                        pls.LinePointSymbol.ImageSize = new SizeF(
                            GetAudiogramSymbolSize(this.baseGraph1.Width),
                            GetAudiogramSymbolSize(this.baseGraph1.Width));
                    }

                    for (int ix = 0; ix < curve.Count; ix++)
                    {
                        if (curve[ix].Frequency <= 8000)
                        {
                            if (curve[ix].Visible)
                            {
                                // A point is written at the same index it has in the curve, so
                                // hidden points leave their slot at the default (0, 0) PointF,
                                // which AddRange still passes on to the shape.
                                drawnPoints[ix] = new PointF(curve[ix].Frequency, curve[ix].Level);
                                firstPointFound = true;
                            }
                        }
                        else
                        {
                            // Only the first point past 8000 Hz after a visible point records
                            // index; later points past 8000 Hz leave it unchanged.
                            if (firstPointFound)
                            {
                                index = ix;
                                firstPointFound = false;
                            }
                        }
                    }

                    if (!pointExists && !firstPointFound && showCurve)
                    {
                        // Interpolates the level at 8000 Hz from the point just before index and
                        // the first point beyond 8000 Hz. The result goes into slot index, which
                        // the loop left unset because that point lies above 8000 Hz. Example: with
                        // points at 6000 and 10000 Hz, index is 1, so slot 1 gets (8000,
                        // interpolated level).
                        level = ToneAudiogramCurve.InterpolateLevel(8000, curve[index - 1], curve[index]);
                        drawnPoints[index] = new PointF(8000f, level);
                    }

                    pls.Points.AddRange(drawnPoints);
                }
            }
        }

        /// <summary>
        /// Draws a live FFT curve as a staircase: each bin gives a horizontal step to its frequency
        /// at the previous level, then a vertical move to its own level. Does nothing while
        /// liveCurvesEnabled is false, and on any action other than Paint it only clears pls.
        /// 1/48-octave data goes through FrequencyShifting; every other resolution goes through
        /// ThirdOctaveShiftedFftCurve.
        /// </summary>
        void LiveStairCurve(IFftCurve curve, Color curveColor, PolyLineShape pls, FftResolution resolution, Action action)
        {
            if (liveCurvesEnabled == false) return;
            
            if (action == Action.Paint)
            {
                pls.Points.Clear();
                // A new Pen is created on every paint call.
                pls.Pen = new Pen(curveColor, (float)1.0);

                IFftCurve fft;

                if (resolution == FftResolution._1_48_Octave)
                { 
                    fft = FFTConversions.FrequencyShifting(curve);
                }
                else
                {
                    fft = FFTConversions.ThirdOctaveShiftedFftCurve(curve);
                }

                // Two slots per bin, one step point and one level point. With 3 bins the order is
                // level0, step1, level1, step2, level2, and the sixth slot takes the closing point
                // set after the loop.
                PointF[] drawnPoints = new PointF[fft.Length * 2];

                int index = 0;

                int i = 0;
                
                for (; i < fft.Length; i++)
                {
                    if (action == Action.Paint)
                    {
                        // The first bin has no previous level, so it gets only a level point.
                        if (index > 0)
                        {
                            // Only frequencies from the first tick mark up to the second-to-last
                            // are drawn, matching the ticks ChangeHzTickMarkLabels labels;
                            // third-octave data is drawn at any frequency.
                            if ((fft[i].Frequency >= baseGraph1.XAxis.TickMarks[0].Value && fft[i].Frequency <= baseGraph1.XAxis.TickMarks[(baseGraph1.XAxis.TickMarks.Count - 2)].Value) 
                                || resolution == FftResolution._3rd_Octave)
                            {
                                // When the previous slot holds a float.MaxValue marker, its Y is
                                // float.MaxValue. The step written here then carries that Y and is
                                // dropped by the final filter, which tests both X and Y.
                                if (drawnPoints[index - 1].Y != -32767f)
                                {
                                    drawnPoints[index] = new PointF(fft[i].Frequency, drawnPoints[index - 1].Y);
                                }
                                else
                                {
                                    // float.MaxValue in both X and Y marks a slot to skip when
                                    // points are copied to pls.
                                    drawnPoints[index] = new PointF(float.MaxValue, float.MaxValue);
                                }
                            }
                            else
                            {
                                drawnPoints[index] = new PointF(float.MaxValue, float.MaxValue);
                            }

                            index++;
                        }
                        // index reaches drawnPoints.Length - 1 only after the last bin, so this
                        // guard holds for every bin and keeps the last slot free for the closing
                        // point.
                        if (index < (drawnPoints.Length - 1))
                        {
                            if ((fft[i].Frequency >= baseGraph1.XAxis.TickMarks[0].Value && fft[i].Frequency <= baseGraph1.XAxis.TickMarks[(baseGraph1.XAxis.TickMarks.Count - 2)].Value) 
                                || resolution == FftResolution._3rd_Octave)
                            {
                                // -32767 is the level value that marks a bin with no data; such
                                // bins become skip markers.
                                if (fft[i].Level != -32767)
                                {
                                    drawnPoints[index] = new PointF(fft[i].Frequency, fft[i].Level);
                                }
                                else
                                {
                                    drawnPoints[index] = new PointF(float.MaxValue, float.MaxValue);
                                }
                            }
                            else
                            {
                                drawnPoints[index] = new PointF(float.MaxValue, float.MaxValue);
                            }

                            index++;
                        }
                    }
                }

                if (resolution == FftResolution._3rd_Octave)
                {
                    // Third-octave stairs are extended at the last level to the X-axis maximum, so
                    // the final band has a width; at 1/48 octave the last slot is left as a skip
                    // marker.
                    drawnPoints[index] = new PointF(baseGraph1.XAxis.Maximum, fft[i - 1].Level);
                }
                else
                {
                    drawnPoints[index] = new PointF(float.MaxValue, float.MaxValue);
                }

                // Copies only real points, so pls holds fewer points than drawnPoints when bins
                // were out of range or empty.
                for (int j = 0; j < drawnPoints.Length; j++)
                {
                    if (drawnPoints[j].X != float.MaxValue && drawnPoints[j].Y != float.MaxValue)
                    {
                        pls.Points.Add(drawnPoints[j]);
                    }
                }
            }
            else
            {
                if (pls != null)
                {
                    pls.Points.Clear();
                }
            }
        }

        /// <summary>
        /// Draws a live FFT curve as a line joining one point per bin. At 1/48 octave it uses the
        /// raw curve; otherwise it uses ThirdOctaveFftCurve, unlike the stair and bar curves, which
        /// use the shifted conversions. For every resolution, only bins between the first and
        /// second-to-last tick marks are kept, and bins with level -32767 are skipped.
        /// </summary>
        void LiveSawtoothCurve(IFftCurve curve, Color curveColor, PolyLineShape pls, FftResolution resolution, Action action)
        {
            if (liveCurvesEnabled == false) return;
            
            if (action == Action.Paint)
            {
                pls.Points.Clear();
                pls.Pen = new Pen(curveColor, (float)1.0);

                IFftCurve fft;

                if (resolution == FftResolution._1_48_Octave)
                { 
                    fft = curve;
                }
                else
                {
                    fft = FFTConversions.ThirdOctaveFftCurve(curve);
                }

                PointF[] drawnPoints = new PointF[fft.Length];

                for (int x = 0; x < fft.Length; x++)
                {
                    if (action == Action.Paint)
                    {
                        if (fft[x].Frequency >= baseGraph1.XAxis.TickMarks[0].Value && fft[x].Frequency <= baseGraph1.XAxis.TickMarks[(baseGraph1.XAxis.TickMarks.Count - 2)].Value)
                        {
                            if (fft[x].Level != -32767)
                            {
                                drawnPoints[x] = new PointF(fft[x].Frequency, fft[x].Level);
                            }
                            else
                            {
                                drawnPoints[x] = new PointF(float.MaxValue, float.MaxValue);
                            }
                        }
                        else
                        {
                            drawnPoints[x] = new PointF(float.MaxValue, float.MaxValue);
                        }
                    }
                }
                for (int j = 0; j < drawnPoints.Length; j++)
                {
                    // Only X is tested because every skip marker sets X and Y to float.MaxValue
                    // together.
                    if (drawnPoints[j].X != float.MaxValue)
                    {
                        pls.Points.Add(drawnPoints[j]);
                    }
                }
            }
            else
            {
                if (pls != null)
                {
                    pls.Points.Clear();
                }
            }
        }

        /// <summary>
        /// Forwards to the overload with a transparent outline and fill, so curveColor is not used.
        /// The pls argument is passed on, but that overload draws into barCurveFillShape instead.
        /// </summary>
        void LiveBarCurve(IFftCurve curve, Color curveColor, PolyLineShape pls, FftResolution resolution, Action action)
        {
            if (liveCurvesEnabled == false) return;

            LiveBarCurve(curve, Color.Transparent, Color.Transparent, pls, resolution, action);
        }

        /// <summary>
        /// Draws a live FFT curve as bars into the shared barCurveFillShape field, not into pls, so
        /// every bar curve call replaces that one shape's points. The shape is added to
        /// baseGraph1.Shapes on first use and marked Volatile. Frequency handling matches
        /// LiveStairCurve: shifted conversions, the tick-mark range limit, and no range limit for
        /// third-octave data.
        /// </summary>
        void LiveBarCurve(IFftCurve curve, Color barCurveColor, Color barCurveFillColor, PolyLineShape pls, FftResolution resolution, Action action)
        {
            if (liveCurvesEnabled == false) return;

            FillRectangleShape pls1 = barCurveFillShape;

            if (action == Action.Paint)
            {
                pls1.Points.Clear();
                pls1.Volatile = true;
                // The Contains check keeps repeated paints from adding the shape to the graph more
                // than once.
                if (!baseGraph1.Shapes.Contains(pls1))
                    baseGraph1.Shapes.Add(pls1);
                if (pls1 != null)
                {
                    // BackColor fills the bars and Pen outlines them.
                    pls1.BackColor = barCurveFillColor;
                    pls1.Pen = new Pen(barCurveColor, 1);
                }
                
                IFftCurve fft;

                if (resolution == FftResolution._1_48_Octave)
                {
                    fft = FFTConversions.FrequencyShifting(curve);
                }
                else
                {
                    fft = FFTConversions.ThirdOctaveShiftedFftCurve(curve);
                }

                PointF[] drawnPoints = new PointF[fft.Length];

                for (int i = 0; i < fft.Length; i++)
                {
                    if (action == Action.Paint)
                    {
                        if ((fft[i].Frequency >= baseGraph1.XAxis.TickMarks[0].Value && 
                            fft[i].Frequency <= baseGraph1.XAxis.TickMarks[(baseGraph1.XAxis.TickMarks.Count - 2)].Value) ||
                            resolution == FftResolution._3rd_Octave)
                        {
                            if (fft[i].Level != -32767)
                            {
                                drawnPoints[i] = new PointF(fft[i].Frequency, fft[i].Level);
                            }
                            else
                            {
                                drawnPoints[i] = new PointF(float.MaxValue, float.MaxValue);
                            }
                        }
                        else
                        {
                            drawnPoints[i] = new PointF(float.MaxValue, float.MaxValue);
                        }
                    }
                }
                for (int j = 0; j < drawnPoints.Length; j++)
                {
                    if (drawnPoints[j].X != float.MaxValue)
                    {
                        pls1.Points.Add(drawnPoints[j]);
                    }
                }
            }
            else
            {
                if (pls1 != null)
                {
                    pls1.Points.Clear();
                }
            }
        }

        /// <summary>
        /// Draws a live FFT curve as pins into pps, one per bin, using the same unshifted data and
        /// range rules as LiveSawtoothCurve.
        /// </summary>
        void LivePinCurve(IFftCurve curve, Color color, PinPointShape pps, FftResolution resolution, Action action)
        {
            if (liveCurvesEnabled == false) return;
            
            if (action == Action.Paint)
            {
                pps.Points.Clear();
                pps.Pen = new Pen(color, (float)1.0);

                IFftCurve fft;

                if (resolution == FftResolution._1_48_Octave)
                { 
                    fft = curve;
                }
                else
                {
                    fft = FFTConversions.ThirdOctaveFftCurve(curve);
                }

                PointF[] drawnPoints = new PointF[fft.Length];

                for (int i = 0; i < fft.Length; i++)
                {
                    if (action == Action.Paint)
                    {
                        if (fft[i].Frequency >= baseGraph1.XAxis.TickMarks[0].Value && fft[i].Frequency <= baseGraph1.XAxis.TickMarks[(baseGraph1.XAxis.TickMarks.Count - 2)].Value)
                        {
                            if (fft[i].Level != -32767)
                            {
                                drawnPoints[i] = new PointF(fft[i].Frequency, fft[i].Level);
                            }
                            else
                            {
                                drawnPoints[i] = new PointF(float.MaxValue, float.MaxValue);
                            }
                        }
                        else
                        {
                            drawnPoints[i] = new PointF(float.MaxValue, float.MaxValue);
                        }
                    }
                }
                for (int j = 0; j < drawnPoints.Length; j++)
                {
                    if (drawnPoints[j].X != float.MaxValue)
                    {
                        pps.Points.Add(drawnPoints[j]);
                    }
                }
            }
            else
            {
                if (pps != null)
                {
                    pps.Points.Clear();
                }
            }
        }

        /// <summary>
        /// Maps curve type, ear and colour mode to one of sixteen symbol fields. Any ear other than
        /// Left gets the right-ear symbol. A type outside the four cases returns null, which
        /// AudiogramCurve takes as leaving the shape's symbol unchanged.
        /// </summary>
        LinePointSymbol SelectLinePointSymbol(AudiogramCurveType type, EarStates ear, bool colored)
        {
            LinePointSymbol lps = null;

            switch (type)
            {
                case AudiogramCurveType.Htl:
                    if (ear == EarStates.Left)
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolLeftHtlColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolLeftHtl;
                        }
                    }
                    else
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolRightHtlColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolRightHtl;
                        }
                    }

                    break;
                case AudiogramCurveType.PredictedAidedHtl:
                    if (ear == EarStates.Left)
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolLeftPredictedAidedHtlColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolLeftPredictedAidedHtl;
                        }
                    }
                    else
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolRightPredictedAidedHtlColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolRightPredictedAidedHtl;
                        }
                    }

                    break;
                case AudiogramCurveType.PredictedUcl:
                    if (ear == EarStates.Left)
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolLeftPredictedUclColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolLeftPredictedUcl;
                        }
                    }
                    else
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolRightPredictedUclColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolRightPredictedUcl;
                        }
                    }

                    break;
                case AudiogramCurveType.Ucl:
                    if (ear == EarStates.Left)
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolLeftUclColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolLeftUcl;
                        }
                    }
                    else
                    {
                        if (colored)
                        {
                            lps = SimulatorLinePointSymbolRightUclColor;
                        }
                        else
                        {
                            lps = SimulatorLinePointSymbolRightUcl;
                        }
                    }

                    break;
            }
            return lps;
        }

        /// <summary>
        /// Returns the DualPolyLineShape field that a curve of this type and ear is drawn into.
        /// Only Htl honours useReferenceAudiogram, choosing the audiogram shapes over the simulator
        /// shapes. Any ear other than Left selects the right-ear shape, and an unlisted type
        /// returns null.
        /// </summary>
        DualPolyLineShape SelectCurve(IDualAudiogramCurve curve, EarStates ear, AudiogramCurveType type, bool useReferenceAudiogram)
        {
            DualPolyLineShape dpls = null;

            switch (type)
            {
                case AudiogramCurveType.Htl:
                    if (useReferenceAudiogram)
                    {
                        if (ear == EarStates.Left)
                        {
                            dpls = audiogramCurveHtlLeft;
                        }
                        else
                        {
                            dpls = audiogramCurveHtlRight;
                        }
                    }
                    else
                    {
                        if (ear == EarStates.Left)
                        {
                            dpls = simulatorCurveHtlLeft;
                        }
                        else
                        {
                            dpls = simulatorCurveHtlRight;
                        }
                    }

                    break;
                case AudiogramCurveType.PredictedAidedHtl:
                    if (ear == EarStates.Left)
                    {
                        dpls = simulatorCurvePredictedAidedHtlLeft;
                    }
                    else
                    {
                        dpls = simulatorCurvePredictedAidedHtlRight;
                    }

                    break;
                case AudiogramCurveType.PredictedUcl:
                    if (ear == EarStates.Left)
                    {
                        dpls = simulatorCurvePredictedUclLeft;
                    }
                    else
                    {
                        dpls = simulatorCurvePredictedUclRight;
                    }

                    break;
                case AudiogramCurveType.Ucl:
                    if (ear == EarStates.Left)
                    {
                        dpls = simulatorCurveUclLeft;
                        // A Ucl curve with visible points clears that ear's predicted UCL symbols,
                        // so those symbols are not left on the graph beside the measured ones. The
                        // curve argument is read only in this case.
                        if (curve.VisibleCurve.Count > 0)
                        {
                            simulatorCurvePredictedUclLeft.SymbolCurve.Points.Clear();
                        }
                    }
                    else
                    {
                        dpls = simulatorCurveUclRight;
                        if (curve.VisibleCurve.Count > 0)
                        {
                            simulatorCurvePredictedUclRight.SymbolCurve.Points.Clear();
                        }
                    }

                    break;
            }
            return dpls;
        }

        /// <summary>
        /// Adds the shapes without checking for ones already present, so calling it twice with the
        /// same list puts them in the graph twice.
        /// </summary>
        void AddSpeechLetterShapes(List<TextShape> speechLetterShapes)
        {
            this.baseGraph1.Shapes.AddRange(speechLetterShapes);
        }

        /// <summary>
        /// Rebuilds overlayPictures: each definition becomes a one-point PolyLineShape whose symbol
        /// is the image file it names, placed at its frequency and level. File names are resolved
        /// against the directory that Path.GetDirectoryName returns for
        /// InstalledInfo.BaseDirectory.
        /// </summary>
        void GetAxisPictures(ISymbolPoints picturesDefinition)
        {
            overlayPictures.Clear();

            try
            {
                for (int i = 0; i < picturesDefinition.Count; i++)
                {
                    PolyLineShape pls = new PolyLineShape();

                    LinePointSymbol lps;

                    string startUpPath = Path.GetDirectoryName(InstalledInfo.BaseDirectory);
                    var fullFilename = Path.Combine(startUpPath, picturesDefinition[i].SymbolDefinition);

                    lps = new LinePointSymbol(Image.FromFile(fullFilename));

                    pls.LinePointSymbol = lps;

                    pls.Points.Add(new PointF(picturesDefinition[i].Frequency, picturesDefinition[i].Level));

                    overlayPictures.Add(pls);
                }
            }
            catch (FileNotFoundException ex)
            {
                // A missing file ends the loop: pictures loaded before it stay in overlayPictures,
                // the rest are not loaded, and the error is only logged. Other exceptions are not
                // caught here.
                OdsTrace.Instance.WriteError(@"Filename: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets every speech letter font to the control's font family at width times
        /// relativeSpeechLetterFontSize. Unlike ResizeTextShapeFont, there is no 8-point floor and
        /// no screen-size factor. Does nothing while overlays are disabled.
        /// </summary>
        void ResizeSpeechLetterFont(List<TextShape> textShapes, int width)
        {
            if (overlaysEnabled == false) return;
            
            for (int i = 0; i < textShapes.Count; i++)
            {
                textShapes[i].Font = new Font(this.Font.FontFamily, width * relativeSpeechLetterFontSize);
            }
        }

        /// <summary>
        /// Scales a text shape's font with width and the screen factor, keeping its font family,
        /// with a floor of 8. Example: width 800 and relativeSize 0.02 give 16 on a 1024-pixel-wide
        /// working area. On a 1920-wide area the factor is about 0.37, giving about 5.9, which is
        /// raised to 8. A null shape is ignored.
        /// </summary>
        void ResizeTextShapeFont(TextShape textShape, float relativeSize, int width)
        {
            if (textShape != null)
            {
                float fontSize = width * relativeSize * RelativeScreenSize();
                if (fontSize < 8f)
                    fontSize = 8f;
                textShape.Font = new Font(textShape.Font.FontFamily, fontSize);
            }
        }

        /// <summary>
        /// Returns 1024 divided by the working-area width, raised to the power 1.6, for the screen
        /// that shows this control. That is 1 at 1024 pixels, below 1 on wider screens and above 1
        /// on narrower ones.
        /// </summary>
        float RelativeScreenSize()
        {
            return (float)Math.Pow(1024f / Screen.FromControl(this).WorkingArea.Width, 1.6);
        }

        /// <summary>
        /// Sizes every overlay picture as a square one tenth of width, for example 60 by 60 for
        /// width 600. Each shape must have a LinePointSymbol, as those built by GetAxisPictures do.
        /// Skipped while overlays are disabled or the list is empty.
        /// </summary>
        void ResizeAxisPictures(IList<PolyLineShape> polyLineShapes, int width)
        {
            if (overlaysEnabled == false) return;
            
            if (polyLineShapes.Count == 0) return;

            float relativeSize = width / 10.0f;

            for (int i = 0; i < polyLineShapes.Count; i++)
            {
                polyLineShapes[i].LinePointSymbol.ImageSize = new SizeF(
                    relativeSize,
                    relativeSize);
            }
        }

        /// <summary>
        /// Fits a headline label across the graph, inset by three times the left and right margins,
        /// with a height of the top margin less 20 pixels; the label is then cleared, coloured by
        /// side and hidden. Example: width 500, left and right margins of 10 and a top margin of 50
        /// give a label 440 wide, at left 30, 30 high.
        /// </summary>
        void InitializeHeadline(System.Windows.Forms.Label labelObject, EarStates side, int width)
        {
            labelObject.Width = width - 3 * baseGraph1.Margin.Left - 3 * baseGraph1.Margin.Right;
            labelObject.Left = 3 * baseGraph1.Margin.Left;
            labelObject.Top = baseGraph1.Top;
            labelObject.Height = baseGraph1.Margin.Top - 20;
            labelObject.Text = "";
            this.SetLabelFontColor(labelObject, side);
            labelObject.Visible = false;
        }

        /// <summary>
        /// Left is blue and Right red, matching the curve pens in AudiogramCurve; Binaural and any
        /// other value give black.
        /// </summary>
        void SetHeadlineFontColor(EarStates side)
        {
            switch (side)
            {
                case EarStates.Left:
                    baseGraph1.TitleColor = Color.Blue;
                    break;
                case EarStates.Right:
                    baseGraph1.TitleColor = Color.Red;
                    break;
                default:
                    baseGraph1.TitleColor = Color.Black;
                    break;
            }
        }

        /// <summary>
        /// Same colour rule as SetHeadlineFontColor, applied to a WinForms label's text colour
        /// instead of the graph title.
        /// </summary>
        void SetLabelFontColor(System.Windows.Forms.Label labelObject, EarStates side)
        {
            switch (side)
            {
                case EarStates.Left:
                    labelObject.ForeColor = Color.Blue;
                    break;
                case EarStates.Right:
                    labelObject.ForeColor = Color.Red;
                    break;
                default:
                    labelObject.ForeColor = Color.Black;
                    break;
            }
        }
        #endregion methods
    }
}
