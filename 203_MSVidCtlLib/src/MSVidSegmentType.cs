/*
 * Lists the three kinds of graph segment: source, transform and destination.
 */
namespace MSVidCtlLib
{
    public enum MSVidSegmentType
    {
        MSVidSEG_SOURCE,
        MSVidSEG_XFORM,
        MSVidSEG_DEST
    }
}
