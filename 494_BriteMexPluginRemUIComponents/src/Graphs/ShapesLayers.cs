namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public partial class Graph
    {
        /// <summary>The layers of the coordinate cross (Graph.MouseAndProperties.cs names them so).</summary>
        private enum CoordShapesLayer : uint
        {
            VerticalLine = CoordinateCross.LayerId.Vertical,
            HorizontalLine = CoordinateCross.LayerId.Horizontal,
            CoordinatesLabel = CoordinateCross.LayerId.Label,
            VerticalLineOrigin = CoordinateCross.LayerId.VerticalOrigin,
            HorizontalLineOrigin = CoordinateCross.LayerId.HorizontalOrigin,
        }

        /// <summary>The layers of the information labels (Graph.MouseAndProperties.cs names them so).</summary>
        private enum InfoShapesLayer : uint
        {
            FittingType = Layers.ID.CentralLabel,
            NoREUG = Layers.ID.NoReugLabel,
            NoRECD = Layers.ID.NoRecdLabel,
            NoAudiogram = Layers.ID.NoHtlLabel,
            MonoProbeText = Layers.ID.MonoProbeTextLabel,
        }
    }
}
