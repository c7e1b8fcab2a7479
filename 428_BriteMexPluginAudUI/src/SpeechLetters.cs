using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  /// <summary>
  /// The speech sound letters of the language settings, each written at its frequency and level;
  /// the font follows the graph width as the severity texts do.
  /// </summary>
  class SpeechLetters : ShapeCollection<TextShape>
  {
    /// <summary>
    /// Font size scales with graph width; at 700 pixels this is 0.028571429 * 700 = 20.
    /// </summary>
    private const float RelativeFontSize = 0.028571429f;

    internal SpeechLetters(ISymbolPoints letters, Color color, int graphWidth, ShapeCollection shapeLayer) : base(shapeLayer)
    {
      Font font = new Font(new TextShape().Font.FontFamily, graphWidth * RelativeFontSize);
      for (int i = 0; i < letters.Count; i++)
      {
        TextShape letter = new TextShape(new PointF(letters[i].Frequency, letters[i].Level), letters[i].SymbolDefinition);
        letter.Alignment = StringAlignment.Center;
        letter.LineAlignment = StringAlignment.Center;
        letter.Font = font;
        letter.ForeColor = color;
        Add(letter);
      }
      UpdateShapes();
    }

    internal void Resize(int graphWidth)
    {
      Font font = new Font(new TextShape().Font.FontFamily, graphWidth * RelativeFontSize);
      foreach (TextShape shape in this)
      {
        shape.Font = font;
      }
    }
  }
}
