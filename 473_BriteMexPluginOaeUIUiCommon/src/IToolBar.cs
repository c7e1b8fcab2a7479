namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// The tool bar of an OAE screen as ProcessBase drives it: the selected ear and the ear view
    /// buttons.
    /// </summary>
    public interface IToolBar
    {
        EarStates SelectedEar { set; }

        void UpdateToggleEarViewButtons(DualGraphView dualGraphView);
    }
}
