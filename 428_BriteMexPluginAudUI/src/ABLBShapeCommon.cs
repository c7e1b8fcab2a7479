using System.Drawing;
using System.Drawing.Drawing2D;
using BriteMex.BaseGraph;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    #region ABLBShapeCommon
    //-------------------------------------------------
    // ABLBShapeCommon
    //-------------------------------------------------
    public abstract class ABLBShapeCommon : Shape
    {
        /// <summary>
        /// Pixels per dB times the height in dB. The axis is divided by 10 because it counts tenths
        /// of a dB. Example: 1460 units is 146 dB, so 438 px gives 3 px/dB, and height 6 gives 18
        /// px.
        /// </summary>
        protected float CalcAbsSymbolHeight( float heightInYUnits, ABLBGraph graph )
        {
            return ( graph.ScreenBounds.Height / 
                ( ( graph.YAxis.Maximum / 10 ) - ( graph.YAxis.Minimum / 10 ) ) ) *
                heightInYUnits;
        }

        #region ShapeBase members
        /// <summary>
        /// Determines whether a screen point is near the shape.
        /// </summary>
        /// <param name="screenPoint">The point to test.</param>
        /// <param name="transformer">The transformer for the point.</param>
        /// <returns>True if nearby.</returns>
        public override bool IsNearby( Point screenPoint, ITransformer transformer )
        {
            // These shapes are never hit-tested this way; ABLBGraph.GetPointsNear is used instead.
            return false;
        }
        #endregion

    }

    #endregion


}
