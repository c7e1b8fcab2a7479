using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// Works out the rows of the speech result table from the stored speech measurements: a
    /// measurement fills the first predefined row still without a measurement whose conditions it
    /// matches, else it gets a row of its own; the predefined rows left without a measurement
    /// follow, and the blank row (for the next measurement) comes last when there is one.
    /// </summary>
    internal class RowEntriesCalculator
    {
        private readonly SpeechRowEntry _emptyRow;
        private readonly List<SpeechRowEntry> _predefinedRows;

        public RowEntriesCalculator(SpeechRowEntry emptyRow, IEnumerable<SpeechRowEntry> predefinedRows)
        {
            _emptyRow = emptyRow;
            _predefinedRows = predefinedRows.ToList();
        }

        public List<SpeechRowEntry> GetRowEntries(IEnumerable<ISpeechMeasurement> speechMeasurements)
        {
            var rowEntries = new List<SpeechRowEntry>();
            var freePredefinedRows = new List<SpeechRowEntry>(_predefinedRows);

            foreach (var speechMeasurement in speechMeasurements.Where(m => m.Curve != null && m.Curve.Count > 0))
            {
                var row = freePredefinedRows.FirstOrDefault(r => SpeechTableHandlerBase.IsEmptyPredefinedAndMatchesMeasCond(r, speechMeasurement.MeasCond));
                if (row != null)
                {
                    freePredefinedRows.Remove(row);
                }
                else
                {
                    row = new SpeechRowEntry();
                    row.ApplyMeascondToResult(speechMeasurement.MeasCond, true, speechMeasurement.Description);
                }

                row.ApplyMeasurementToResult(speechMeasurement, true);
                rowEntries.Add(row);
            }

            rowEntries.AddRange(freePredefinedRows);
            if (_emptyRow != null)
            {
                rowEntries.Add(_emptyRow);
            }

            return rowEntries;
        }
    }
}
