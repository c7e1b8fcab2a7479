using System.Drawing;
using BriteMex.BaseGraph;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Used in the legend so that the fonts don't zoom with the rest of the zoom
    /// </summary>
    public class UnzoomedTextShape : TextShape
    {

        public UnzoomedTextShape() { }

        public UnzoomedTextShape(PointF position, string caption)
            : base(position, caption) { }

        /// <summary>
        /// Uses the unzoomed mapping so legend text keeps a fixed screen size while the graph
        /// zooms.
        /// </summary>
        protected override Point TransformToScreen(ITransformer transformer, PointF point)
        {
            return transformer.ToScreenUnzoomed(point);
        }

        protected override PointF TransformToGraph(ITransformer transformer, Point point)
        {
            return transformer.ToGraphUnzoomed(point);
        }
    }

}
