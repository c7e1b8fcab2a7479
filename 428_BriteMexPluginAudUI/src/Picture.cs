/*
 * An image symbol drawn at one frequency and level. The image file is loaded from a path relative
 * to the executing assembly's directory and shown as a square whose side is the given size, and
 * Resize changes only that side.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Aud.UI
{
  using BriteMex.BaseGraph;

  class Picture : PolyLineShape
  {
    internal Picture(ISymbolPoint symbolPoint, float relativeSize) : base(Color.Empty, null)
    {
      string installationDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string overlayDefinitionPath = Path.Combine(installationDirectory, symbolPoint.SymbolDefinition);
      LinePointSymbol = new LinePointSymbol(Image.FromFile(overlayDefinitionPath));
      LinePointSymbol.ImageSize = new SizeF(relativeSize, relativeSize);
      Points.Add(new PointF(symbolPoint.Frequency, symbolPoint.Level));
    }

    internal void Resize(float relativeSize)
    {
      LinePointSymbol.ImageSize = new SizeF(relativeSize, relativeSize);
    }
  }
}
