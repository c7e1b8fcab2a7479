/*
 * Immutable carrier of one response's symbol type, brush and masked flag; the constructor sets all
 * three, and PediatricSymbolViewModel copies them.
 */
using System.Windows.Media;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    public class PediatricResponseSymbolData
    {
        public PediatricResponseSymbolData(PediatricResponseType symbolType, SolidColorBrush symbolBrush, bool isMasked)
        {
            SymbolType = symbolType;
            SymbolBrush = symbolBrush;
            IsMasked = isMasked;
        }

        public PediatricResponseType SymbolType { get; private set; }

        public SolidColorBrush SymbolBrush { get; private set; }

        /// <summary>
        /// PediatricSymbolViewModel turns this flag into a border thickness.
        /// </summary>
        public bool IsMasked { get; private set; }
    }
}
