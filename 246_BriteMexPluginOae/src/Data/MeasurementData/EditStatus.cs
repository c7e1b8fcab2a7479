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
    }
}
