namespace IxbeVel.Hit.HitPresentation.ViewModel.MeasurementComponentsTable
{
    /// <summary>
    /// Which HIT measurement the components table describes: the standard test or the free-style
    /// test (stored by name in the element's "HitTestType" setting).
    /// </summary>
    public enum HitTestTypes
    {
        Standard,
        FreeStyle
    }
}
