
/*
 * Places one Picture per definition point on the given layer, each a square a tenth of the graph
 * width wide, and resizes them all together when the width changes.
 */
namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class Pictures : ShapeCollection<PolyLineShape>
  {
    internal Pictures(ISymbolPoints pictureDefinition, int graphWidth, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      for (int i = 0; i < pictureDefinition.Count; i++)
        Add(new Picture(pictureDefinition[i],RelativeSize(graphWidth)));
      UpdateShapes();
    }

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
