// Stand-in for ODSImpDef.TTympCurveSelector of the native immittance data-definition type library: which of the three tymp curves is selected.
namespace ODSImpDef
{
    /// <summary>
    /// Selected tymp curve, as the views pass it to IUpdateToolStrip.UpdateToolStrip.
    /// </summary>
    public enum TTympCurveSelector
    {
        tympCurve1 = 1,
        tympCurve2 = 2,
        tympCurve3 = 3
    }
}
