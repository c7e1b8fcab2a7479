/*
 * Internal enum: a None default and a horizontal-line kind.
 */
namespace NorsaVel.GraphLibrary.GraphALaCarte.Shapes
{
    internal enum FrameworkElementDescription
    {
        None,
        HorizontalLine
    }
}
