/*
 * A shape that wraps a PolyTextShape. The constructor tags it with the shape type, layer id and
 * pen width, gives it the pen and volatility, and stores it in the inherited _shape field. The
 * broadband correction is kept in a field that derived classes can reach.
 */
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
	using BriteMex.BaseGraph;
	using BriteMex.Plugin.Rem;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
	using static BriteMex.Plugin.Rem.Types;
	using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Utility;
    using System.Drawing;

    public partial class Graph
    {
        internal partial class TextShape : Shape
        {
            /// <summary>
            /// Stays 0 unless the constructor sets it.
            /// </summary>
            protected internal int broadbandCorrection = 0;

            public TextShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid,
                Pen pen, ICommonView viewSettings, int broadbandCorrection, Smoothing smoothing, bool volatileCurve) : base(shapeType, layers, id, layerid,
                pen.Width, viewSettings)
            {
                var polyTextShape = new PolyTextShape();
                // The tag records pen.Width, which is the same value passed to the base
                // constructor.
                polyTextShape.Tag = new ShapeTag(shapeType, layerid, pen.Width);
                polyTextShape.Pen = pen;
                // volatileCurve sets TextShapeVolatile on the inner shape, not Volatile.
                polyTextShape.TextShapeVolatile = volatileCurve;
                _shape = polyTextShape;
                this.broadbandCorrection = broadbandCorrection;
            }
        }
    }
}
