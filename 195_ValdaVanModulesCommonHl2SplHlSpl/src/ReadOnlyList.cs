/*
 * List whose indexer, when used through this type, only reads.
 */
using System.Collections.Generic;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public class ReadOnlyList<T> : List<T> {
        public new T this[int index] => base[index];
    }
}
