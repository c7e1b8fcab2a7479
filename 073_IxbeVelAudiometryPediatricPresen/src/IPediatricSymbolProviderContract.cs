/*
 * Implements IPediatricSymbolProvider with methods that ignore their arguments and always return
 * null.
 */
using System.Collections.Generic;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Interface
{
    /// <summary>
    /// Abstract and internal, so it cannot be instantiated or used outside its assembly; its
    /// methods are not virtual, so a subclass can only hide them.
    /// </summary>
    abstract class IPediatricSymbolProviderContract : IPediatricSymbolProvider
    {
        public ISymbol GetSymbol(PediatricResponseType symbolType, bool isMasked)
        {
            return null;
        }
        public ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<AudiogramResponse> audiogramResponses)
        {
            return null;
        }
        public ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<SpeechResponse> speechResponses)
        {
            return null;
        }
    }
}
