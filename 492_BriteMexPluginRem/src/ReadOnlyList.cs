/*
 * Hides List's indexer with a get-only one, seen through this type.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem {
  public class ReadOnlyList<T>: List<T> {
    public new T this[int index] {
      get { return base[index]; }
    }
  }
}
