namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows.Controls;

    /// <summary>
    /// A check box that a click does not toggle: it raises Click, and its state changes only when
    /// the owner sets IsChecked (the sequence check box of ButtonGroup).
    /// </summary>
    public class OneWayCheckBox : CheckBox
    {
        protected override void OnToggle()
        {
        }
    }
}
