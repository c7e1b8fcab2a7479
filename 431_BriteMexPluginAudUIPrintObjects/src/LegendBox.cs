/*
 * Paints the symbol legend for a printed tone audiogram as a WinForms control: headers, columns of
 * configured symbols for left, binaural and right with a no-response arrow under each, a column of
 * text labels, and the masked symbols. The Draw helpers share posX and posY by ref, each advancing
 * or resetting them, with a fixed step of 21 across (symbol size 18 plus margin 3) and 16 down (18
 * plus line space -2). SetAttributes picks the wide layout, with masked symbols right of the
 * labels, or the compact one, with them below. In compact mode the first DrawSymbols pass records
 * largestPosY, and the masked block is placed from it, so that pass must run first.
 */
using System;
using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// Legend for Print ToneAudiogram
    /// </summary>
    public partial class LegendBox : System.Windows.Forms.Control, BriteMex.Plugin.IGraphExtended
        
    {
        #region Fields (5)

        /// <summary>
        /// Set only by SetValue; selects the layout in OnPaint and, inside DrawSymbols, how posY
        /// restarts after each column.
        /// </summary>
        private bool useCompactLegend = false;
        /// <summary>
        /// True only during the first compact DrawSymbols pass, so that pass records largestPosY
        /// instead of positioning from it.
        /// </summary>
        private bool calculateCompactHeight = false;
        /// <summary>
        /// Lowest posY reached by the compact unmasked columns (96 with the fixed sizes: 16 plus
        /// five rows of 16); it keeps its value across paints and is only ever raised.
        /// </summary>
        private float largestPosY = 0;
        private System.Collections.Generic.IEnumerable<BriteMex.Plugin.IAction> data;
        /// <summary>
        /// Created on first read of ViewOptions and replaced only by a ToneViewOptions instance.
        /// </summary>
        private BriteMex.Plugin.Aud.Data.Configuration.IToneViewOptions toneViewOptions;

        #endregion Fields 
        #region IGraph Members

 
        public void SetAttributes(string[,] attributes)
        {
            // All attribute parsing is done in SetValue.
            SetValue(attributes);
        }
        #endregion
        #region IPrintable Members
 
        public System.Windows.Forms.Control PrintView
        {
            // The print host draws the control itself.
            get { return this; }
        }
        #endregion
        #region IGraphBase Members
 
        public System.Collections.Generic.IEnumerable<BriteMex.Plugin.IAction> Data
        {
            get { return data; }
            set { data = value; }
        }
 
        public string OptionsType
        {
            get
            {
                // Options key for the tone audiogram, the same family as the ToneViewOptions that
                // ViewOptions accepts.
                return "BriteMex.Plugin.Aud.ToneAudiogram"; 
            }
        }
 
        public void Draw(System.Windows.Forms.PaintEventArgs pe)
        {
            // Calls OnPaint directly so printing code can render the legend onto any Graphics
            // without a window paint message.
            OnPaint(pe);
        }
        #endregion
        #region IViewOptions Members
 
        public object ViewOptions
        {
 
            get 
            {
                // Lazily creates default options, so the getter never returns null.
                return toneViewOptions ?? (toneViewOptions = new BriteMex.Plugin.Aud.Data.Configuration.ToneViewOptions());
            }
            set 
            {
                // Values that are not ToneViewOptions, null included, are ignored and the previous
                // options stay.
                if (value is BriteMex.Plugin.Aud.Data.Configuration.ToneViewOptions)
                {
                    toneViewOptions = value as BriteMex.Plugin.Aud.Data.Configuration.ToneViewOptions;                    
                }                    
            }
        }
        #endregion

        #region Public Event Handlers

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {          
            // Styles are applied on every paint before any drawing.
            SetStyles();

            System.Drawing.Graphics g = e.Graphics;

            Data.Configuration.Symbols[,] symbolsLeftRight= GetLeftRightSymbols();
            // Used only by the wide layout; the compact branch replaces it with
            // GetMaskedSymbolsCompact.
            Data.Configuration.Symbols[,] symbolsMasked = GetMaskedSymbols();
        
            float posX = 1f;
            float posY = 2f;

            float symbolsize = 18;
            // A negative line space makes the row step 16, two pixels less than the symbol height,
            // so vertically adjacent symbols overlap slightly.
            float linespace = -2;
            float margin = 3;
            
            bool drawNR = true;
            
            // Compact trace: headers at x 1, 22, 43; symbol columns at x 0, 21, 42 from y 16;
            // labels at x 63; "Masked" at (1, 112); masked columns at x 1, 22, 43 from y 128.
            if(useCompactLegend)
            {
                DrawLrHeader( symbolsize, linespace, margin, ref posX, ref posY, ref g );
                // The header moved posX to 64, so symbols restart at the left edge.
                posX = 0;
                calculateCompactHeight = true;
                DrawSymbols( symbolsLeftRight, symbolsize, linespace, margin, ref posX, ref posY, drawNR, ref g );
                DrawLabels( symbolsize, linespace, margin, ref posX, ref posY, ref g );
                posX = 1;
                // The masked block starts below the lowest unmasked row recorded in the pass
                // above.
                posY = largestPosY;
                DrawMaskedHeader( symbolsize, linespace, ref posX, ref posY, ref g );
                symbolsMasked = GetMaskedSymbolsCompact();
                // Cleared before the masked pass so DrawSymbols positions each column from
                // largestPosY rather than raising it.
                calculateCompactHeight = false;
                DrawSymbols( symbolsMasked, symbolsize, linespace, margin, ref posX, ref posY, false, ref g );

            }
            else
            {
                // Wide trace: headers at x 1, 22, 43 and "Masked" at 89; symbol columns at x 0,
                // 21, 42; labels at 63; masked columns at 94 and 115, all starting at y 16.
                DrawHeadings( symbolsize, linespace, margin, ref posX, ref posY, ref g );
                posX = 0;
                DrawSymbols( symbolsLeftRight, symbolsize, linespace, margin, ref posX, ref posY, drawNR, ref g );
                DrawLabels( symbolsize, linespace, margin, ref posX, ref posY, ref g );
                // DrawLabels left posX at 84, so the extra 10 puts the masked columns at 94, just
                // right of the "Masked" header at 89.
                posX += 10;
            
                DrawSymbols( symbolsMasked, symbolsize, linespace, margin, ref posX, ref posY, false, ref g );
            }
        }

        /// <summary>
        /// Parse the attributes and sets the values in this object accordingly
        /// </summary>
        /// <param name="attributes"></param>
        protected void SetValue(string[,] attributes)
        {
            // Reset before scanning, so attributes without a compact LegendType give the wide
            // layout; any row with exactly "LegendType" and "Compact" (case-sensitive) turns it
            // on.
            useCompactLegend = false;
            for (int row = 0; row < attributes.GetLength(0); row++)
            {
                string value = attributes[row, 1];
                string key = attributes[row, 0];

                if (key == "LegendType" && value == "Compact")
                {
                    useCompactLegend = true;
                }  
            }
        }

        #endregion Public Event Handlers 



        #region Methods

        private void DrawLabels(float symbolsize, float linespace, float margin, ref float posX, ref float posY, ref Graphics g)
        {
            // Labels sit two pixels lower than the symbol rows they describe.
            posY += 2f;
            DrawText(GetLabels(), symbolsize, linespace, margin, ref posX, ref posY, ref g);
        }

        private void DrawHeadings(float symbolsize, float linespace, float margin, ref float posX, ref float posY, ref Graphics g)
        {
            //Headers
            String[] txt = { StringResource.Left, "", StringResource.Right };

            System.Drawing.Color[] color = { System.Drawing.Color.Blue, System.Drawing.Color.Black, System.Drawing.Color.Red };
            String HeaderMasked = StringResource.Masked;
           

            //Left right header 
            for (int i = 0; i < txt.Length; i++)
            {
                g.DrawString(txt[i], new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9f, System.Drawing.FontStyle.Regular),
                    new System.Drawing.SolidBrush(color[i]),
                    new System.Drawing.PointF(posX, posY));

                // Header columns land at x 1, 22 and 43, leaving posX at 64.
                posX += (symbolsize + margin);
            }
            // Adds 25 to place "Masked" at x 89.
            posX +=25;

            //Masked
            g.DrawString(HeaderMasked, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9f, System.Drawing.FontStyle.Regular),
                           new System.Drawing.SolidBrush(System.Drawing.Color.Black),
                           new System.Drawing.PointF(posX, posY));

            // Assigned rather than added, so the symbol rows always start at 16 whatever posY was.
            posY = symbolsize + linespace;

        }

        private void DrawLrHeader(float symbolsize, float linespace, float margin, ref float posX, ref float posY, ref Graphics g)
        {
            //Headers
            String[] txt = { StringResource.Left, "", StringResource.Right };

            System.Drawing.Color[] color = { System.Drawing.Color.Blue, System.Drawing.Color.Black, System.Drawing.Color.Red };

            //Left right header 
            for (int i = 0; i < txt.Length; i++)
            {
                g.DrawString(txt[i], new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9f, System.Drawing.FontStyle.Regular),
                    new System.Drawing.SolidBrush(color[i]),
                    new System.Drawing.PointF(posX, posY));

                posX += (symbolsize + margin);
            }
            // As in DrawHeadings, rows start at 16, but no "Masked" text is drawn here; compact
            // mode draws it later under the symbols.
            posY = symbolsize + linespace;
        }

        private void DrawMaskedHeader(float symbolsize, float linespace, ref float posX, ref float posY, ref Graphics g)
        {
            //Headers
            String HeaderMasked = StringResource.Masked;
            
            //Add the  linespace
            posY += (symbolsize + linespace);

            //Masked
            g.DrawString(HeaderMasked, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9f, System.Drawing.FontStyle.Regular),
                           new System.Drawing.SolidBrush(System.Drawing.Color.Black),
                           new System.Drawing.PointF(posX, posY));

            // Leaves posY at largestPosY + 32, the same value DrawSymbols uses to restart each
            // compact masked column.
            posY += (symbolsize + linespace);

        }

        private void DrawText(String[] txt, float symbolsize, float linespace, float margin, ref float posX, ref float posY, ref Graphics g)
        {
            //Drawing text

            for (int i = 0; i < txt.Length; i++)
            {
                g.DrawString(txt[i], new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8f),
                    new System.Drawing.SolidBrush(System.Drawing.Color.Black),
                    new System.Drawing.PointF(posX, posY));

                // Each label goes one row step (16) lower than the previous one.
                posY += (symbolsize + linespace);
            }

            // Moves right one column and restarts at the top row, ready for the next block.
            posX += (symbolsize + margin);
            posY = symbolsize + linespace;
        }

        private void DrawSymbols(Data.Configuration.Symbols[,] s, float symbolsize, float linespace, float margin, ref float posX, ref float posY, bool drawNR, ref Graphics g)
        {

            // GetLength-style count of the first dimension (5 for the left/right array, 3 for the
            // masked ones); the outer loop walks the second dimension, so each array column is
            // drawn top to bottom as one on-screen column.
            int nrOfColumns = s.GetUpperBound(0) + 1;
            int nrOfRows = s.GetUpperBound(1) + 1;

            for (int j = 0; j < nrOfRows; j++)
            {
                for (int i = 0; i < nrOfColumns; i++)
                {
                    Data.Configuration.SymbolAppearance symbolAppearance;
                    // Symbol images come from the shared plugin configuration, keyed by the
                    // combined Symbols flags.
                    bool foundSymbol = PluginConfiguration.Instance.SymbolSelection.TryGetValue(s[i, j], out symbolAppearance);
                    if (!foundSymbol)
                    {
                        // A key with no configured appearance draws an invisible outline, leaving
                        // the cell empty but keeping the spacing.
                        g.DrawRectangle(new Pen(System.Drawing.Color.Transparent), new Rectangle((int)posX, (int)posY, (int)symbolsize, (int)symbolsize));
                    }
                    else
                    {
                        System.Drawing.Image image = symbolAppearance.CreateImage();
                        DrawSymbol(image, new RectangleF(posX, posY, symbolsize, symbolsize), ref g);
                    }
                    posY += (symbolsize + linespace);
                }

                if (drawNR)
                {
                    // The no-response arrow goes just below the last symbol (y 96 in both
                    // layouts); GetNR has only three entries, so drawNR needs an array with at
                    // most three columns.
                    DrawSymbol(GetNR(j), new RectangleF(posX, posY, symbolsize, symbolsize), ref g);
                }

                posX += (symbolsize + margin);

                if (calculateCompactHeight)
                {
                    // Records the lowest row reached so the masked block can be placed below it.
                    largestPosY = posY > largestPosY ? posY : largestPosY;
                }
                // Compact masked columns restart at largestPosY + 32 (128 with the fixed sizes);
                // every other case restarts at 16.
                if (useCompactLegend && !calculateCompactHeight)
                    posY = largestPosY + 2 * (symbolsize + linespace);
                else
                    posY = symbolsize + linespace;
            }

        }

        private void DrawSymbol(System.Drawing.Image img, RectangleF rec, ref System.Drawing.Graphics g)
        {
            // A null image leaves the cell blank.
            if (img != null)
                g.DrawImage(img,rec);
        }

        private void SetStyles() 
        {
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true); // do not Paint background automatically
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);// Update display when resizing control
            SetStyle(System.Windows.Forms.ControlStyles.Selectable, true); // allow the control to receive focus
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true); // ignore the WM_ERASEBACKGROUND message since OnPaintBackground is not called
            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);// Double buffer the control to reduce flickering during repaints

            this.UpdateStyles();
        }

        /// <summary>
        /// The unmasked symbols: a row for each label (air, bone, sound field, MCL, UCL) and a column
        /// for each header (left, binaural, right), as DrawSymbols and GetNR read them.
        /// </summary>
        private Data.Configuration.Symbols[,] GetLeftRightSymbols()
        {
            Data.Configuration.Symbols bin = Symbols.Binaural;
            return new Data.Configuration.Symbols[,]{ {Symbols.LEFTEAR, bin, Symbols.RIGHTEAR},
                                {Symbols.BCLEFTEAR, bin|Symbols.BoneConduction, Symbols.BCRIGHTEAR},
                                {Symbols.LEFTEAR|Symbols.SF, bin|Symbols.SF, Symbols.RIGHTEAR|Symbols.SF},
                                {Symbols.LEFTEAR|Symbols.MCL, bin|Symbols.MCL, Symbols.RIGHTEAR|Symbols.MCL},
                                {Symbols.LEFTEAR|Symbols.UCL, bin|Symbols.UCL, Symbols.RIGHTEAR|Symbols.UCL}};
        }

        private Data.Configuration.Symbols[,] GetMaskedSymbols()
        {
            Data.Configuration.Symbols bsa = Symbols.BSA;
            // When EnableBSA is set, the BSA flag is replaced by NULL, so the masked air and
            // sound-field symbols are looked up without it.
            if (PluginConfiguration.Instance.Localization.EnableBSA)
            {
                bsa = Symbols.NULL;
            }

            // Three rows (air, bone, sound field) by two columns (left, right); the bone row never
            // takes the bsa flag.
            return new Data.Configuration.Symbols[,]{ {Symbols.LEFTEAR|bsa, Symbols.RIGHTEAR|bsa},
                                {Symbols.BCLEFTEAR, Symbols.BCRIGHTEAR},
                                {Symbols.LEFTEAR|bsa|Symbols.SF, Symbols.RIGHTEAR|bsa|Symbols.SF}};

        }

        private Data.Configuration.Symbols[,] GetMaskedSymbolsCompact()
        {
            Data.Configuration.Symbols bsa = Symbols.BSA;
            if (PluginConfiguration.Instance.Localization.EnableBSA)
            {
                bsa = Symbols.NULL;
            }

            // The NULL middle column fills the binaural slot, so masked left and right symbols
            // line up under the Left and Right headers.
            return new Data.Configuration.Symbols[,]{ {Symbols.LEFTEAR|bsa, Symbols.NULL, Symbols.RIGHTEAR|bsa},
                                {Symbols.BCLEFTEAR, Symbols.NULL, Symbols.BCRIGHTEAR},
                                {Symbols.LEFTEAR|bsa|Symbols.SF, Symbols.NULL, Symbols.RIGHTEAR|bsa|Symbols.SF}};

        }

        private string[] GetLabels()
        {
            // Six labels: five match the symbol rows, and the sixth sits beside the no-response
            // arrows.
            return new string[] {StringResource.AirConductor, StringResource.BoneConductor, StringResource.SoundField, 
                StringResource.MostComfortableLevel, StringResource.UnComfortableLevel, StringResource.NoResponse}; 
        }



        private System.Drawing.Image GetNR(int indx)
        {
            // Indexed by symbol column: 0 left in blue, 1 binaural in black, 2 right in red; any
            // other index throws.
            string[] symbolFile = { @"Left Arrow NoResponse.emf", @"Binaural Arrow NoResponse.emf", @"Right Arrow NoResponse.emf" };
            System.Drawing.Color[] color = {System.Drawing.Color.Blue, System.Drawing.Color.Black, System.Drawing.Color.Red};
            System.Drawing.Image image;
                        
            string filepath = System.IO.Path.Combine(SymbolAppearance.SymbolPath, symbolFile[indx]);

            try
            {
                image = SymbolAppearance.CreateImageFromFile(filepath, color[indx]);
            }
            catch (System.IO.FileNotFoundException )
            {
                // Only a missing file falls back to a placeholder metafile; other exceptions
                // propagate to the caller.
                image = SymbolAppearance.CreateUnsupportedMetafile();
            }

            return image;
        }

        #endregion Methods 
    }
}
