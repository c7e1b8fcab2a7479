
/*
 * Builds one image symbol per point of a symbol-point definition on the given shape layer, and
 * rescales all of them together when the graph width changes.
 */
namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class AccumulatedAmbientNoiseIndicator : ShapeCollection<PolyLineShape>
  {
    internal AccumulatedAmbientNoiseIndicator(ISymbolPoints pictureDefinition, int graphWidth,
      ShapeCollection shapeLayer)
      : base(shapeLayer)
    {
      for (int i = 0; i < pictureDefinition.Count; i++)
        Add(new Picture(pictureDefinition[i], RelativeSize(graphWidth)));
      UpdateShapes();
    }

    /// <summary>
    /// Each symbol is a square a tenth of the graph width wide: width 600 gives 60 by 60.
    /// </summary>
    private static float RelativeSize(int width)
    {
      return width / 10f;
    }

    internal void Resize(int graphWidth)
    {
      float len = RelativeSize(graphWidth);
      foreach (Picture shape in this)
      {
        shape.Resize(len);
      }
    }
  }
}
