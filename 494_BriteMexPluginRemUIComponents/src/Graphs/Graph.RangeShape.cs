/*
 * Base for filled range shapes. The constructor builds a FillPolygonShape with the given brush, a
 * tag, volatility and smoothing, then stores it in the inherited _shape field. Subclasses fill
 * that polygon's points in their Update methods and add the stored broadband correction to them.
 * The Brush property reads and writes the brush of that same inner polygon.
 */
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    using BriteMex.BaseGraph;
    using BriteMex.Data.Rem_200;
    using BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Modules.FftCurve.Interface.CurveType;
    using BriteMex.Plugin.Rem;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Utility;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class Graph
    {
        internal abstract partial class RangeShape : Graph.Shape
        {
            internal RangeShape(CurveShapeType shapeType, Graph.Layers layers, int id, uint layerid, Brush brush, ICommonView viewSettings, int broadbandCorrection, Smoothing smoothing, bool volatileCurve) : base(shapeType, layers, id, layerid, 1, viewSettings)
            {
                // The inner polygon is configured completely before it is assigned to _shape, so
                // other members never see a half-set shape.
                FillPolygonShape fillPolygonShape = new FillPolygonShape();
                fillPolygonShape.Brush = brush;
                // The tag's last argument is 0 here, where TextShape passes the pen width.
                fillPolygonShape.Tag = new ShapeTag(shapeType, layerid, 0);
                fillPolygonShape.Volatile = volatileCurve;
                fillPolygonShape.SmoothingMethod = smoothing;
                base._shape = fillPolygonShape;
                // Kept so subclasses can shift plotted values in Rx2 view.
                this.broadbandCorrection = broadbandCorrection;
            }
            internal Brush Brush
            {
                get
                {
                    // _shape holds the FillPolygonShape set in the constructor. If another type
                    // were assigned, the as-cast would give null and this access would throw
                    // NullReferenceException.
                    return ((object)base._shape as FillPolygonShape).Brush;
                }
                set
                {
                    ((object)base._shape as FillPolygonShape).Brush = value;
                }
            }
        }
    }
}
