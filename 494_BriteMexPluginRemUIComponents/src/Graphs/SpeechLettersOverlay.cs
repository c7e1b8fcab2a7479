/*
 * Draws speech symbols as text letters at frequency and level points on the graph.
 * UpdateSpeechLetterData runs from the constructor and from UpdateOverlay. It rebuilds the letters
 * from the symbol points inside the graph's frequency range and stores each letter's frequency and
 * HL and SPL levels in the inherited Hz_ and y_ arrays. Update moves each letter to its level for
 * the active view scale. ShowWithinRange blanks letters outside the vertical range rather than
 * removing them, so the whole array stays in the layers as one entry under key 74000.
 */
using Point = System.Drawing.Point;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal class SpeechLettersOverlay : SpeechFigureOverlay
    {
        /// <summary>
        /// Size of the first font only; Resize gives each letter a font scaled to the graph height.
        /// </summary>
        private const int SpeechLetterFontSize = 12;

        /// <summary>
        /// Letters packed in the order of the kept points; index i matches Hz_, y_ and symbol_.
        /// </summary>
        private BriteMex.BaseGraph.TextShape[] speechLetter_;
        private Font font;
        private Color color;
        /// <summary>
        /// Each letter's symbol text, kept so ShowWithinRange can restore it after blanking.
        /// </summary>
        private string[] symbol_;
        private FontFamily fontFamily;

        public SpeechLettersOverlay(Graph parent, CurveShapeType shapeType,
            ISymbolPoints definitionHL, Color color,
            FontFamily fontFamily,
            Data.Configuration.GuiColors guiColors, Data.Configuration.ICommonView viewSettings)
            : base(parent, shapeType, definitionHL.Count, guiColors, viewSettings)
        {
            this.fontFamily = fontFamily;
            this.font = new Font(fontFamily, SpeechLettersOverlay.SpeechLetterFontSize);
            this.color = color;

            // Runs after font is assigned, so the letters are built with it from the start.
            UpdateSpeechLetterData(parent, shapeType, definitionHL, color, fontFamily);

            OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.SpeechLettersOverlay constructed");
        }

        public override void UpdateOverlay(ISymbolPoints definitionHL)
        {
            UpdateSpeechLetterData(parent, shapeType, definitionHL, color, fontFamily);
        }

        private void UpdateSpeechLetterData(Graph parent, CurveShapeType shapeType,
            ISymbolPoints definitionHL, Color color,
            FontFamily fontFamily)
        {
            int n;
            int count = definitionHL.Count;
            // Allocates for every point and trims afterwards, replacing the letters from any
            // earlier call.
            speechLetter_ = new TextShape[count];
            symbol_ = new string[count];
            int min_cB = parent.MinY;
            int max_cB = parent.MaxY;

            if (count > 0)
            {
                int i = 0;
                n = 0;
                do
                {
                    ISymbolPoint pt = definitionHL[i];
                    // Points outside Graph.Min_Hz to Graph.Max_Hz are skipped, and n counts only
                    // the kept ones.
                    if (pt.Frequency >= Graph.Min_Hz && pt.Frequency <= Graph.Max_Hz)
                    {
                        Hz_[n] = pt.Frequency;
                        y_[GraphType.SPL][n] = Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear);
                        y_[GraphType.HL][n] = pt.Level;
                        TextShape speechLetter = new TextShape();
                        speechLetter_[n] = speechLetter;
                        speechLetter.Tag = new ShapeTag(shapeType);
                        speechLetter.Alignment = StringAlignment.Center;
                        speechLetter.LineAlignment = StringAlignment.Center;
                        speechLetter.Point = new Point(pt.Frequency, Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear));
                        speechLetter.Volatile = false;
                        symbol_[n] = pt.SymbolDefinition;
                        // This first visibility test uses the SPL level whatever the view scale;
                        // ShowWithinRange repeats it for the active scale when shown.
                        speechLetter.Text = (Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear) < max_cB &&
                            Hl2Spl.HL2SPL(definitionHL[i].Frequency, definitionHL[i].Level, parent.Ear) > min_cB ? pt.SymbolDefinition : "");
                        speechLetter.Font = font;
                        speechLetter.ForeColor = color;
                        n++;
                    }
                    i++;
                }
                while (i < count);
                // After the loop i equals count, so trimming happens only when some points were
                // skipped.
                if (n < i)
                {
                    System.Array.Resize(ref Hz_, n);
                    System.Array.Resize(ref speechLetter_, n);
                    System.Array.Resize(ref symbol_, n);
                }
            }
        }

        /// <summary>
        /// Runs Dispose if it was never called; Dispose suppresses finalization once it clears the
        /// letters.
        /// </summary>
        ~SpeechLettersOverlay()
        {
            Dispose();
        }

        public override void Dispose()
        {
            if (speechLetter_ != null)
            {
                System.GC.SuppressFinalize(this);
                // Nulling the letters makes repeated Dispose calls do nothing.
                speechLetter_ = null;
                symbol_ = null;
                base.Dispose();
                OdsTrace.Instance.WriteVerbose("- Plugin.Rem.UI.Components.SpeechLettersOverlay disposed");
            }
        }

        protected override void _Show()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.SpeechLettersOverlay.Show()");

            Update();
            ShowWithinRange(parent.MinY, parent.MaxY);
            // Removes any earlier entry under the key before inserting the current array, which
            // UpdateOverlay may have replaced.
            layers.Remove(74000u);
            layers.Insert(74000u, speechLetter_);
        }

        protected override void _Hide()
        {
            OdsTrace.Instance.WriteVerbose("- UI.Components.SpeechLettersOverlay.Hide()");
            layers.Remove(74000u);
        }

        public override void Update()
        {
            int count = speechLetter_.Length;
            if (count > 0)
            {
                TextShape speechLetter;
                Point position = new Point();
                int i = count;
                int[] y = y_[GraphType.HL];
                do
                {
                    i--;
                    position.X = Hz_[i];
                    // Any scale other than HL converts the stored HL level to SPL for the parent's
                    // ear.
                    position.Y = (ViewSettings.ViewModeScale == GraphType.HL) ?
                        y[i] :
                        Hl2Spl.HL2SPL(Hz_[i], y[i], parent.Ear);
                    speechLetter = speechLetter_[i];
                    speechLetter.Point = position;
                }
                while (i > 0);
            }
        }

        public override void Resize(int height)
        {
            // A zero height is skipped, since it would give a font size of zero.
            if ((speechLetter_ != null) && (height != 0))
            {
                // Size grows with the square root of the height, for example 400 gives 10 points;
                // the font field is not changed, so letters rebuilt by UpdateOverlay start at 12
                // points again.
                float size = (float)System.Math.Sqrt(height) * 0.5f;
                for (int i = 0; i < speechLetter_.Length; i++)
                {
                    speechLetter_[i].Font = new Font(font.FontFamily, size);
                }
            }
        }

        private void ShowWithinRange(int minY, int maxY)
        {
            int length = speechLetter_.Length;
            if (length > 0)
            {
                int i = length;
                int y;
                // As in Update, every scale other than HL places the letters at their SPL level.
                int[] rowY = y_[ViewSettings.ViewModeScale == GraphType.HL ? GraphType.HL : GraphType.SPL];
                do
                {
                    i--;
                    y = rowY[i];
                    // Exclusive bounds: a letter exactly at minY or maxY is blanked.
                    speechLetter_[i].Text = y < maxY && y > minY ? symbol_[i] : "";
                }
                while (i > 0);
            }
        }
    }
}
