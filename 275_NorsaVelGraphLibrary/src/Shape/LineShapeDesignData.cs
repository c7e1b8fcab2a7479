/*
 * Subclass of LineShape whose constructor fills it with fixed formatting and a line of three
 * symbols, each with a position, a text symbol, a size and offsets. DesignSymbol is a plain
 * settable implementation of both symbol interfaces.
 */
using System.Collections.Generic;

using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using System.Diagnostics.CodeAnalysis;

namespace NorsaVel.GraphLibrary.Shape {
  [ExcludeFromCodeCoverage]
  class LineShapeDesignData : LineShape {

    public LineShapeDesignData() {
      SetFormatting(Brushes.Red, 5.0, 10.0, new DoubleCollection {1,0.5});
      // All three symbols share HorOffSet 5 and VerOffSet 0.
      SetLine(new List<ISymbol>() {
        new DesignSymbol() {X=100.0, Y=10.0, Symbol = "A", Size = 20, HorOffSet=5, VerOffSet=0},
        new DesignSymbol() {X=200.0, Y=40.0, Symbol = "B", Size = 10, HorOffSet=5, VerOffSet=0},
        new DesignSymbol() {X=300.0, Y=50.0, Symbol = "C", Size = 10, HorOffSet=5, VerOffSet=0}
      }
      );
    }

    //Give it a design symbol class.
    class DesignSymbol : ISymbol, ISymbolExtended {

      public double X { get; set; }

      public double Y { get; set; }

      public object Symbol { get; set; }

      public double Size { get; set; }

      public double HorOffSet { get; set; }

      public double VerOffSet { get; set; }

    }

  }
}
