/*
 * Draws audiogram-derived regions and markers onto a graph as layered shapes. On each show, the
 * Htl, Ucl and HL curves are fetched from the curve set. One copy of each is interpolated to the
 * view scale for the parent graph's ear, and second copies are used as fetched. The showShadedArea
 * flag then picks one of two paths: two filled polygons at layer+2 and layer+3, or four polylines
 * at layer+4 to layer+7, two drawn as lines and two carrying symbol images. The two subclasses fix
 * the flag and the base layer, and hide removes the same layer slots that show fills.
 */
using System;
using System.Drawing;
using System.IO;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    /// <summary>
    /// A band depicting the between the two audiogram curves 
    /// given.
    /// </summary>
    internal class AudiogramOverlay : Graph.Overlay
    {
        /// <summary>
        /// Curve set indexed by AudiogramCurveType; ShowWithinRange reads its Htl, Ucl and HL
        /// curves again on every show.
        /// </summary>
        IAudiogramCurveSet audiogramData;
        /// <summary>
        /// Chooses the drawing path: true builds the two filled polygons, false builds the four
        /// polylines. It also decides which layers _Hide removes.
        /// </summary>
        private bool showShadedArea;

        /// <summary>
        /// Base layer key; shapes go into layer+2 through layer+7. It stays 0 unless a subclass
        /// sets it, as UnusableAreaOverlay (72000) and ReferencedAudiogramOverlay (76000) do.
        /// </summary>
        internal uint layer;
        /// <summary>
        /// Ear given to the constructor; it only selects the Htl symbol image, while interpolation
        /// uses the parent graph's ear.
        /// </summary>
        Ear ear;

        FittingDetailsSettings fittingDetails;
        /// <summary>
        /// The four polylines are created once and reused; each non-shaded show clears their points
        /// and refills them. plsHtl and plsUcl are drawn as lines, and plsHtl_ and plsUcl_ carry
        /// the symbol images.
        /// </summary>
        private PolyLineShape plsUcl = new PolyLineShape();
        private PolyLineShape plsUcl_ = new PolyLineShape();
        private PolyLineShape plsHtl = new PolyLineShape();
        private PolyLineShape plsHtl_ = new PolyLineShape();

        public AudiogramOverlay(Graph parent, CurveShapeType shapeType, IAudiogramCurveSet audiogramData, Ear ear, bool showShadedArea, GuiColors guiColors, ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            this.showShadedArea = showShadedArea;
            this.audiogramData = audiogramData;
            this.ear = ear;

            OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.UnusableAreaOverlay constructed");
        }

        /// <summary>
        /// The finalizer routes to Dispose, which then suppresses further finalization.
        /// </summary>
        ~AudiogramOverlay()
        {
            this.Dispose();
        }

        /// <summary>
        /// Dispose to free up shapes created.
        /// </summary>
        public override void Dispose()
        {
            // Each polyline goes through SafeDispose, which skips null fields.
            this.SafeDispose(this.plsHtl);
            this.SafeDispose(this.plsHtl_);
            this.SafeDispose(this.plsUcl);
            this.SafeDispose(this.plsUcl_);

            GC.SuppressFinalize(this);
        }

        private void SafeDispose(PolyLineShape shape)
        {
            if (shape != null)
            {
                shape.Dispose();
            }
        }

        protected override void _Show()
        {
            // The overlay is always shown over the parent graph's full vertical range.
            this.ShowWithinRange(this.parent.MinY, this.parent.MaxY);
        }

        public override void Resize(int width)
        {

        }

        /// <summary>
        /// Show the overlay for the specified dB range on x-axis. min_cB 
        /// must be less than or equal to max_cB.
        /// </summary>
        /// <param name="min_cB">The lowest dB value to paint.</param>
        /// <param name="max_cB">The highest dB value to paint.</param>
        private void ShowWithinRange(int min_cB, int max_cB)
        {
            // Both shaded polygons and the Htl and Ucl lines are painted with this
            // between-thresholds colour.
            Color BetweenTresholdsColor = this.guiColors[Element.UnusableAreaBbgColor].TheColor;
            Color Thresholdsndicator_lineColor = this.guiColors[Element.UnusableAreaIndicatorsColor].TheColor;

            //
            // Create symbols for band ends.
            //
            string imagesDir = Path.Combine(InstalledInfo.BaseDirectory, "Images");
            // Each variable holds the curve type indexed here, not the one its name suggests:
            // ucl25 and htl25 hold the Htl curve, ucl and htl the Ucl curve, hl and hl_ the HL
            // curve.
            IToneAudiogramCurve ucl25 = this.audiogramData[AudiogramCurveType.Htl];
            IToneAudiogramCurve ucl = this.audiogramData[AudiogramCurveType.Ucl];
            IToneAudiogramCurve htl25 = this.audiogramData[AudiogramCurveType.Htl];
            IToneAudiogramCurve htl = this.audiogramData[AudiogramCurveType.Ucl];
            IToneAudiogramCurve hl = this.audiogramData[AudiogramCurveType.HL];
            IToneAudiogramCurve hl_ = this.audiogramData[AudiogramCurveType.HL];
            // Only ucl, ucl25 and hl are interpolated to the view scale; htl, htl25 and hl_ stay
            // as fetched and serve for frequency matching, visibility tests and the HL point
            // count.
            ucl = Interpolation.AudiogramInterpolation(ucl, ViewSettings.ViewModeScale, this.parent.Ear, false);
            ucl25 = Interpolation.AudiogramInterpolation(ucl25, ViewSettings.ViewModeScale, this.parent.Ear, false);
            hl = Interpolation.AudiogramInterpolation(hl, ViewSettings.ViewModeScale, this.parent.Ear, false);
            if (showShadedArea)
            {
                // The slot is emptied before the newly built polygon is inserted into it.
                this.layers.Remove(this.layer + 2);
                FillPolygonShape stimlatedShape = new FillPolygonShape();
                stimlatedShape.Tag = new ShapeTag(CurveShapeType.NonCurve);

                System.Collections.Generic.List<PointF> points = new System.Collections.Generic.List<PointF>();
                // With more than two HL points, hidden Ucl points are replaced by HL values at the
                // same index j. With two or fewer, every Ucl point is used as is, visible or not.
                if (hl_.Count > 2)
                {
                    // The forward pass traces one edge of the polygon along the Ucl curve in point
                    // order.
                    for (int j = 0; j < ucl.Count; j++)
                    {
                        if (ucl[j].Visible)
                        {
                            points.Add(new PointF(ucl[j].Frequency, ucl[j].Level));
                        }
                        else if (ucl[j].Frequency == 10000)
                        {
                            // A hidden 10000 Hz point directly after a visible 8000 Hz point
                            // reuses the 8000 Hz level; for example, 8000 Hz at level 90 gives
                            // (10000, 90). Otherwise the HL level at the previous index is used.
                            if (ucl[j - 1].Frequency == 8000 && ucl[j - 1].Visible)
                            {
                                points.Add(new PointF(ucl[j].Frequency, ucl[j - 1].Level));
                            }
                            else
                            {
                                points.Add(new PointF(hl[j].Frequency, hl[j - 1].Level));
                            }
                        }
                        else
                        {
                            // Any other hidden point takes the HL curve's frequency and level at
                            // the same index.
                            points.Add(new PointF(hl[j].Frequency, hl[j].Level));
                        }
                    }

                    // The backward pass uses index 2*Count-j-1, which runs from Count-1 down to 0;
                    // Count 4 gives 3, 2, 1, 0. It lays the same frequencies in reverse at the
                    // fixed level 9000.
                    for (int j = ucl.Count; j < 2 * ucl.Count; j++)
                    {
                        if (ucl[2 * ucl.Count - j - 1].Visible)
                        {
                            points.Add(new PointF(ucl[2 * ucl.Count - j - 1].Frequency, 9000));
                        }
                        else
                        {
                            points.Add(new PointF(hl[2 * ucl.Count - j - 1].Frequency, 9000));
                        }
                    }
                    // Repeating the first vertex closes the outline.
                    points.Add(new PointF(points[0].X, points[0].Y));
                }
                else
                {
                    // Example: Ucl points (250,L0), (1000,L1), (4000,L2) give (250,L0), (1000,L1),
                    // (4000,L2), (4000,9000), (1000,9000), (250,9000), then (250,L0) again.
                    for (int j = 0; j < ucl.Count; j++)
                    {
                        points.Add(new PointF(ucl[j].Frequency, ucl[j].Level));
                    }

                    for (int j = ucl.Count; j < 2 * ucl.Count; j++)
                    {
                        points.Add(new PointF(ucl[2 * ucl.Count - j - 1].Frequency, 9000));
                    }

                    points.Add(new PointF(points[0].X, points[0].Y));
                }

                stimlatedShape.Points.AddRange(points);
                stimlatedShape.Brush = new SolidBrush(BetweenTresholdsColor);
                stimlatedShape.Volatile = false;
                this.layers.Insert(this.layer + 2, stimlatedShape);
                if (showShadedArea)
                {
                    this.layers.Remove(this.layer + 3);
                }
                // A second polygon runs from the threshold (Htl) curve to level -9000, shading the opposite
                // side. With an empty curve it gets no points.
                FillPolygonShape unstimulatedShape = new FillPolygonShape();
                unstimulatedShape.Tag = new ShapeTag(CurveShapeType.NonCurve);

                points = new System.Collections.Generic.List<PointF>();
                if (ucl25.Count > 0)
                {
                    for (int j = 0; j < ucl25.Count; j++)
                    {
                        points.Add(new PointF(ucl25[j].Frequency, ucl25[j].Level));
                    }

                    // This reverse pass works like the one above, but at level -9000.
                    for (int j = ucl25.Count; j < 2 * ucl25.Count; j++)
                    {
                        points.Add(new PointF(ucl25[2 * ucl25.Count - j - 1].Frequency, -9000));
                    }
                    points.Add(new PointF(points[0].X, points[0].Y));
                }

                unstimulatedShape.Points.AddRange(points);
                unstimulatedShape.Brush = new SolidBrush(BetweenTresholdsColor);
                unstimulatedShape.Volatile = false;
                this.layers.Insert(this.layer + 3, unstimulatedShape);
            }

            // Non-shaded path: each curve gets two polylines, one drawn as a line and one with a
            // transparent pen that carries point symbols.
            if (!showShadedArea)
            {

                // Layers are emptied and points cleared first, so a show that finds no data
                // inserts empty shapes, not the previous show's points.
                base.layers.Remove(layer + 4);
                base.layers.Remove(layer + 5);
                plsHtl.Points.Clear();
                plsHtl_.Points.Clear();
                plsHtl.Tag = new ShapeTag(CurveShapeType.NonCurve);
                plsHtl_.Tag = new ShapeTag(CurveShapeType.NonCurve);
                System.Collections.Generic.List<PointF> points = new System.Collections.Generic.List<PointF>();

                System.Collections.Generic.List<PointF> points25 = new System.Collections.Generic.List<PointF>();

                // This needs points in the interpolated Htl curve and at least one visible point
                // in the fetched Htl curve. Otherwise plsHtl and plsHtl_ are still inserted below,
                // with no points.
                if (ucl25.Count > 0 && htl25.AnyVisiblePoints)
                {
                    for (int j = 0; j < ucl25.Count; j++)
                    {
                        // For symbols, an interpolated point is kept only where the fetched curve
                        // has a point at the same frequency that is visible and not marked
                        // NoResponse. A frequency that appears twice in the fetched curve adds the
                        // point twice.
                        for (int x = 0; x < htl25.Count; x++)
                        {
                            if (ucl25[j].Frequency == htl25[x].Frequency)
                            {
                                if (htl25[x].Visible == true && htl25[x].NoResponse == false)
                                {
                                    points25.Add(new PointF(ucl25[j].Frequency, ucl25[j].Level));
                                }
                            }
                        }

                        // For the line, a point is kept when the fetched Htl curve has visible
                        // points at or below and at or above its frequency, so the line stays
                        // within the outermost visible measurements.
                        if (this.LeftAndRightPointsAreVisible(ucl25[j].Frequency, htl25))
                        {
                            points.Add(new PointF(ucl25[j].Frequency, ucl25[j].Level));
                        }

                    }
                    plsHtl_.Points.AddRange(points25.ToArray());
                    plsHtl.Points.AddRange(points.ToArray());
                    plsHtl.Pen = new Pen(BetweenTresholdsColor, 1);
                    // With a transparent pen this polyline's line is not visible; it exists to
                    // carry the symbol set below.
                    plsHtl_.Pen = new Pen(Color.Transparent, 1);

                    plsHtl_.Volatile = false;

                    // The symbol image depends on the constructor's ear and is loaded from disk
                    // again on every show.
                    plsHtl_.LinePointSymbol = CreateHtlSymbol(imagesDir, this.ear);
                }
                layers.Insert(this.layer + 4, plsHtl);
                layers.Insert(this.layer + 5, plsHtl_);

                // The Ucl pair is reset the same way before it is refilled.
                base.layers.Remove(layer + 6);
                base.layers.Remove(layer + 7);
                plsUcl.Points.Clear();
                plsUcl_.Points.Clear();

                plsUcl.Tag = new ShapeTag(CurveShapeType.NonCurve);
                plsUcl_.Tag = new ShapeTag(CurveShapeType.NonCurve);
                points = new System.Collections.Generic.List<PointF>();

                points25 = new System.Collections.Generic.List<PointF>();

                // The same substitution rules as the shaded polygon apply, but each candidate is
                // also kept only when htl (the fetched Ucl curve) has visible points on both sides
                // of its frequency.
                if (hl_.Count > 2)
                {
                    for (int j = 0; j < ucl.Count; j++)
                    {
                        if (ucl[j].Visible)
                        {
                            if (this.LeftAndRightPointsAreVisible(ucl[j].Frequency, htl))
                            {
                                points.Add(new PointF(ucl[j].Frequency, ucl[j].Level));
                            }
                        }
                        else if (ucl[j].Frequency == 10000)
                        {
                            if (ucl[j - 1].Frequency == 8000 && ucl[j - 1].Visible)
                            {
                                if (this.LeftAndRightPointsAreVisible(ucl[j].Frequency, htl))
                                {
                                    points.Add(new PointF(ucl[j].Frequency, ucl[j - 1].Level));
                                }
                            }
                            else
                            {
                                if (this.LeftAndRightPointsAreVisible(hl[j].Frequency, htl))
                                {
                                    points.Add(new PointF(hl[j].Frequency, hl[j - 1].Level));
                                }
                            }
                        }
                        else
                        {
                            if (this.LeftAndRightPointsAreVisible(hl[j].Frequency, htl))
                            {
                                points.Add(new PointF(hl[j].Frequency, hl[j].Level));

                            }
                        }
                    }
                }
                else
                {
                    // With two or fewer HL points, Ucl points are used whether visible or not and
                    // are filtered only by the both-sides test.
                    for (int j = 0; j < ucl.Count; j++)
                    {
                        if (this.LeftAndRightPointsAreVisible(ucl[j].Frequency, htl))
                        {
                            points.Add(new PointF(ucl[j].Frequency, ucl[j].Level));
                        }
                    }
                }
                // Ucl symbol points are every visible interpolated Ucl point, provided the fetched
                // curve has any visible point.
                if (ucl.Count > 0 && htl.AnyVisiblePoints)
                {
                    for (int j = 0; j < ucl.Count; j++)
                    {
                        if (ucl[j].Visible == true)
                        {
                            points25.Add(new PointF(ucl[j].Frequency, ucl[j].Level));
                        }
                    }
                }




                plsUcl.Points.AddRange(points.ToArray());
                plsUcl.Pen = new Pen(BetweenTresholdsColor, 1);
                plsUcl.Volatile = false;

                plsUcl_.Points.AddRange(points25.ToArray());
                plsUcl_.Pen = new Pen(Color.Transparent, 1);
                plsUcl_.Volatile = false;

                // Ucl symbols use one image whatever the ear.
                plsUcl_.LinePointSymbol = CreateUclSymbol(imagesDir);

                this.layers.Insert(this.layer + 6, plsUcl);
                this.layers.Insert(this.layer + 7, plsUcl_);
            }
        }

        /// <summary>
        /// Create a LinePointSymbol
        /// </summary>
        private static LinePointSymbol CreateUclSymbol(string path)
        {
            // Image.FromFile throws when the file is missing or is not a readable image, so the
            // show fails in that case.
            string fileName = Path.Combine(path, "141.emf");
            Image thresholdImage = Image.FromFile(fileName);
            return new LinePointSymbol(thresholdImage);
        }

        /// <summary>
        /// Create a LinePointSymbol
        /// </summary>
        private static LinePointSymbol CreateHtlSymbol(string path, Ear ear)
        {
            // Left ear picks one file; any other Ear value picks the other.
            string fileName = ear == Ear.Left ? Path.Combine(path, "24.emf") : Path.Combine(path, "65.emf");

            Image thresholdImage = Image.FromFile(fileName);
            LinePointSymbol symbol = new LinePointSymbol(thresholdImage);

            return symbol;
        }

        /// <summary>
        /// Check the the curve conatains at least one visible point 
        /// before and at least on point after the given frequenvy.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="audiogramCurve"></param>
        /// <returns></returns>
        private bool LeftAndRightPointsAreVisible(int frequency, IToneAudiogramCurve audiogramCurve)
        {
            // Both tests are inclusive, so a single visible point exactly at the frequency
            // satisfies both. For example, with visible points at 500 and 2000 Hz, 1000 gives
            // true, 500 gives true and 4000 gives false. An empty curve gives false.
            bool foundPointBeforeFreqency = false;
            bool foundPointAfterFrequency = false;


            for (int i = 0; i < audiogramCurve.Count; i++)
            {
                if ((audiogramCurve[i].Frequency <= frequency) && audiogramCurve[i].Visible)
                {
                    foundPointBeforeFreqency = true;
                }

                if ((audiogramCurve[i].Frequency >= frequency) && audiogramCurve[i].Visible)
                {
                    foundPointAfterFrequency = true;
                }
            }

            if (foundPointBeforeFreqency && foundPointAfterFrequency)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The shaded layers are removed only when this instance draws them; layer+4 to layer+7 are
        /// removed in every case.
        /// </summary>
        protected override void _Hide()
        {
            if (showShadedArea)
            {
                base.layers.Remove(layer + 2);
            }

            if (showShadedArea)
            {
                base.layers.Remove(layer + 3);
            }

            base.layers.Remove(layer + 4);
            base.layers.Remove(layer + 5);
            base.layers.Remove(layer + 6);
            base.layers.Remove(layer + 7);
        }

        /// <summary>
        /// Only records the fitting details; the ear, curves and pen factor are not used here.
        /// </summary>
        public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
        {
            this.fittingDetails = fittingDetails;
        }
    }

    /// <summary>
    /// Shaded variant at base layer 72000, so its polygons sit in layers 72002 and 72003.
    /// </summary>
    internal class UnusableAreaOverlay : AudiogramOverlay
    {
        public UnusableAreaOverlay(Graph parent, CurveShapeType shapeType, IAudiogramCurveSet audiogramData, Ear ear, GuiColors guiColors, ICommonView viewSettings)
            : base(parent, shapeType, audiogramData, ear, true, guiColors, viewSettings)
        {
            this.layer = 72000;
        }

        ~UnusableAreaOverlay()
        {
            this.Dispose();
        }

        /// <summary>
        /// Dispose to free up shapes created.
        /// </summary>
        public override void Dispose()
        {
            // Suppresses finalization, then lets the base release the four polylines.
            GC.SuppressFinalize(this);
            base.Dispose();
        }
    }

    /// <summary>
    /// Line-and-symbol variant at base layer 76000, using layers 76004 to 76007.
    /// </summary>
    internal class ReferencedAudiogramOverlay : AudiogramOverlay
    {
        public ReferencedAudiogramOverlay(Graph parent, CurveShapeType shapeType, IAudiogramCurveSet audiogramData, Ear ear, GuiColors guiColor, ICommonView viewSettings)
            : base(parent, shapeType, audiogramData, ear, false, guiColor, viewSettings)
        {
            this.layer = 76000;
        }

        ~ReferencedAudiogramOverlay()
        {
            this.Dispose();
        }

        /// <summary>
        /// Dispose to free up shapes created.
        /// </summary>
        public override void Dispose()
        {
            GC.SuppressFinalize(this);
            base.Dispose();
        }
    }
}
