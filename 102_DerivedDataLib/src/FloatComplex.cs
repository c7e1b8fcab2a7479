/*
 * Holds a single-precision complex value, built from System.Numerics.Complex by narrowing both
 * parts to float.
 */
using System.Numerics;

internal struct FloatComplex
{
    internal float Real;
    internal float Imag;

    internal FloatComplex(float real, float imag)
    {
        Real = real;
        Imag = imag;
    }

    internal static FloatComplex FromComplex(Complex z)
    {
        float imag = (float)z.Imaginary;
        return new FloatComplex((float)z.Real, imag);
    }
}
