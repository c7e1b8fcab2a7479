namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Events the tympanometry table raises: a row click or a checkbox click.
    /// </summary>
    public enum TympTableEvent
    {
        RowClicked,
        CheckBoxClicked,
        // Members of the version the presentation (331) uses.
        SelectionChanged = RowClicked,
        IncludeToggled = CheckBoxClicked
    }
}
