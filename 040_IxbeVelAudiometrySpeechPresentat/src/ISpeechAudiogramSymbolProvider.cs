using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using System.Windows.Media;

namespace IxbeVel.Audiometry.SpeechPresentation.Interface
{
    /// <summary>
    /// Eine Schnittstelle für den Symbol Provider
    /// </summary>
    public interface ISpeechAudiogramSymbolProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Gibt das Symbol zurück.
        /// </summary>
        /// <param name="point">Der Sprachaudiometriepunkt</param>
        /// <param name="condition">Das Messbedingung</param>
        /// <param name="symbolWidth">Die Breite des Symbols in Graphikkoordinaten</param>
        /// <param name="symbolHeight">Die Höhe des Symbols in Graphikkoordinaten</param>
        ISymbol GetSymbol( SpeechPoint point, MeasurementConditions condition, double symbolWidth, double symbolHeight );

        /// <summary>
        /// Gibt das Symbol mit resp. zu der angegebenen Messbedingung zurück.
        /// </summary>
        /// <param name="point">Der Sprachaudiometriepunkt</param>
        /// <param name="condition">Das Messbedingung</param>
        /// <param name="symbolWidth">Die Breite des Symbols in Graphikkoordinaten</param>
        /// <param name="symbolHeight">Die Höhe des Symbols in Graphikkoordinaten</param>
        ISymbol GetSymbolWysiwyg( SpeechPoint point, MeasurementConditions condition, double symbolWidth, double symbolHeight );

        /// <summary>
        /// Gibt das Pädiatriesymbol zurück.
        /// </summary>
        /// <param name="point">Der Sprachaudiometriepunkt</param>
        /// <param name="condition">Das Messbedingung</param>        
        /// <param name="symbolSize">Die Symbolgröße</param>
        /// <returns>Symbol</returns>
        ISymbol GetPediatricSymbol( SpeechPoint point, MeasurementConditions condition, double symbolSize );

        /// <summary>
        /// Gibt den Linienstil für die angegebene sprachaudiometrische Bedingung zurück.
        /// </summary>
        ///<param name="point">Der Sprachaudiometriepunkt</param>
        /// <param name="condition">Die sprachaudiometrische Bedingung</param>
        /// <returns>Der Linienstil</returns>
        DashStyle GetLine( SpeechPoint point, MeasurementConditions condition );

        /// <summary>
        /// Gibt das Symbolaussehen für den angegebenen Punkt/Bedingung zurück.
        /// </summary>
        ///<param name="point">Der Sprachaudiometriepunkt</param>
        /// <param name="condition">Die sprachaudiometrische Bedingung</param>
        /// <param name="isWysiwyg">WYSIWYG - Format</param>
        /// <returns>Das Symbol Appearance</returns>
        SymbolAppearance GetSymbolAppearance( SpeechPoint point, MeasurementConditions condition, bool isWysiwyg );
    }
}
