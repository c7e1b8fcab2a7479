/*
 * Declares three ways to get a graph-library ISymbol for pediatric audiometry: from a response
 * type and masking flag, or from a point plus a set of pure-tone or speech responses.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Interface
{
    public interface IPediatricSymbolProvider : IDependency
    {
        ISymbol GetSymbol(PediatricResponseType symbolType, bool isMasked);
        ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<AudiogramResponse> audiogramResponses);
        ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<SpeechResponse> speechResponses);
    }
}
