/*
 * Draws severity bands on a graph: each band becomes a filled polygon between its lower and upper
 * boundary curves, interpolated to the current view scale, plus an optional text headline. The
 * shapes live in two arrays with one slot per band; the arrays are created on the first Update and
 * reused afterwards, and each Update refills every slot in place. Show runs Update and then
 * inserts both arrays into fixed layers 71000 and 71001, and Hide removes them. UpdateData swaps
 * in a new band set and redraws at once.
 */
using GuiColors = BriteMex.Plugin.Rem.Data.Configuration.GuiColors;
using System.Collections.Generic;
using System;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal class SeverityOverlay : Graph.Overlay
    {
        /// <summary>
        /// Fixed layer keys, numerically between the speech banana's 70000/70001 and the 72000 base
        /// of UnusableAreaOverlay.
        /// </summary>
        private const uint SeverityBandsLayer = 71000;
        private const uint SeverityHeadlinesLayer = 71001;

        private const int HeadlinesFontSize = 10;

        /// <summary>
        /// One polygon and one text shape per band, indexed like severityBandsHL.
        /// </summary>
        private FillPolygonShape[] severityBandShapes;
        private TextShape[] severityHeadline;
        private ISeverityBands severityBandsHL;

        FontFamily fontFamily;
        Color color;
        FittingDetailsSettings fittingDetails;

        public SeverityOverlay(Graph parent, CurveShapeType shapeType, ISeverityBands severityBandsHL, Color color, FontFamily fontFamily, GuiColors guiColors, ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            this.fontFamily = fontFamily;
            this.color = color;
            this.severityBandsHL = severityBandsHL;
        }

        /// <summary>
        /// Update the overlay using new severity band data.
        /// </summary>
        /// <param name="severityBandsHL">Severity bands to show.</param>
        public void UpdateData(ISeverityBands severityBandsHL)
        {
            this.severityBandsHL = severityBandsHL;
            this.Update();
        }

        public void Update()
        {
            // The arrays are sized from the band count only when null, that is on the first Update
            // or after Dispose; later calls reuse them.
            if (this.severityBandShapes == null)
            {
                this.severityBandShapes = new FillPolygonShape[this.severityBandsHL.Count];
                this.severityHeadline = new TextShape[this.severityBandsHL.Count];
            }

            for (int iBand = 0; iBand < this.severityBandsHL.Count; iBand++)
            {
                // Each slot gets its polygon and headline together, so a null polygon means the
                // headline is also unset.
                if (this.severityBandShapes[iBand] == null)
                {
                    this.severityBandShapes[iBand] = new FillPolygonShape();
                    this.severityBandShapes[iBand].Tag = new ShapeTag(CurveShapeType.NonCurve);

                    this.severityHeadline[iBand] = new TextShape();
                    this.severityHeadline[iBand].Tag = new ShapeTag(CurveShapeType.NonCurve);
                }

                // Shapes are refilled in place rather than replaced.
                this.DrawSeverityBand(this.severityBandsHL[iBand], this.severityBandShapes[iBand]);
                this.DrawHeadlines(this.severityBandsHL[iBand], this.severityHeadline[iBand]);
            }
        }

        protected override void _Show()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.SeverityBandsOverlay.Show()");

            this.Update();

            // Update has always allocated the arrays by this point; with zero bands nothing is
            // inserted.
            if (this.severityBandShapes.Length > 0)
            {
                base.layers.Insert(SeverityBandsLayer, this.severityBandShapes);
                base.layers.Insert(SeverityHeadlinesLayer, this.severityHeadline);
            }
        }

        protected override void _Hide()
        {
            // The null check covers a Hide after Dispose, which nulls the polygon array.
            if (this.severityBandShapes != null && this.severityBandShapes.Length > 0)
            {
                base.layers.Remove(SeverityBandsLayer);
                base.layers.Remove(SeverityHeadlinesLayer);
            }
        }

        private void DrawHeadlines(BriteMex.Plugin.Shared.Vsm.Data.Configuration.ISeverityBand severityBand, TextShape headlineShape)
        {
            // Only bands that also implement ISymbolPoint get a headline; for other bands the text
            // shape is left as it was.
            ISymbolPoint symbol = severityBand as ISymbolPoint;

            if (symbol != null)
            {
                headlineShape.Alignment = StringAlignment.Near;
                headlineShape.LineAlignment = StringAlignment.Center;
                /// level must be converted to SPL if current view mode is set to DB SPL.
                int level = ViewSettings.ViewModeScale == GraphType.DbSPL
                    ? Hl2Spl.HL2SPL(symbol.Frequency, symbol.Level, this.parent.Ear)
                    : symbol.Level;
                // The headline is anchored at the symbol's frequency and level, left aligned and
                // vertically centred on that point.
                headlineShape.Point = new PointF(symbol.Frequency, level);
                headlineShape.Text = symbol.SymbolDefinition;
                headlineShape.ForeColor = Color.FromArgb(64, 64, 64);
                headlineShape.Volatile = false;
            }
        }

        private void DrawSeverityBand(BriteMex.Plugin.Shared.Vsm.Data.Configuration.ISeverityBand severityBand, FillPolygonShape severityBandShape)
        {
            // Counts are compared before interpolation; the loop below then reads the interpolated
            // upper curve using the lower curve's count.
            if (severityBand.LowerBoundaryCurve.Count != severityBand.UpperBoundaryCurve.Count)
            {
                throw new System.ArgumentException("Lower and upper boundary curve must have same resolution.");
            }

            severityBandShape.Points.Clear();

            var lowerInp = Interpolation.AudiogramInterpolation(severityBand.LowerBoundaryCurve, ViewSettings.ViewModeScale, parent.Ear, false);
            var upperInp = Interpolation.AudiogramInterpolation(severityBand.UpperBoundaryCurve, ViewSettings.ViewModeScale, parent.Ear, false);
            var numPoints = lowerInp.Count;

            var pointLowerArray = new List<PointF>(numPoints);
            var pointUpperArray = new List<PointF>(numPoints);

            for (int iToneFreq = 0; iToneFreq < numPoints; iToneFreq++)
            {
                pointLowerArray.Add(new PointF(lowerInp[iToneFreq].Frequency, lowerInp[iToneFreq].Level));
                pointUpperArray.Add(new PointF(upperInp[iToneFreq].Frequency, upperInp[iToneFreq].Level));
            }

            // Upper points run in frequency order and lower points are reversed, so the outline
            // goes out along the upper boundary and back along the lower. With three points each,
            // the vertices are U0, U1, U2, L2, L1, L0.
            pointLowerArray.Reverse();

            // The previous brush is disposed before a new one replaces it on every redraw.
            if (severityBandShape.Brush != null)
            {
                severityBandShape.Brush.Dispose();
            }

            severityBandShape.Brush = new SolidBrush(severityBand.Color);
            severityBandShape.Volatile = false;
            severityBandShape.Points.AddRange(pointUpperArray);
            severityBandShape.Points.AddRange(pointLowerArray);
        }

        public override void Dispose()
        {
            // Only the polygon brushes are released and the array is nulled, so a later Update
            // allocates fresh shapes.
            if (this.severityBandShapes != null)
            {
                foreach (FillPolygonShape shape in this.severityBandShapes)
                {
                    if (shape.Brush != null)
                    {
                        shape.Brush.Dispose();
                    }

                    shape.Brush = null;
                }

                this.severityBandShapes = null;
            }
        }

        public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
        {
            // Only records the fitting details.
            this.fittingDetails = fittingDetails;
        }

        /// <summary>
        /// Update fonts to reflect resize.
        /// </summary>
        /// <param name="height">New height of control.</param>
        public override void Resize(int height)
        {
            // Does nothing before the first Update has created the headline shapes.
            if (this.severityHeadline != null)
            {
                // Font size grows with the square root of the height: a height of 400 gives 20 *
                // 0.5 = 10, and a height of 100 gives 5.
                float emSize = (float)(Math.Sqrt(height) * .5);

                for (int iHeadLine = 0; iHeadLine < this.severityHeadline.Length; iHeadLine++)
                {
                    this.severityHeadline[iHeadLine].Font = new Font(this.fontFamily, emSize);
                }
            }
        }
    }
}
