using System;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
    /// <summary>
    /// The speech result table as its handler (ResultHandler) uses it: the rows' view model, the
    /// active row, and the user's actions on a row (store, delete, apply its settings, edit its
    /// info or point, select it, and move, pin or assign a predefined row).
    /// </summary>
    public interface IResultTable
    {
        SpeechResultVM MyViewModel { get; }

        SpeechRowEntry GetActiveRow();

        event EventHandler<SpeechRowItemArgs> PreDefToggle;

        event EventHandler<SpeechRowItemArgs> PreDefUp;

        event EventHandler<SpeechRowItemArgs> PreDefDown;

        event EventHandler<SpeechRowItemArgs> PreDefAssignStimulus;

        event EventHandler<SpeechRowItemArgs> PreDefAssignAcTransducer;

        event EventHandler<SpeechRowItemArgs> StoreMeasurement;

        event EventHandler<SpeechRowItemArgs> DeleteMeasurement;

        event EventHandler<SpeechRowItemArgs> ApplyMeasurementSettings;

        event EventHandler<SpeechRowItemArgs> InfoChanged;

        event EventHandler<SpeechRowItemArgs> PointChanged;

        event EventHandler<SpeechRowItemArgs> RowSelectionChanged;
    }
}
