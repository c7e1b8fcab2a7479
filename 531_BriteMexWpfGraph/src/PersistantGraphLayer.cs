/*
 * A graph layer whose Render draws every shape onto its canvas without clearing it first or
 * re-adding foreign elements, and ignores updateLayout.
 */
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.WpfGraph
{
    public class PersistantGraphLayer : WpfGraphLayer
    {
        public PersistantGraphLayer(Canvas canvas)
            : base(canvas, false)
        {
        }

        public override void Render(bool updateLayout)
        {
            foreach (var shape in Shapes)
            {
                ((WpfShape)shape).Render(LayerCanvas);
            }
        }
    }
}
