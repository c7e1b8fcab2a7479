/*
 * Draws a pair of stimulus markers, one blue and one red, for the current tone point on an
 * ABLBGraph. Both Draw overloads hand off to GenericDraw. GenericDraw returns early when there is
 * no defined tone point, when printing is in progress or when the shape is hidden. Otherwise it
 * sizes the two symbols, orders them with owner.ShowBlueToTheLeft, and plots each at index 0 and 1
 * through DrawCrosshair. DrawCrosshair draws a symbol only when it falls strictly inside both axis
 * ranges. The two tinted images are loaded once, in the constructor, from an EMF file in the
 * folder above SymbolAppearance.SymbolPath.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using BriteMex.BaseGraph;
using BriteMex.Plugin.Aud.Data.Configuration;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using System.Diagnostics.CodeAnalysis;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using SizeF = System.Drawing.SizeF;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBStimulusMarkerShape : ABLBShapeCommon
    {
        readonly string fullPathStimFileName;
        const string stimFileName = @"images\Stimulus.emf";

        /// <summary>
        /// Backing field for Visible; it is false by default, so nothing is drawn until Visible is
        /// set to true.
        /// </summary>
        bool enable;
        /// <summary>
        /// Both images come from the same file with different tints, and GenericDraw draws nothing
        /// if either one is null.
        /// </summary>
        readonly Image imgBlue;
        readonly Image imgRed;
        
        public float SymbolHeightInYUnit
        {
            set { symbolHeightInYUnit = value; }
            get { return symbolHeightInYUnit; }
        }
        /// <summary>
        /// Height in Y-axis units, converted to an absolute size on every draw by
        /// CalcAbsSymbolHeight.
        /// </summary>
        float symbolHeightInYUnit = ShapeSettings.Default.SymbolSizeSpecialTestStimulusMarker;

        /// <summary>
        /// A null or undefined tone point makes GenericDraw return without drawing.
        /// </summary>
        public ITonePoint tonePoint;
        Color color;
        readonly ABLBGraph owner;

        public ABLBStimulusMarkerShape(Color color, ABLBGraph owner)
        {
            // Appending ".." and resolving with GetFullPath gives the parent folder; for a
            // SymbolPath of X\symbols, pth becomes X and the file is X\images\Stimulus.emf.
            string pth = Path.GetFullPath(SymbolAppearance.SymbolPath + @"\..");
            fullPathStimFileName = Path.Combine(pth, stimFileName);

            this.Color = color;

            imgBlue = SymbolAppearance.CreateImageFromFile(fullPathStimFileName, Color.Blue);
            imgRed = SymbolAppearance.CreateImageFromFile(fullPathStimFileName, Color.Red);

            this.owner = owner;
        }


        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            GenericDraw(pe, transformer);
        }

        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            GenericDraw(renderTarget, transformer);
        }


        /// <summary>
        /// The early returns come before the null checks, so a null argument throws only when a
        /// marker would actually be drawn.
        /// </summary>
        void GenericDraw<T>(T drawObject, ITransformer transformer)
        {
            if (tonePoint == null || tonePoint.IsUndefined)
            {
                return;
            }

            if (transformer.PrintInProgress)
            {
                return;
            }

            if (!enable || imgBlue == null || imgRed == null)
            {
                return;
            }

            if (drawObject == null)
            {
                throw new ArgumentNullException("drawObject");
            }

            if (transformer == null)
            {
                throw new ArgumentNullException("transformer");
            }

            // The cast requires the transformer to be an ABLBGraph; any other ITransformer throws
            // InvalidCastException here.
            ABLBGraph g = (ABLBGraph) transformer;

            float SymbolHeight = CalcAbsSymbolHeight(symbolHeightInYUnit, g) * 1f;

            LinePointSymbol[] symbols = new LinePointSymbol[2];

            // The symbols are created for each draw and disposed when the using block ends, so the
            // symbols array must not be used outside it.
            using (LinePointSymbol symbolBlue = new LinePointSymbol(imgBlue),
                symbolRed = new LinePointSymbol(imgRed))
            {

                symbolBlue.ImageSize = new SizeF(SymbolHeight, SymbolHeight);
                symbolRed.ImageSize = new SizeF(SymbolHeight, SymbolHeight);

                // The order decides which colour gets index 0 and which gets index 1. That index
                // feeds both GetXPos and GetIntensity, so swapping the order swaps the positions
                // of the two colours.
                if (owner.ShowBlueToTheLeft())
                {
                    symbols[0] = symbolBlue;
                    symbols[1] = symbolRed;
                }
                else
                {
                    symbols[0] = symbolRed;
                    symbols[1] = symbolBlue;
                }

                for (int i = 0; i < 2; i++)
                {
                    float x = g.GetXPos(tonePoint.Freq1, i);

                    float y = owner.GetIntensity(tonePoint, i, true);

                    DrawCrosshair(drawObject, transformer, symbols[i], x, y);
                }
            }
        }

        void DrawCrosshair<T>(T drawObject, ITransformer transformer, LinePointSymbol symbol, float x, float y)
        {
            // The comparisons are strict, so a marker lying exactly on an axis limit, such as x
            // equal to XAxis.Maximum, is skipped.
            if (x < ((ABLBGraph)transformer).XAxis.Maximum && 
                x > ((ABLBGraph)transformer).XAxis.Minimum &&
                y < ((ABLBGraph)transformer).YAxis.Maximum && 
                y > ((ABLBGraph)transformer).YAxis.Minimum)
            {
                Point screenPoint = transformer.ToScreen(new PointF(x, y));
                symbol.Draw<T>(drawObject, screenPoint);
            }
        }


        #region Properties

        public Color Color
        {
            set
            {
                if (color == value)
                {
                    return;
                }

                color = value;
            }
            get
            {
                return color;
            }
        }


        /// <summary>
        /// Reads and writes the enable field that GenericDraw checks first.
        /// </summary>
        public bool Visible
        {
            get
            {
                return enable;
            }

            set
            {
                enable = value;
            }
        }

        #endregion
    }
}
