namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.DpOae;
    using BriteMex.Plugin.Oae.UI.TeSeCommon;

    /// <summary>
    /// Opens the editor of a button setting the options dialog's property grid cannot edit itself
    /// (PropertyValueEditor hands the button configuration and its index here): the advanced F2
    /// frequency list of a DP-gram button and the acceptance criteria of a TE button. Returns the
    /// edited value, or the unchanged one when the editor is cancelled.
    /// </summary>
    public class ValueEditorDispatcher : IValueEditor
    {
        public object EditValue(ConfigurationId id, object value, int? index = null)
        {
            int buttonIndex = index ?? 0;
            switch (id)
            {
                case ConfigurationId.ME_ADVANCED_FREQUENCY_SELECTION:
                    {
                        var buttonConfig = (DpOaeButtonConfig)value;
                        var dialog = new AdvancedFreqSelectionDialog(buttonIndex);
                        dialog.UpdateAdvancedFrequency(buttonConfig.AdvancedFrequencySelection);
                        return dialog.ShowDialog() == true ? dialog.selectedFrequencies : buttonConfig.AdvancedFrequencySelection;
                    }

                case ConfigurationId.MeasurementTeResults:
                    {
                        var buttonConfig = (TeButtonConfig)value;
                        var dialog = new TeAcceptanceCriteriaDialog();
                        dialog.Initialize(buttonIndex, buttonConfig.AcceptanceCriteria);
                        return dialog.ShowDialog() == true ? dialog.TeAcceptanceCriteria : buttonConfig.AcceptanceCriteria;
                    }
            }

            return null;
        }
    }
}
