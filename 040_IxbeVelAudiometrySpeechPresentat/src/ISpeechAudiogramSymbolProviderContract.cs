/*
 * An abstract class implements every member of the speech symbol provider interface explicitly,
 * returns null from each, and is kept out of code coverage. Because the implementations are
 * explicit, they are reached only through an ISpeechAudiogramSymbolProvider reference, and a
 * subclass can change a result only by implementing the interface again.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.Interface
{
    /// <summary>
    /// Eine Schnittstelle von der alle Symbolprovider erben.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class ISpeechAudiogramSymbolProviderContract : ISpeechAudiogramSymbolProvider
    {
        /// <inheritdoc cref="ISpeechAudiogramSymbolProvider.GetSymbol" />
        ISymbol ISpeechAudiogramSymbolProvider.GetSymbol( SpeechPoint point, MeasurementConditions condition,
                                                          double symbolWidth, double symbolHeight )
        {
            // No symbol is built here, whatever the point, condition or size, so a caller gets
            // null.
            return null;
        }

        /// <inheritdoc cref="ISpeechAudiogramSymbolProvider.GetSymbolWysiwyg" />
        ISymbol ISpeechAudiogramSymbolProvider.GetSymbolWysiwyg( SpeechPoint point, MeasurementConditions condition,
                                                                 double symbolWidth, double symbolHeight )
        {
            // The WYSIWYG variant gives null as well, just like GetSymbol.
            return null;
        }

        /// <inheritdoc cref="ISpeechAudiogramSymbolProvider.GetPediatricSymbol" />
        ISymbol ISpeechAudiogramSymbolProvider.GetPediatricSymbol( SpeechPoint point, MeasurementConditions condition, double symbolSize )
        {
            // The symbolSize is ignored and the result is null.
            return null;
        }

        /// <inheritdoc cref="ISpeechAudiogramSymbolProvider.GetLine" />
        DashStyle ISpeechAudiogramSymbolProvider.GetLine( SpeechPoint point, MeasurementConditions condition )
        {
            // The result is a null DashStyle rather than any solid or dashed style.
            return null;
        }

        /// <inheritdoc cref="ISpeechAudiogramSymbolProvider.GetSymbolAppearance" />
        SymbolAppearance ISpeechAudiogramSymbolProvider.GetSymbolAppearance( SpeechPoint point, MeasurementConditions condition, bool isWysiwyg )
        {
            // The appearance is null whether isWysiwyg is true or false.
            return null;
        }
    }
}
