/*
 * Lists four ISO R-series choices, from IsoR10 to IsoR80.
 */
namespace NorsaVel.NumLib.ISOFrequencies
{
    public enum IsoRSeries
    {
        IsoR10,
        IsoR20,
        IsoR40,
        IsoR80
    }
}
