/*
 * Draws the speech banana, a closed region whose outline is defined in dB HL. The outline is
 * converted to the graph's current view scale and drawn both as a fill and as a one-pixel frame.
 * Both shapes are created once in the constructor and refilled by Update, which Show calls before
 * inserting them into layers 70000 and 70001. A new definition passed to UpdateOverlay is only
 * stored, and it is drawn at the next Update.
 */
using System;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    /// <summary>
    /// Shows speech banana (defein in dB HL) interpolated to the current graph mode.
    /// </summary>
    internal class SpeechBananaOverlay : Graph.Overlay
    {
        /// <summary>
        /// The eleven frequencies, 125 to 8000 Hz, at which the converted definition is sampled.
        /// </summary>
        private static int[] audiometricFrequencies = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        private const uint SpeechBananaLayer = 70000;
        private const uint SpeechBananaFrameLayer = 70001;

        private FillPolygonShape speechBanana;
        private PolyLineShape speechBananaFrame;
        private IToneAudiogramCurve definitionHL;
        private FittingDetailsSettings fittingDetails;

        public SpeechBananaOverlay(Graph parent, CurveShapeType shapeType, IToneAudiogramCurve definitionHL, Color color, Color fillColor, GuiColors guiColors, ICommonView viewSettings)
            : base(parent, shapeType, guiColors, viewSettings)
        {
            this.definitionHL = definitionHL;

            // Fill and frame colours are passed separately; both shapes carry the given shape type
            // tag.
            this.speechBanana = new FillPolygonShape();
            this.speechBanana.Tag = new ShapeTag(shapeType);
            this.speechBanana.Brush = new SolidBrush(fillColor);
            this.speechBanana.Volatile = false;
            this.speechBananaFrame = new PolyLineShape();
            this.speechBananaFrame.Tag = new ShapeTag(shapeType);
            this.speechBananaFrame.Pen = new Pen(color, 1);
            this.speechBananaFrame.Volatile = false;
        }

        /// <summary>
        /// Fires when the speech banana definition is updated.
        /// </summary>
        public override void UpdateOverlay(IToneAudiogramCurve definitionHL)
        {
            // Stores the definition without redrawing; Update or the next Show draws it.
            this.definitionHL = definitionHL;
        }

        public void Update()
        {
            // Points are cleared first, so the early return below leaves both shapes empty.
            this.speechBanana.Points.Clear();
            this.speechBananaFrame.Points.Clear();

            var referenceCurve = Hl2Spl.HlSplConversionReferenceCurve(this.parent.Ear);

            // Without an HL-to-SPL reference curve for the parent graph's ear, nothing is drawn.
            if (referenceCurve.Count < 1)
            {
                return;
            }

            // Interpolate definition to audiometric frequencies.
            var interpolatedDefinition = AudiogramHlSplConversion.HlSplCurveConversion(this.definitionHL, GraphType.DbHL, ViewSettings.ViewModeScale, referenceCurve, audiometricFrequencies);

            // One extra slot repeats the first point to close the outline; with 11 converted
            // points the array holds 12, and the last equals the first.
            PointF[] definitionShape = new PointF[interpolatedDefinition.Count + 1];

            for (int i = 0; i < interpolatedDefinition.Count; i++)
            {
                definitionShape[i].X = interpolatedDefinition[i].Frequency;
                definitionShape[i].Y = interpolatedDefinition[i].Level;
            }

            definitionShape[interpolatedDefinition.Count].X = definitionShape[0].X;
            definitionShape[interpolatedDefinition.Count].Y = definitionShape[0].Y;

            this.speechBanana.Points.AddRange(definitionShape);
            this.speechBananaFrame.Points.AddRange(definitionShape);
        }


        protected override void _Show()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.SpeechBananaOverlay.Show()");

            this.Update();

            base.layers.Insert(SpeechBananaLayer, this.speechBanana);
            base.layers.Insert(SpeechBananaFrameLayer, this.speechBananaFrame);
        }

        protected override void _Hide()
        {
            base.layers.Remove(SpeechBananaLayer);
            base.layers.Remove(SpeechBananaFrameLayer);
        }

        /// <summary>
        /// Free underlying resources.
        /// </summary>
        public override void Dispose()
        {
            // Releases the fill brush and clears the reference to it.
            if (this.speechBanana.Brush != null)
            {
                this.speechBanana.Brush.Dispose();
            }

            this.speechBanana.Brush = null;
        }

        public override void UpdateOverlay(Ear ear, IHasCurves hasCurves, FittingDetailsSettings fittingDetails, float penFactor)
        {
            // Records the fitting details only.
            this.fittingDetails = fittingDetails;
        }

        /// <summary>
        /// Fires when overlay is resized.
        /// </summary>
        /// <param name="width">New optimal width of overlay.</param>
        public override void Resize(int width)
        {

        }
    }
}
