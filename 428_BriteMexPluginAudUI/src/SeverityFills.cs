
/*
 * Holds one filled polygon per severity band on the given layer. Update discards the current
 * polygons, builds new ones from the given bands and calls UpdateShapes, just as the constructor
 * does.
 */
namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityFills : ShapeCollection<SeverityFill>
  {
    internal SeverityFills(ISeverityBands severityBands, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      for (int i = 0; i < severityBands.Count; i++) 
        Add(new SeverityFill(severityBands[i]));
      UpdateShapes();
    }

    public void Update(ISeverityBands severityBands)
    {
      RemoveShapes();
      CreateShapes(severityBands);
      UpdateShapes();
    }

    private void CreateShapes(ISeverityBands severityBands)
    {
      for (int i = 0; i < severityBands.Count; i++)
        Add(new SeverityFill(severityBands[i]));
    }
  }
}
