using System.Windows.Controls;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
    /// <summary>
    /// The speech result table of the tabular speech view (ResultHandler drives it): one row per
    /// measurement, predefined (pinned) row and the blank row for the next measurement. Levels,
    /// scores, SNR and info can be edited in place; the row's context menu stores, deletes,
    /// applies its settings and pins, moves or changes predefined rows.
    /// </summary>
    public class ResultTable : SpeechRowTableBase
    {
        private readonly DataGridTextColumn _infoColumn;

        public ResultTable()
        {
            AddTextColumn("#", "Index1");
            AddTextColumn("Test", "MySpeechTestType");
            AddTextColumn("Ear", "Ear");
            AddTextColumn("Level L", "LeftdBLevel", false);
            AddTextColumn("Level R", "RightdBLevel", false);
            AddTextColumn("Score", "Score", false);
            AddTextColumn("Word score", "WordScore", false);
            AddTextColumn("SNR", "SNR", false);
            AddTextColumn("Transducer", "Transducer");
            AddTextColumn("Aided", "Aided");
            _infoColumn = AddTextColumn("Info", "Info", false);
        }

        /// <summary>The width of the info column, which the view adds to the player's width.</summary>
        public int GetTheInfoWidth()
        {
            return (int)_infoColumn.ActualWidth;
        }

        protected override void FillContextMenu(ItemCollection items, SpeechRowEntry row)
        {
            bool canEditPredefined = row.IsPredefined && MyViewModel.CanPredefinedRowsBeEdited;

            items.Add(CreateMenuItem("Store", row.IsStoreEnabled, () => RaiseStoreMeasurement(row, false)));
            items.Add(CreateMenuItem("Store no response", row.IsStoreEnabled, () => RaiseStoreMeasurement(row, true)));
            items.Add(CreateMenuItem("Delete", row.IsMeasurement, () => RaiseDeleteMeasurement(row)));
            items.Add(CreateMenuItem("Apply settings", !row.IsBlank && MyViewModel.IsApplySettingsEnabled && MyViewModel.ApplySettingsOn,
                () => RaiseApplyMeasurementSettings(row)));
            items.Add(new Separator());
            items.Add(CreateMenuItem(row.IsPredefined ? "Unpin" : "Pin", row.EnablePinning && MyViewModel.CanPredefinedRowsBeEdited,
                () => RaisePreDefToggle(row)));
            items.Add(CreateMenuItem("Move up", canEditPredefined, () => RaisePreDefUp(row)));
            items.Add(CreateMenuItem("Move down", canEditPredefined, () => RaisePreDefDown(row)));
            items.Add(CreateMenuItem("Assign current stimulus", canEditPredefined, () => RaisePreDefAssignStimulus(row)));
            items.Add(CreateMenuItem("Assign current AC transducer", canEditPredefined && row.EnableAcTransducerChange,
                () => RaisePreDefAssignAcTransducer(row)));
        }
    }
}
