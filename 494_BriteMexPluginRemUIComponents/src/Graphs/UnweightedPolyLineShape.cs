/*
 * Draws a polyline without frequency weighting. Both Draw overloads go through GenericDraw, which
 * switches UseFrequencyWeighting off on an ITransformerEx transformer while the base class draws
 * and then puts the old setting back. Any other transformer is passed through unchanged.
 */
using BriteMex.BaseGraph;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public class UnweightedPolyLineShape : PolyLineShape
    {
        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            GenericDraw(renderTarget, transformer);
        }

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            GenericDraw(pe, transformer);
        }

        private void GenericDraw<T>(T drawObject, ITransformer transformer)
        {
            if (transformer is ITransformerEx)
            {
                bool preUtilizeFW = false;
                try
                {
                    // The previous flag is restored in finally, so an exception during drawing
                    // still leaves the transformer's setting as it was.
                    preUtilizeFW = ((ITransformerEx)transformer).UseFrequencyWeighting;
                    ((ITransformerEx)transformer).UseFrequencyWeighting = false;
                    BaseDraw(drawObject, transformer);
                }
                finally
                {
                    ((ITransformerEx)transformer).UseFrequencyWeighting = preUtilizeFW;
                }
            }

            else
            {
                BaseDraw(drawObject, transformer);
            }
        }

        private void BaseDraw<T>(T drawObject, ITransformer transformer)
        {
            // Dispatches on the runtime type to the matching base overload; any other type draws
            // nothing.
            var pe = drawObject as PaintEventArgs;
            var brt = drawObject as BitmapRenderTarget;
            if (pe != null)
            { base.Draw(pe, transformer); }
            else if (brt != null)
            { base.Draw(brt, transformer); }
                  
        } 
    }
}
