/*
 * Defines read-only contracts for FFT curve data, where a curve set exposes average and peak
 * curves of indexed frequency/level points plus a type tag.
 */
namespace BriteMex.Modules.FftCurve.Interface
{
    public enum FftCurveType
    {
        Spl,
        Gain,
        // names the vsm state store (509) uses (area vsm)
        Minimixer97,
        Minimixer98,
        MeasuredNoise,
        /// <summary>
        /// Shares the value of Spl, so the two names cannot be told apart once stored or compared.
        /// </summary>
        MeasuredTone = Spl,
    }

    public struct FftPoint
    {
        public int Frequency;
        public int Level;
    }

    public interface IFftCurve
    {
        FftPoint this[int index] { get; }

        int Length { get; }

        int VuValue { get; }

        bool Valid { get; }

        int ViewOffset { get; set; }
    }

    public interface IFftCurves
    {
        bool Valid { get; }

        IFftCurve AverageCurve { get; }

        IFftCurve PeakCurve { get; }

        FftCurveType CurveType { get; }
    }
}
