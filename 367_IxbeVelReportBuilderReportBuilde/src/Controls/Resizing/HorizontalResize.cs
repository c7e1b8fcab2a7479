/*
 * Two enums name the horizontal and vertical edge a resize drags from, or None.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing
{
    public enum HorizontalResize
    {
        FromLeft,
        FromRight,
        None
    }

    public enum VerticalResize
    {
        FromTop,
        FromBottom,
        None
    }
}
