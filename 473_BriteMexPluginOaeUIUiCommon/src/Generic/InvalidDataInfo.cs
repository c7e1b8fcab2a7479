namespace BriteMex.Plugin.Oae.UI.UiCommon.Generic
{
    /// <summary>
    /// Markers for "no data": CurveIx is the curve index that matches no curve (curves are 0..5; the
    /// graphs use -1 for a curve that is not one of them, e.g. a historical curve).
    /// </summary>
    public static class InvalidDataInfo
    {
        public const int CurveIx = -1;
    }
}
