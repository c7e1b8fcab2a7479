/*
 * Returns the very list handed to SetValue as SpeechMeasurements, null until SetValue runs, and
 * reports Editable as always true.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    public sealed class SpeechDataSourceStub : ISpeechDataSource
    {
        private List<SpeechMeasurement> _speechMeasurements;
        public void SetValue(List<SpeechMeasurement> speechMeasurements)
        {
            _speechMeasurements = speechMeasurements;
        }

        #region Implementation of ISpeechDataSource

        public IList<SpeechMeasurement> SpeechMeasurements => _speechMeasurements;

        #endregion

        #region Implementation of IDataSource

        public bool Editable => true;

        #endregion
    }
}
