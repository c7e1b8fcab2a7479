#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{

    /// <summary>
    /// Interface for the configuration.
    /// </summary>
    public interface IOaeConfiguration
    {
        /// <summary>
        /// Gets or sets the oae options.
        /// </summary>
        /// <value>The oae options.</value>
        OaeViewOptions OaeViewOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DPOAE options.
        /// </summary>
        /// <value>The DPOAE options.</value>
        DpOaeViewOptions DpOaeViewOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DPOAE measurement options.
        /// </summary>
        /// <value>The DPOAE measurement options.</value>
        DpOaeMeasurementOptions DpOaeMeasurementOptions
        {
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the DPIO view options.
		/// </summary>
		/// <value>The DPIO view options.</value>
		DpIoViewOptions DpIoViewOptions
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the DPIO measurement options.
		/// </summary>
		DpIoMeasurementOptions DpIoMeasurementOptions
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the OAE measurement options. All members here are get/set, so every option
        /// group can be replaced as a whole.
        /// </summary>
        OaeMeasurementOptions OaeMeasurementOptions
        {
            get;
            set;
        }
    }
}
