/// <summary>
/// Accumulates running sums for least-squares fits of a straight line and, with per-point weights,
/// of a parabola. For complex samples the real and imaginary parts are fitted separately. The two
/// small structs hold fitted coefficients for the Evaluate overloads. Initialize clears the sums,
/// AddPoint is called once per sample, and GetCoefficients then solves the normal equations from
/// the sums alone, so the points themselves are not kept. Each GetCoefficients writes its outputs
/// only when the count or total weight is positive, and it returns that count or weight truncated
/// to int, so a caller can spot an empty fit and keep its old values.
/// </summary>
internal struct firstOrder_lineFitLeastSquaresFit_t
{
    internal float Slope;
    internal float Offset;
}

internal struct secendOrder_lineFitLeastSquaresFit_t
{
    internal float Quadratic;
    internal float Linear;
    internal float Constant;
}

internal class lineFitLeastSquaresFit
{
    private float count;
    private float sumX;
    private float sumXX;
    private float sumY;
    private float sumXY;
    private float sumYImag;
    private float sumXYImag;

    internal lineFitLeastSquaresFit()
    {
        Initialize();
    }

    internal void Initialize()
    {
        count = 0f;
        sumX = 0f;
        sumXX = 0f;
        sumY = 0f;
        sumXY = 0f;
        sumYImag = 0f;
        sumXYImag = 0f;
    }

    internal void AddPoint(float x, float y)
    {
        count += 1f;
        sumX += x;
        sumY += y;
        sumXY += x * y;
        sumXX += x * x;
    }

    /// <summary>
    /// Both parts share one x, so count, Σx and Σx² are accumulated once for the pair.
    /// </summary>
    internal void AddPoint(float x, FloatComplex y)
    {
        count += 1f;
        sumX += x;
        sumXX += x * x;
        sumY += y.Real;
        sumXY += y.Real * x;
        sumYImag += y.Imag;
        sumXYImag += y.Imag * x;
    }

    internal int GetCoefficients(ref float a, ref float b)
    {
        if (count > 0f)
        {
            // scale is 1 over the determinant n·Σx² − (Σx)², computed in double. With x = 0, 1, 2
            // it is 1/(3·5 − 9) = 1/6. If every point has the same x, the determinant is zero and
            // the scale is infinite.
            float scale = (float)(1d / ((double)sumXX * count - (double)sumX * sumX));
            // Slope a = (n·Σxy − Σx·Σy)/det and offset b = (Σx²·Σy − Σx·Σxy)/det. For points
            // (0,1), (1,3), (2,5) the sums are n=3, Σx=3, Σxx=5, Σy=9, Σxy=13, which give a =
            // (39−27)/6 = 2 and b = (45−39)/6 = 1.
            a = (sumXY * count - sumY * sumX) * scale;
            b = (sumXX * sumY - sumXY * sumX) * scale;
        }
        return (int)count;
    }

    internal int GetCoefficients(ref float ar, ref float br, ref float ai, ref float bi)
    {
        if (count > 0f)
        {
            float scale = (float)(1d / ((double)sumXX * count - (double)sumX * sumX));
            ar = (sumXY * count - sumY * sumX) * scale;
            br = (sumXX * sumY - sumXY * sumX) * scale;
            // The imaginary series uses the same x sums and determinant, so ai and bi are the
            // slope and offset of the imaginary parts alone.
            ai = (sumXYImag * count - sumYImag * sumX) * scale;
            bi = (sumYImag * sumXX - sumXYImag * sumX) * scale;
        }
        return (int)count;
    }

    /// <summary>
    /// a is the slope and b the offset, in the same order GetCoefficients writes them.
    /// </summary>
    internal float Evaluate(float x, float a, float b)
    {
        return x * a + b;
    }

    internal float Evaluate(float x, firstOrder_lineFitLeastSquaresFit_t p)
    {
        return p.Slope * x + p.Offset;
    }
}

internal class parableLeastSquaresFit
{
    private float sumW;
    private float sumWX;
    private float sumWX2;
    private float sumWX3;
    private float sumWX4;
    private float sumWY;
    private float sumWYY;
    private float sumWXY;
    private float sumWX2Y;
    private float sumWYImag;
    private float sumWYYImag;
    private float sumWXYImag;
    private float sumWX2YImag;

    internal parableLeastSquaresFit()
    {
        Initialize();
    }

    internal void Initialize()
    {
        sumW = 0f;
        sumWX = 0f;
        sumWX2 = 0f;
        sumWX3 = 0f;
        sumWX4 = 0f;
        sumWY = 0f;
        sumWYY = 0f;
        sumWXY = 0f;
        sumWX2Y = 0f;
        sumWYImag = 0f;
        sumWYYImag = 0f;
        sumWXYImag = 0f;
        sumWX2YImag = 0f;
    }

