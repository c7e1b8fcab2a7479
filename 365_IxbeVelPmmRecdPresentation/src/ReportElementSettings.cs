namespace IxbeVel.Pmm.RecdPresentation
{
    /// <summary>
    /// Setting keys of the RECD report elements; each name is the key the view models read
    /// (EarResponseGraphViewModel's constants).
    /// </summary>
    internal enum ReportElementSettings
    {
        RecdEarResponseGraphEar,
        ShowRecdCouplerResponse,
        EarResponseGraphXAxisCaption,
        RecdMeasurementCurveColor,
        RearGraphCurveStyle
    }
}
