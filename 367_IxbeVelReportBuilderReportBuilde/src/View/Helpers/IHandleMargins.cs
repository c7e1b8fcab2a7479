namespace IxbeVel.ReportBuilder.ReportBuilder.View.Helpers
{
    /// <summary>
    /// Marks a view model that edits margins (page setup, element settings). Nothing in the tree
    /// calls a member through it.
    /// </summary>
    public interface IHandleMargins
    {
    }
}
