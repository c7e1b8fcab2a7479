/*
 * Holds one symbol to draw: a view-space point, the symbol it shows, its size, and a horizontal
 * and vertical offset. Only SymbolSize can change after construction.
 */
namespace NorsaVel.GraphLibrary.Layers.Series {
  public class GraphSymbolPoint {

    /// <summary>
    /// Size and both offsets default to zero.
    /// </summary>
    public GraphSymbolPoint(double x, double y, ISymbol symbol)
      : this(x, y, symbol, 0, 0, 0) {
    }


    public GraphSymbolPoint(double x, double y, ISymbol symbol, double size, double horOffset, double verOffSet) {

      ViewX = x;
      ViewY = y;
      Symbol = symbol;
      SymbolSize = size;
      HorOffSet = horOffset;
      VerOffSet = verOffSet;
    }


    public double ViewX {get; private set;}
    public double ViewY {get; private set;}

    public double SymbolSize {get; set;}
    public ISymbol Symbol {get; private set;}

    public double HorOffSet { get; private set;}
    public double VerOffSet { get; private set;}
  }
}
