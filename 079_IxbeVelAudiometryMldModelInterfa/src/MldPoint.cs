/*
 * Describes one measured point of a test: signal frequency and intensity, masking frequency and
 * intensity, and presentation mode, all fixed at construction. Points are both reflected and
 * ordered by their signal frequency alone.
 */
namespace IxbeVel.Audiometry.MldModel.Interface
{
    using System;
    using System.Collections.Generic;

    using NorsaVel.Utilities;
    using IxbeVel.Audiometry.Interface;

    public class MldPoint : EquatableObject<MldPoint>, IComparable<MldPoint>
    {
        #region Constructors

        public MldPoint(
            double frequency,
            Intensity intensity,
            double maskingFrequency,
            Intensity maskingIntensity,
            MldPresentationMode presentationMode)
        {
            this.Frequency = frequency;
            this.Intensity = intensity;
            this.MaskingFrequency = maskingFrequency;
            this._maskingIntensity = maskingIntensity;
            this.MldPresentationMode = presentationMode;
        }

        #endregion

        #region Properties

        public double Frequency { get; private set; }

        public Intensity Intensity { get; private set; }

        public double MaskingFrequency { get; protected set; }

        /// <summary>
        /// This never yields null. When no masking intensity was given, a new default Intensity is
        /// built on each read.
        /// </summary>
        public Intensity MaskingIntensity
        {
            get
            {
                if (this._maskingIntensity != null)
                {
                    return this._maskingIntensity;
                }

                return new Intensity();
            }
        }

        public MldPresentationMode MldPresentationMode { get; private set; }

        #endregion

        #region Properties

        protected override bool Immutable => true;

        #endregion

        #region Methods

        /// <summary>
        /// Only Frequency is returned, so the intensities, masking frequency and presentation mode
        /// are absent from the reflected values.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { this.Frequency };
        }

        /// <summary>
        /// The frequency difference is cast to int, which truncates toward zero. For example, 1000
        /// against 500 gives 500, while 1000.4 against 1000 gives 0.
        /// </summary>
        public int CompareTo(MldPoint other)
        {
            return (int)(this.Frequency - other.Frequency);
        }

        #endregion

        private Intensity _maskingIntensity;
    }
}
