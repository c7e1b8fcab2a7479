namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>List of the available presentation modes.</summary>
    public enum ButtonFunctionType
    {
        /// <summary>Standard speech mapping measurement (trigos search mode).</summary>
        StandardMeasurement,

        /// <summary>MPO speech mapping measurement (trigos search mode).</summary>
        MPO,

        /// <summary>SnapShot speech mapping measurement (trigos search mode).</summary>
        SnapShot,
        // the REM process's (500) fitting and judge buttons (no counterpart)
        Fitting = 57344,
        Judge = 57345
    }
}
