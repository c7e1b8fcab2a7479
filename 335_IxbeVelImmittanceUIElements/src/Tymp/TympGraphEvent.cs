namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Events the tympanometry graph raises: a click on the graph or a refresh.
    /// </summary>
    public enum TympGraphEvent
    {
        GraphClicked,
        GuiUpdated,
        // Members of the version the presentation (331) uses.
        MouseClick = GraphClicked
    }
}
