namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Events the tympanometry table raises: a row click or a checkbox click.
    /// </summary>
    public enum TympTableEvent
    {
        RowClicked,
        CheckBoxClicked
    }
}
