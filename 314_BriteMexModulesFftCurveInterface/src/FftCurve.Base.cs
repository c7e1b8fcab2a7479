namespace BriteMex.Modules.FftCurve.Interface
{
    using BriteMex.Modules.FftCurve.Interface.CurveType;

    /// <summary>
    /// A curve of levels on one of the CurveTypes resolutions; the resolution follows from the
    /// length, and a new curve has the 161 points the devices deliver.
    /// </summary>
    public class FftCurve : BaseFftCurve
    {
        public FftCurve() : this(CurveTypes.R2Length(CurveTypes.Resolution.R161))
        {
        }

        public FftCurve(int size) : base(size)
        {
        }

        /// <summary>
        /// The array is kept, not copied, like in BaseFftCurve.
        /// </summary>
        public FftCurve(int[] array) : base(array, true, 0)
        {
        }

        public FftCurve(FftCurve initialObject)
            : base((int[])initialObject.fftpoints.Clone(), initialObject.Valid, initialObject.VuValue)
        {
            this.CalibrationOffset = initialObject.CalibrationOffset;
            this.ViewOffset = initialObject.ViewOffset;
        }

        public override int Frequency(int index)
        {
            return CurveTypes.GetFrequencies(CurveTypes.Length2R(this.Length))[index];
        }

        public override object Clone()
        {
            return new FftCurve(this);
        }
    }
}
