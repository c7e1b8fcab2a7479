namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Explicit values fix the meaning of each choice when it is stored as a number.
    /// </summary>
    public enum AddFileType
    {
        Insert = 0,
        InsertAndLink = 1,
        Link = 2,

        // The names the report builder's image element (367) uses. Store keeps the
        // bytes only, DynamicStore the bytes and the path, Reference the path only.
        Store = Insert,
        EmbedWithoutSavedFileReference = Insert,
        DynamicStore = InsertAndLink,
        EmbedAndSaveFileReference = InsertAndLink,
        Reference = Link,
        FileReference = Link
    }
}
