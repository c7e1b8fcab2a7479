namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Explicit values fix the meaning of each choice when it is stored as a number.
    /// </summary>
    public enum AddFileType
    {
        Insert = 0,
        InsertAndLink = 1,
        Link = 2
    }
}
