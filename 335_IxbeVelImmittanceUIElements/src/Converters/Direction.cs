/*
 * Lists four directions: top, bottom, left and right.
 */
namespace IxbeVel.Immittance.UIElements.Converters
{
    public enum Direction
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
