namespace IxbeVel.Immittance.DataStorage.Interface
{
  /// <summary>
  /// Indicates what happened with the immittance dataset.
  /// </summary>
  public enum DataModificationIndicator
  {
    /// <summary>
    /// Measurement added
    /// </summary>
    MeasurementAdded,
    /// <summary>
    /// Measurement deleted
    /// </summary>
    MeasurementDeleted,
    /// <summary>
    /// All measurements in the current test were deleted
    /// </summary>
    AllMeasurementsDeleted,
    /// <summary>
    /// Comment was modified
    /// </summary>
    CommentChanged,
    /// <summary>
    /// Tymp type changed. For example from A to C
    /// </summary>
    TympTypeChanged,
    /// <summary>
    /// Tymp curve was moved waytoo far left or right
    /// </summary>
    TympCurveMoved,
    /// <summary>
    /// Tymp visibility type (full, left part, right part of tymp)
    /// </summary>
    TympVisibilityChanged,
    /// <summary>
    /// Changed side to right
    /// </summary>
    EarChangedToRight,
    /// <summary>
    /// Changed side to left
    /// </summary>
    EarChangedToLeft,
    /// <summary>
    /// Selected ear
    /// </summary>
    EarChanged,
    /// <summary>
    /// Threshold was manually changed
    /// </summary>
    SelectedThresholdChanged,
    /// <summary>
    /// User pressed "No response" button
    /// </summary>
    NoResponseSelected,
    /// <summary>
    /// Switch ears
    /// </summary>
    SwapEarReflexData,
    /// <summary>
    /// Retrieved data from the device
    /// </summary>
    RetrievedData,
    /// <summary>
    /// User set Threshold of Pressure peak manually
    /// </summary>
    TppManuallySet,
    // Members of the version the callers use.
    Completed,
    Modified,
    // Members of the version the callers use.
    ColumnBasicTestPressureInRelatedTableTempEvalCurveTest,
    ColumnEarLeftInParentTableTympTest,
    ColumnEarRigthInParentTableTympTest,
    ColumnIncludedInParentTableTympTest,
    ColumnTympTypeInParentTableTympTest,
    DeleteRowsInParentTableTympTest,
    NewTestCreated,
    SwapEar,
    TestDeleted,
    TestUpdated,
    TympNewTest,
    UpdateRowsInParentTableTympTest,
    // Members of the version the callers use.
    Delete,
    Update,
    UpdateThreshold,
    UpdateNonThreshold,
    Insert,
    // Members of the version the presentation (331) uses.
    AllCurveDescarded = AllMeasurementsDeleted,
    OneCurveDescarded = MeasurementDeleted,
    DataAdded = MeasurementAdded,
    DataReplaced = 36864,
    Imported = 36865
  }
}
