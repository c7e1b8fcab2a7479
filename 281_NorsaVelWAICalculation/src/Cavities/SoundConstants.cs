/*
 * Sound speed c and density rho, which PipeCavity uses for its characteristic admittance.
 */
namespace NorsaVel.WAICalculation.Cavities;

public static class SoundConstants
{
    public const double 
        c   = 34337.00172,
        rho = 1.204693E-6;
}
