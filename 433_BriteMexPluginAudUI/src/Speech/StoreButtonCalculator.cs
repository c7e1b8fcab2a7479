using System.Linq;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// Finds the row of the speech result table that gets the store button for the current
    /// settings: the first predefined row still without a measurement whose conditions match them,
    /// else the blank row at the end (added when there is none).
    /// </summary>
    internal class StoreButtonCalculator
    {
        public SpeechRowEntry GetRowWithStoreButton(SpeechResultVM viewModel, IMeasCond measCond)
        {
            var predefinedRow = viewModel.ResultList.FirstOrDefault(row => SpeechTableHandlerBase.IsEmptyPredefinedAndMatchesMeasCond(row, measCond));
            if (predefinedRow != null)
            {
                return predefinedRow;
            }

            viewModel.EnsureEmptyLastRow();
            return viewModel.ResultList.Last(row => row.IsBlank);
        }
    }
}
