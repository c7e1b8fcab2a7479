/*
 * Holds one severity label per band, all sharing one font whose size follows the graph width.
 * Resize gives every label a new font at the new width. Update removes the labels and builds new
 * ones from the given bands, colour and width.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class SeverityTexts : ShapeCollection<SeverityText>
  {
    /// <summary>
    /// Font size per unit of graph width: width 700 gives 700 × 0.028571429 = 20.
    /// </summary>
    private const float RelativeFontSize = 0.028571429f;

    internal SeverityTexts(ISeverityBands severityBands, Color color, int graphWidth, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      // The font family comes from a default TextShape, so only the size differs from the usual
      // label font.
      Font font = new Font(new TextShape().Font.FontFamily, graphWidth * RelativeFontSize);
      for (int i = 0; i < severityBands.Count; i++)
        Add(new SeverityText(severityBands[i], color, StringAlignment.Near, font));
      UpdateShapes();
    }

    internal void Resize(int graphWidth)
    {
      Font font = new Font(new TextShape().Font.FontFamily, graphWidth*RelativeFontSize);
      foreach (SeverityText shape in this)
      {
        shape.Font = font;
      }
    }

    public void Update(ISeverityBands severityBands, Color color, int graphWidth)
    {
      RemoveShapes();
      CreateShapes(severityBands, color, graphWidth);
      UpdateShapes();
    }

    private void CreateShapes(ISeverityBands severityBands, Color color, int graphWidth)
    {
      Font font = new Font(new TextShape().Font.FontFamily, graphWidth * RelativeFontSize);
      for (int i = 0; i < severityBands.Count; i++)
        Add(new SeverityText(severityBands[i], color, StringAlignment.Near, font));
    }
  }
}
