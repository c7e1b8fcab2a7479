/*
 * Draws a speech-audiogram legend table. A heading band carries right, left and masked labels, and
 * below it one block of four rows is drawn, or three blocks when `View` is `All`. `SetValue` reads
 * the aided condition and view from the attribute table and picks the vertical heading text. For
 * each block, `DrawColumns` takes the audiogram from `Data`, keeps the measurements of the current
 * aiding and drops maskers. `DrawSymbols` then writes one row per transducer group and SNR on/off
 * combination that has data: five symbol columns around a description field. Rows that stay
 * unfilled in a block are padded with empty gray boxes, and all layout sizes are derived from
 * `symbolsize` each time `DrawGraph` runs.
 */
namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Plugin;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    public class SpeechLegend : GraphBase, ISpeechPrint
    {
        /// <summary>
        /// Aiding filter used by `DrawColumns`; in `All` view `DrawGraph` overwrites it for each
        /// block, so afterwards it holds the last block's value.
        /// </summary>
        private AidedCondition aidedCondition;
        private EarStates[] earstates;
        private AidedCondition[] aidedConditions;
        private List<TransducerGroup> transducerGroups;
        /// <summary>
        /// Vertical heading for single view, chosen in `SetValue` from `AidedCondition`.
        /// </summary>
        private string AidedString;
        private string[] AidedStrings;
        private ViewType view;
        /// <summary>
        /// Base unit for every size in the table; see `DrawGraph` for the derived spacings.
        /// </summary>
        private int symbolsize;
        private const int MaxRows = 4;
        private const int initPostX = 15;
        private int lineSpace;
        private int colSpace;
        private int lineSpaceH;
        private int descriptionWidth;

        protected override void DrawGraph(PaintEventArgs e)
        {
            int posX = SpeechLegend.initPostX;
            int posY = 0;
            int noRows = 0;

            // Get the Graphics object.
            Graphics formGraphics = e.Graphics;

            // Worked example with `symbolsize` 30: `lineSpace` 26, `colSpace` 27,
            // `descriptionWidth` 190, `lineSpaceH` 20, so one row spans 5*27+190 = 325 pixels.
            lineSpace = symbolsize - 4;
            colSpace = symbolsize - 3;
            descriptionWidth = symbolsize + 160;
            lineSpaceH = symbolsize - 10;
            int emptyrows = 0;

            // Fill Form area with some colors
            formGraphics.FillRectangle(new SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(0, 0, 500, 300));

            // Draw Headings 
            DrawHeadings(formGraphics, ref posX, ref posY);

            // `DrawHeadings` leaves `posY` at 6; adding `lineSpaceH` places the first row just
            // under the heading band, e.g. 6+20 = 26, which is where a heading box 26 high ends
            // when `symbolsize` is 30.
            posY = posY + lineSpaceH;

            // Draws the rotated side headings and returns the number of blocks: 3 in `All` view,
            // otherwise 1.
            int noRowSets = DrawAidedText(formGraphics);

            for (int i = 0; i < noRowSets; i++)
            {
                if (View == ViewType.All)
                {
                    AidedCondition = aidedConditions[i];
                }

                if (i != 0)
                {
                    // A 2-pixel gray separator, one pixel above the block, sits between blocks and
                    // spans the full row width.
                    formGraphics.DrawLine(new Pen(System.Drawing.Color.Gray, 2), SpeechLegend.initPostX, posY - 1, SpeechLegend.initPostX + 5 * colSpace + descriptionWidth, posY - 1);
                }

                noRows = 0;
                DrawColumns(formGraphics, ref posX, ref posY, ref noRows);

                // DrawSymbols sets noRows to MaxRows and pads its own rows, so after it runs this
                // is zero. When DrawColumns returns early, noRows stays zero and all rows are padded.
                emptyrows = MaxRows - noRows;

                DrawEmptyColumns(formGraphics, ref posX, ref posY, descriptionWidth, emptyrows);
            }
        }

        private int DrawAidedText(Graphics g)
        {
            int rows = 1;

            // Side headings are anchored at y = 75, 135 and 199 in `All` view, or at 75 alone
            // otherwise.
            float dy = 75f;

            if (View == ViewType.All)
            {
                rows = 3;
                DrawVerticalHeading(g, AidedStrings[0], dy);
                DrawVerticalHeading(g, AidedStrings[1], dy + 60);
                DrawVerticalHeading(g, AidedStrings[2], dy + 124);
            }
            else
            {
                DrawVerticalHeading(g, AidedString, dy);
            }
            return rows;
        }

        private void DrawColumns(Graphics g, ref int posX, ref int posY, ref int noRows)
        {
            // With no audiogram nothing is drawn and `noRows` stays 0, so `DrawGraph` pads all
            // four rows.
            IAudioMeasurement audiogram = ServiceUtil.GetAudiogramFrom(this.Data);
            if (audiogram != null)
            {
                var sets = audiogram.Speech.SpeechMeasurements
                    .Where(m => m.Aiding == this.AidedCondition).ToList();
                // No measurements for this aiding: return without drawing and let the caller pad
                // the block.
                if (sets.Count == 0)
                {
                    return;
                }
                // Masker measurements are excluded; if that leaves an empty list, `DrawSymbols`
                // still pads four empty rows itself.
                var filtered = sets.Where(m => m.Type != SpeechMeasurementType.Maskers).ToList();
                this.DrawSymbols(filtered, g, ref posX, ref posY, ref noRows);
            }
        }

        /// <summary>
        /// Sort key for the ear side: Left 0, Monaural 1, Right 2, anything else 3, so descriptions
        /// are joined left ear first.
        /// </summary>
        private static int sideToInt(EarStates side)
        {
            switch (side)
            {
                case EarStates.Left:
                    return 0;
                case EarStates.Monaural:
                    return 1;
                case EarStates.Right:
                    return 2;
            }

            return 3;
        }

        private static int sideComparison(ISpeechMeasurement a, ISpeechMeasurement b)
        {
            return sideToInt(a.Side).CompareTo(sideToInt(b.Side));
        }

        private static bool SnrEnabled(SnrMode snrMode)
        {
            return snrMode != SnrMode.None;
        }

        private void DrawSymbols(List<ISpeechMeasurement> speechSets, Graphics g, ref int posX, ref int posY, ref int noRows)
        {
            const string delimiter = "; ";

            SpeechSymbolProvider symbolCreator;
            // Without a symbol selection nothing is drawn and `noRows` keeps the caller's 0, so
            // `DrawGraph` pads the whole block.
            if (this.PluginConfiguration != null && this.PluginConfiguration.SymbolSelection != null)
            {
                symbolCreator = SpeechSymbolProvider.Create(this.PluginConfiguration.SymbolSelection);
            }
            else
            {
                // Normally never get here, but continue without correct graph is crazy!
                return;
            }

            // Set to four so the caller pads nothing; this method pads its own leftover rows at
            // the end.
            noRows = 4;
            int rowCount = 0;

            // Each transducer group gets a non-SNR row followed by an SNR row, but only
            // combinations with matching measurements produce a row and count in `rowCount`.
            foreach (TransducerGroup tg in this.transducerGroups)
            {
                foreach (bool inSnr in new List<bool> { false, true })
                {
                    // Keeps measurements with a non-empty curve, whose `SignalOutput1` transducer
                    // maps to this group, and whose SNR mode matches the pass.
                    List<ISpeechMeasurement> filteredSet = speechSets.Where(m => 
                        m.Curve.Count != 0 
                        && EnumUtil.GetTransducerGroupFrom(MeasCondHelper.GetTransducer(m.MeasCond.SignalOutput1)) == tg 
                        && SnrEnabled(m.MeasCond.SpeechMeasurementSnrMode) == inSnr).ToList();
                    filteredSet.Sort(sideComparison);

                    if (filteredSet.Count > 0)
                    {
                        rowCount++;

                        // The row's symbol comes only from the first measurement after sorting,
                        // and from its first curve point; the others contribute only descriptions.
                        ISpeechMeasurement first = filteredSet[0];

                        var meascond = first.MeasCond;
                        ISpeechPoint curve0 = first.Curve[0];
                        BriteMex.Plugin.Aud.Data.Configuration.Symbols symbols = symbolCreator.Convert(meascond, curve0);
                        // Clears the mask, side, no-response and `SquareMask` bits so each column
                        // below can add its own side and masking flags.
                        symbols &= ~BriteMex.Plugin.Aud.Data.Configuration.Symbols.CircleMask;
                        symbols &= ~BriteMex.Plugin.Aud.Data.Configuration.Symbols.End_Right_Left;
                        symbols &= ~BriteMex.Plugin.Aud.Data.Configuration.Symbols.NoResponse;
                        symbols &= ~BriteMex.Plugin.Aud.Data.Configuration.Symbols.SquareMask;
                        string comment2 = "";
                        foreach (ISpeechMeasurement single in filteredSet)
                        {
                            string symbolCommentx = single.Description;
                            if (string.IsNullOrWhiteSpace(symbolCommentx))
                            {
                                // Get default description ...
                                symbolCommentx = SpeechMeasurementAll.CreateLegendTextEx(single.MeasCond, true, false);
                            }

                            // Each description is compared with the whole text accumulated so far,
                            // not with the last one added. For example, A, A gives "A", but A, B,
                            // B gives "A; B; B".
                            if (comment2 != symbolCommentx)
                            {
                                if (comment2 != null && comment2.Length > 0)
                                {
                                    comment2 += delimiter + symbolCommentx;
                                }
                                else
                                {
                                    comment2 = symbolCommentx;
                                }
                            }
                        }

                        {
                            // Unmasked columns in the order right, left, normal, matching the
                            // Right-then-Left heading labels.
                            Symbols symbolsToDraw = symbols | Symbols.RightOnly;
                            this.DrawSymbol(g, symbolsToDraw, posX, posY);
                            posX += colSpace;

                            symbolsToDraw = symbols | Symbols.LeftOnly;
                            this.DrawSymbol(g, symbolsToDraw, posX, posY);
                            posX += colSpace;
                            
                            symbolsToDraw = symbols | Symbols.Normal;
                            this.DrawSymbol(g, symbolsToDraw, posX, posY);
                            posX += colSpace;
                        }

                        string symbolComment = comment2;

                        // Draws the joined descriptions and advances `posX` by `descriptionWidth`.
                        this.DrawCommentsField(g, ref posX, ref posY, descriptionWidth, symbolComment);

                        {
                            // Masked columns: right, then normal, both with the opposing-ear
                            // masker flag. Together with the three columns above this makes the
                            // five columns counted in the heading width.
                            Symbols symbolsToDraw = symbols | Symbols.RightOnly | Symbols.MaskerInOpposingEar;
                            this.DrawSymbol(g, symbolsToDraw, posX, posY);
                            posX += colSpace;

                            symbolsToDraw = symbols | Symbols.Normal | Symbols.MaskerInOpposingEar;
                            this.DrawSymbol(g, symbolsToDraw, posX, posY);
                        }

                        posX = initPostX;
                        posY += lineSpace;
                    }
                }
            }

            // If more than four rows were written, the count is negative and no padding is drawn.
            DrawEmptyColumns(g, ref posX, ref posY, descriptionWidth, 4 - rowCount);
        }

        /// <summary>
        /// Draws `rowsLeft` empty rows starting at `posX`/`posY`. It restores `posX`, advances
        /// `posY` by `rowsLeft*lineSpace`, and returns the x of the last box drawn, or the start x
        /// when `rowsLeft` is 0 or less.
        /// </summary>
        private int DrawEmptyColumns(Graphics g, ref int posX, ref int posY, int descriptionWidth, int rowsLeft)
        {
            int x = posX;
            int NewX = x;
            for (int i = 0; i < rowsLeft; i++)
            {
                g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));
                posX = posX + colSpace;

                g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));
                posX = posX + colSpace;

                g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));
                posX = posX + colSpace;

                // Report comment
                DrawCommentsField(g, ref posX, ref posY, descriptionWidth, string.Empty);

                g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));
                posX = posX + colSpace;

                g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));

                NewX = posX;

                posX = x;
                posY = posY + lineSpace;
            }
            return NewX;
        }

        /// <summary>
        /// Draw the Comment Fields in Plot
        /// </summary>
        /// <param name="g"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        /// <param name="width"></param>
        /// <param name="value"></param>
        private void DrawCommentsField(Graphics g, ref int posX, ref int posY, int width, string value)
        {
            //  Draw symbol box 
            g.FillRectangle(new SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(posX, posY, width, symbolsize - 4));
            // The field is `symbolsize-4` high, the same height as the symbol boxes, so rows line
            // up.
            g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, width, symbolsize - 4));

            // Draw Column Value
            g.DrawString(value, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), posX, posY + 3);
            posX = posX + width;
        }

        /// <summary>
        /// Draw the Heading of Table in Plot
        /// </summary>
        /// <param name="g"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        private void DrawHeadings(Graphics g, ref int posX, ref int posY)
        {
            int intx = posX;
            // The heading band width equals a full row: five symbol columns plus the description.
            int headingWidth = 5 * colSpace + descriptionWidth;
            Font f = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, FontStyle.Regular);

            // Symbol Group
            g.FillRectangle(new SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(posX, posY, headingWidth, symbolsize - 4));
            g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, headingWidth, symbolsize - 4));

            // Column Names
            string[] colNames = { StringResource.Left, "", StringResource.Right };

            // Headings
            posX += 3;
            // The Right label is red and the Left label blue; `posX` is advanced by fixed offsets
            // between labels.
            g.DrawString(StringResource.Right, f, new SolidBrush(System.Drawing.Color.Red), posX, posY + 2);
            posX += symbolsize + initPostX;

            g.DrawString(StringResource.Left, f, new SolidBrush(System.Drawing.Color.Blue), posX, posY + 2);
            posX += symbolsize + 171;

            g.DrawString(StringResource.Masked, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), posX, posY + 3);

            posX = intx;
            // Moves down only 6; the caller adds `lineSpaceH` to clear the heading band.
            posY = posY + 6;
        }

        /// <summary>
        /// Draw the side heading of the Legend pages
        /// </summary>
        /// <param name="g"></param>
        /// <param name="txt"></param>
        /// <param name="dy"></param>
        private void DrawVerticalHeading(Graphics g, string txt, float dy)
        {
            Font fnt = new System.Drawing.Font("Arial", 9, FontStyle.Regular);
            // Saving and restoring the state keeps the translation and rotation from affecting
            // later drawing.
            GraphicsState gs = g.Save();
            g.TranslateTransform(0,  dy);
            // After a -90 degree rotation the text runs upward from (0, dy).
            g.RotateTransform(-90);
            g.DrawString(txt, fnt, Brushes.Black, 0, 0);
            g.Restore(gs);
        }

        /// <summary>
        /// Draw the symbol into the plot
        /// </summary>
        /// <param name="g"></param>
        /// <param name="s"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        private void DrawSymbol(Graphics g, Symbols s, int posX, int posY)
        {
            const Symbols fallbackSymbols = Symbols.Unsupported;

            // Looks up the exact flag combination in the shared `PluginConfiguration.Instance`
            // rather than this control's `PluginConfiguration`. It falls back to `Unsupported`; if
            // neither is found, nothing is drawn, not even the box outline.
            if (!BriteMex.Plugin.Aud.Data.Configuration.PluginConfiguration.Instance.SymbolSelection.TryGetValue(s, out var sym))
            {
                if (!BriteMex.Plugin.Aud.Data.Configuration.PluginConfiguration.Instance.SymbolSelection.TryGetValue(fallbackSymbols, out sym))
                {
                    return;
                }
            }

            var bmp = sym.CreateImage();
            if (bmp != null)
            {
                // The image fills a `symbolsize` square, while the outline drawn next is
                // `symbolsize-3` by `symbolsize-4`.
                g.DrawImage(bmp, new Rectangle(posX, posY, symbolsize, symbolsize));
            }

            // rectangle and symbol 
            g.DrawRectangle(new Pen(System.Drawing.Color.Gray, 1), new System.Drawing.Rectangle(posX, posY, symbolsize - 3, symbolsize - 4));
        }

        /// <summary>
        /// Check symbol list
        /// </summary>
        /// <param name="sList"></param>
        /// <param name="symbol"></param>
        /// <returns></returns>
        private bool CheckList(List<Symbols> sList, Symbols symbol)
        {
            foreach (Symbols s in sList)
            {
                if (s == symbol)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void SetValue(string[,] attributes)
        {
            // The base call handles ear and padding; aiding and view are then reset to UnAided and
            // Single so that missing rows fall back to these defaults.
            base.SetValue(attributes);
            string attrValue = string.Empty;
            this.AidedCondition = AidedCondition.UnAided;
            View = ViewType.Single;

            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                attrValue = attributes[i, 1];

                // Empty values are skipped, so they keep the defaults rather than being parsed.
                if (attrValue != string.Empty)
                {
                    switch (attributes[i, 0])
                    {
                        case "AidedCondition":
                            this.AidedCondition = Utility.GetEnum<AidedCondition>(attrValue);
                            break;

                        case "View":
                            this.View = Utility.GetEnum<ViewType>(attrValue);
                            break;
                    }
                }
            }

            // Only these three conditions set `AidedString`; any other value leaves the previous
            // text.
            switch (this.AidedCondition)
            {
                case AidedCondition.AidedCondition1:
                    this.AidedString = StringResource.Aided1;
                    break;
                case AidedCondition.AidedCondition2:
                    this.AidedString = StringResource.Aided2;
                    break;
                case AidedCondition.UnAided:
                    this.AidedString = StringResource.UnAided;
                    break;
            }
        }

        public override string OptionsType
        {
            get { return "BriteMex.Plugin.Aud.SpeechAudiogram"; }
        }

        public AidedCondition AidedCondition
        {
            get { return this.aidedCondition; }
            set { aidedCondition = value; }
        }

        /// <summary>
        /// Get the Speech view options. This method can be called from other assemblies to avoid casting while compiling.
        /// </summary>
        /// <returns>Speech view options or Null</returns>
        public ISpeechViewOptions GetSpeechViewOptions()
        {
            // Unlike `GetOptions<T>`, this never creates default options and returns null when
            // none of the right type are set.
            if (this.ViewOptions is ISpeechViewOptions)
            {
                return this.ViewOptions as ISpeechViewOptions;
            }
            else
            {
                return null;
            }
        }

        public ViewType View
        {
            get { return this.view; }
            set { this.view = value; }
        }
    }
}
