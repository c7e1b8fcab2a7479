using System.Collections.Generic;
using System.Windows.Controls;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// Holds the norm series of a loudness-scaling function graph and draws each one (band and
    /// mean curve) with an LsFunctionNormElement.
    /// </summary>
    public class LsFunctionNormShape : WpfShapeBase
    {
        private readonly WpfXYTransformer transformer;

        public LsFunctionNormShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
            NormDataSeries = new List<WpfLsNormDataSerie>();
        }

        public List<WpfLsNormDataSerie> NormDataSeries { get; private set; }

        public override void Render(Canvas canvas)
        {
            foreach (WpfLsNormDataSerie serie in NormDataSeries)
            {
                if (serie == null)
                {
                    continue;
                }
                var element = new LsFunctionNormElement();
                canvas.Children.Add(element);
                element.Render(serie, transformer);
            }
        }
    }
}
