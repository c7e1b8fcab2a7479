/*
 * Marks each tinnitus point from the audiogram data with a letter T at its pitch frequency and
 * loudness level. UpdateTinnitusShapes discards the current markers and builds new ones on every
 * show and every UpdateOverlay. It then inserts them as one array under the layer key held in
 * layer. Font size follows the graph height through CalculateFontsize. The marker color tells
 * binaural points apart from those of the ear given to the constructor.
 */
using Point = System.Drawing.Point;
using System;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;
using CommonDataTypes = BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal class TinnitusOverlay : Graph.Overlay
    {
        /// <summary>
        /// Factor on the square root of the graph height, for example a height of 400 gives 15
        /// points.
        /// </summary>
        private const float relativeTinnitusFontSize = 0.75f;
        /// <summary>
        /// Fallback size when the height is zero or there is no shape list.
        /// </summary>
        private const int tinnitusFontSize = 16;

        private IAudiogramCurveSet audiogramData;
        /// <summary>
        /// Layer key for the marker array, set to 76100 in the constructor.
        /// </summary>
        internal uint layer;
        private CommonDataTypes.Ear ear;

        private List<TextShape> tinnitusPointShapes;

        private Font font = new Font(new FontFamily("Tahoma"), 16f, FontStyle.Regular);

        public TinnitusOverlay(Graph parent, CurveShapeType shapeType, IAudiogramCurveSet audiogramData, CommonDataTypes.Ear ear, Data.Configuration.GuiColors guiColors, Data.Configuration.ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            this.audiogramData = audiogramData;
            this.ear = ear;
            layer = 76100u;
            tinnitusPointShapes = new List<TextShape>();

            OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.Tinnitus constructed");
        }

        ~TinnitusOverlay()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes every marker and nulls the list, so a second call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (tinnitusPointShapes != null)
            {
                foreach (TextShape shape in tinnitusPointShapes)
                {
                    SafeDispose(shape);
                }
                tinnitusPointShapes = null;

                System.GC.SuppressFinalize(this);
                OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.TinnitusOverlay disposed");
            }
        }

        private void SafeDispose(TextShape shape)
        {
            if (shape != null) shape.Dispose();
        }

        protected override void _Show()
        {
            UpdateTinnitusShapes();
        }

        public override void Resize(int height)
        {
            if (tinnitusPointShapes != null && height != 0)
            {
                var fontSize = CalculateFontsize(height);
                // One shared font is assigned to every marker.
                font = new Font(font.FontFamily, fontSize);
                for (int i = 0; i < tinnitusPointShapes.Count; i++)
                {
                    tinnitusPointShapes[i].Font = font;
                }
            }
        }

        private float CalculateFontsize(int height)
        {
            float fontSize = tinnitusFontSize;
            if (tinnitusPointShapes != null && height != 0)
                fontSize = (float)Math.Sqrt(height) * relativeTinnitusFontSize;
            return fontSize;
        }

        private void UpdateTinnitusShapes()
        {
            List<TinnitusPoint> tinnitusPoints = audiogramData.GetAllTinnitusPoints();
            // Removes the previous array before clearing the list, so the layers never hold a
            // stale set; with no points the layer stays empty.
            layers.Remove(layer);
            tinnitusPointShapes.Clear();
            if (tinnitusPoints.Count > 0)
            {
                font = new Font(font.FontFamily, CalculateFontsize(parent.Height));
                foreach (TinnitusPoint point in tinnitusPoints)
                {
                    // Loudness is scaled by 10 and rounded by Convert.ToInt32, for example 4.5
                    // becomes 45; only the SPL scale converts it with Hl2Spl, and any other scale
                    // uses that value directly.
                    int y = ViewSettings.ViewModeScale == (GraphType.SPL) ? Hl2Spl.HL2SPL(point.PitchFrequency, Convert.ToInt32(point.LoudnessLevel * 10), parent.Ear) : Convert.ToInt32(point.LoudnessLevel * 10);

                    // Points outside the graph's frequency range get no marker.
                    if (point.PitchFrequency >= Graph.Min_Hz && point.PitchFrequency <= Graph.Max_Hz)
                    {
                        TextShape loudnessPointShape = new TextShape();
                        loudnessPointShape.Tag = new ShapeTag(shapeType);
                        loudnessPointShape.Alignment = StringAlignment.Center;
                        loudnessPointShape.LineAlignment = StringAlignment.Center;
                        loudnessPointShape.Point = new Point(point.PitchFrequency, y);
                        loudnessPointShape.Volatile = false;
                        loudnessPointShape.Text = "T";
                        loudnessPointShape.Font = font;
                        // Binaural points are black; the others take the frame pen color of the
                        // ear passed to the constructor, not the parent graph's ear.
                        if (point.IsBinaural)
                        {
                            loudnessPointShape.ForeColor = Color.Black;
                        }
                        else
                        {
                            loudnessPointShape.ForeColor = Data.Configuration.CommonUI.Instance.FramePen[ear].Color;
                        }
                        tinnitusPointShapes.Add(loudnessPointShape);
                    }
                }
                // Inserts a copy of the list as an array, so later changes to the list reach the
                // layers only on the next rebuild.
                layers.Insert(layer, tinnitusPointShapes.ToArray());
            }
        }

        protected override void _Hide()
        {
            layers.Remove(layer);
        }

        /// <summary>
        /// Ignores its arguments and rebuilds from the audiogram data held since construction.
        /// </summary>
        public override void UpdateOverlay(CommonDataTypes.Ear ear, Data.StateStore.IHasCurves hasCurves, Data.Configuration.FittingDetailsSettings fittingDetails, float penFactor)
        {
            UpdateTinnitusShapes();
        }
    }
}
