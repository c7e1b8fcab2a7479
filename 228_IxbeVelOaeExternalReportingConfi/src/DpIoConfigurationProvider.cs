/*
 * Defines the value objects that the configuration provider in this namespace fills and then sends
 * inside its commands. They hold fixed graph scale bounds, a set of overlay flags and a visibility
 * flag for each curve. Each object is built and filled by the provider, and receivers read it
 * through its interface.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System.Collections.Generic;
    using IxbeVel.Oae.DpGramConfigurationModel.Interface;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;

    /// <summary>
    /// Scale bounds are stored as given and widened from int to double when read, so a bound of 40
    /// is returned as 40.0.
    /// </summary>
    internal class DpIoGraphSettingsHelper : IDpIoGraphSettings
    {
        private int _dpOutputScaleMaximum;
        private int _dpOutputScaleMinimum;
        private int _inputScaleMaximum;
        private int _inputScaleMinimum;

        /// <summary>
        /// Parameter order is input minimum, input maximum, output minimum, output maximum; callers
        /// must pass the four values in that order, because all are ints and a swap would not fail
        /// to compile.
        /// </summary>
        public DpIoGraphSettingsHelper(int inputScaleMinimum, int inputScaleMaximum, int dpOutputScaleMinimum, int dpOutputScaleMaximum)
        {
            this._inputScaleMinimum = inputScaleMinimum;
            this._inputScaleMaximum = inputScaleMaximum;
            this._dpOutputScaleMinimum = dpOutputScaleMinimum;
            this._dpOutputScaleMaximum = dpOutputScaleMaximum;
        }

        public double InputScaleMaximum
        {
            get { return this._inputScaleMaximum; }
        }

        public double InputScaleMinimum
        {
            get { return this._inputScaleMinimum; }
        }

        /// <summary>
        /// The output scale properties report the dp output fields, so the interface names and the
        /// field names differ here.
        /// </summary>
        public double OutputScaleMaximum
        {
            get { return this._dpOutputScaleMaximum; }
        }

        public double OutputScaleMinimum
        {
            get { return this._dpOutputScaleMinimum; }
        }
    }

    /// <summary>
    /// Setters are internal, so only code in this assembly fills the flags; ShowHistoricData alone
    /// has a public setter.
    /// </summary>
    internal class OverlayConfigurationHelper : IDpIoOverlayConfiguration
    {
        #region IDpIoOverlayConfiguration Members

        public bool InternalNoiseLevel { get; internal set; }

        public bool NoiseFloor { get; internal set; }

        public bool NormativeData { get; internal set; }

        public bool OneStandardDeviation { get; internal set; }
        
        public bool ShowHistoricData { get; set; }
        
        public bool TwoStandardDeviation { get; internal set; }

        #endregion IDpIoOverlayConfiguration Members
    }

    internal class DpCurveVisibilityHelper : Dictionary<DpIoCurve, bool>, IDpIoCurveVisibility
    {
        internal DpCurveVisibilityHelper()
        {
        }

        /// <summary>
        /// Used only by Clone; the base dictionary constructor copies every entry of the source
        /// into this new instance.
        /// </summary>
        private DpCurveVisibilityHelper(IDpIoCurveVisibility source)
            : base(source)
        {
        }

        #region IClonable Members

        /// <summary>
        /// Creates a deep clone of this item
        /// </summary>
        /// <returns>The new clone</returns>
        public object Clone()
        {
            // The values are bools, so after copying the entries the clone shares nothing mutable
            // with this instance.
            return new DpCurveVisibilityHelper(this);
        }

        #endregion IClonable Members
    }
}
