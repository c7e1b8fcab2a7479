namespace IxbeVel.Immittance.DataModel.Interface
{
    /// <summary>
    /// Tells how far a commit reaches within a transaction.
    /// </summary>
    public enum CommitScope
    {
        SingleTransaction,
        UpdateTransaction,
        EndTransaction,
        // Members of the version the callers use.
        CommitImmediately,
        // Members of the version the callers use.
        Regular,
        Subtype,
        AllMeasurementTypes,
        Total,
        Model,
        AllRecodingsForPatient,
    }
}
