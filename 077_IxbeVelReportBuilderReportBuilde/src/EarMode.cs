namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    /// <summary>
    /// Which ears a report element shows; stored in its settings by member name.
    /// </summary>
    public enum EarMode
    {
        Left,
        Right,
        Both
    }
}
