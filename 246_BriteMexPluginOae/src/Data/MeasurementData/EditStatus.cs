namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    /// <summary>
    /// Numeric values are fixed explicitly, so reordering members does not change what is sent
    /// between processes.
    /// </summary>
    public enum EditStatus
    {
        OpenForEdit = 0,
        EndEditing = 1,
        /// <summary>
        /// Asks whether the data could be opened for editing, as opposed to OpenForEdit, which
        /// requests it.
        /// </summary>
        OpenForEditQuery = 2,
        /// <summary>
        /// The names the measurement data uses: open for editing, end editing to save, and ask
        /// whether the data could be opened.
        /// </summary>
        GoForEdit = OpenForEdit,
        GoForSave = EndEditing,
        GoForRead = OpenForEditQuery,
    }
}