    /// <summary>
    /// w multiplies every sum, so a point with weight 2 counts the same as two identical points
    /// with weight 1.
    /// </summary>
    internal void AddPoint(float w, float x, float y)
    {
        float x2 = x * x;
        sumW += w;
        sumWX += w * x;
        sumWX2 += x2 * w;
        sumWX3 += x2 * x * w;
        sumWX4 += x2 * x2 * w;
        sumWY += w * y;
        sumWYY += y * y * w;
        sumWXY += x * y * w;
        sumWX2Y += x2 * y * w;
    }

    internal void AddPoint(float w, float x, FloatComplex y)
    {
        float x2 = x * x;
        sumW += w;
        sumWX += w * x;
        sumWX2 += x2 * w;
        sumWX3 += x2 * x * w;
        sumWX4 += x2 * x2 * w;
        sumWY += y.Real * w;
        sumWYY += y.Real * y.Real * w;
        sumWXY += y.Real * x * w;
        sumWX2Y += y.Real * x2 * w;
        sumWYImag += y.Imag * w;
        sumWYYImag += y.Imag * y.Imag * w;
        sumWXYImag += y.Imag * x * w;
        sumWX2YImag += y.Imag * x2 * w;
    }

    internal int GetCoefficients(ref float a, ref float b, ref float c)
    {
        float weight = sumW;
        if (weight > 0f)
        {
            float yTerm = sumWY * sumWX3 - sumWX2 * sumWXY;
            float xTerm = sumWX * sumWX3 - sumWX2 * sumWX2;
            float weightTerm = sumWX3 * weight - sumWX * sumWX2;
            float x4Term = sumWX4 * sumWX2 - sumWX3 * sumWX3;
            float x2YTerm = sumWX4 * sumWXY - sumWX2Y * sumWX3;
            float x4XTerm = sumWX4 * sumWX - sumWX2 * sumWX3;
            // Solves the weighted 3x3 normal equations by elimination: c (constant) first from
            // cross-multiplied minors, then b (linear) from yTerm, then a (quadratic) from the
            // Σw·y equation. For y = x² at x = 0, 1, 2 with unit weights, yTerm = 0, xTerm = 2,
            // weightTerm = 12, x4Term = 4, x2YTerm = 0 and x4XTerm = 6. That gives c = 0/36 = 0, b
            // = 0 and a = 5/5 = 1.
            c = (x4Term * yTerm - x2YTerm * xTerm) / (x4Term * weightTerm - x4XTerm * xTerm);
            b = (yTerm - c * weightTerm) / xTerm;
            a = (sumWY - sumWX * b - c * sumW) / sumWX2;
        }
        // Returns the total weight truncated to int. With unit weights this is the point count,
        // but a positive total below 1 returns 0 even though the coefficients were written.
        return (int)sumW;
    }

    internal int GetCoefficients(ref float ar, ref float br, ref float cr, ref float ai, ref float bi, ref float ci)
    {
        float weight = sumW;
        if (weight > 0f)
        {
            float yTerm = sumWY * sumWX3 - sumWX2 * sumWXY;
            float xTerm = sumWX * sumWX3 - sumWX2 * sumWX2;
            float weightTerm = sumWX3 * weight - sumWX * sumWX2;
            float x4Term = sumWX4 * sumWX2 - sumWX3 * sumWX3;
            float x2YTerm = sumWX4 * sumWXY - sumWX2Y * sumWX3;
            float x4XTerm = sumWX4 * sumWX - sumWX2 * sumWX3;
            cr = (x4Term * yTerm - x2YTerm * xTerm) / (x4Term * weightTerm - x4XTerm * xTerm);
            br = (yTerm - cr * weightTerm) / xTerm;
            ar = (sumWY - sumWX * br - cr * sumW) / sumWX2;

            // Repeats the real elimination with the imaginary sums. xTerm, weightTerm, x4Term and
            // x4XTerm depend only on w and x, so recomputing them gives the same values as above.
            float yImagTerm = sumWX3 * sumWYImag - sumWXYImag * sumWX2;
            xTerm = sumWX * sumWX3 - sumWX2 * sumWX2;
            weightTerm = sumWX3 * sumW - sumWX * sumWX2;
            x4Term = sumWX4 * sumWX2 - sumWX3 * sumWX3;
            float x2YImagTerm = sumWXYImag * sumWX4 - sumWX2YImag * sumWX3;
            x4XTerm = sumWX4 * sumWX - sumWX2 * sumWX3;
            ci = (x4Term * yImagTerm - x2YImagTerm * xTerm) / (x4Term * weightTerm - x4XTerm * xTerm);
            bi = (yImagTerm - ci * weightTerm) / xTerm;
            ai = (sumWYImag - sumWX * bi - ci * sumW) / sumWX2;
        }
        return (int)sumW;
    }

    /// <summary>
    /// a multiplies x², b multiplies x and c is the constant, matching the meaning GetCoefficients
    /// gives them.
    /// </summary>
    internal float Evaluate(float x, float a, float b, float c)
    {
        return x * x * a + x * b + c;
    }

    internal float Evaluate(float x, secendOrder_lineFitLeastSquaresFit_t p)
    {
        return x * x * p.Quadratic + p.Linear * x + p.Constant;
    }
}
