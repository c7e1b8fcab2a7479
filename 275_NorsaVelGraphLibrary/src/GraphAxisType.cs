/*
 * Axis scaling choice between linear and logarithmic.
 */
namespace NorsaVel.GraphLibrary
{
    public enum GraphAxisType
    {
        Linear,
        Logarithmic
    }
}
