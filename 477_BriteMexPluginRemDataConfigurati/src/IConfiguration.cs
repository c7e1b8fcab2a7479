namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Accessor iterface to the Rem configuration</summary>
    internal interface IConfiguration
    {
        /// <summary>Gets or sets the data wrapper of the Rem measurement procedure configuration parameters.</summary>
        RemMeasurement RemMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Reur measurement procedure configuration parameters.</summary>
        ReurMeasurement ReurMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Reor measurement procedure configuration parameters.</summary>
        ReorMeasurement ReorMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Rear measurement procedure configuration parameters.</summary>
        RearMeasurement RearMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the NoiseReduction measurement procedure configuration parameters.</summary>
        NoiseReductionMeasurement NoiseReductionMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the FreeStyle measurement procedure configuration parameters.</summary>
        FreeStyleMeasurement FreeStyleMeasurementSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Rem measurement result view configuration parameters.</summary>
        RemView RemViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Reur measurement result view configuration parameters.</summary>
        ReurView ReurViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Reor measurement result view configuration parameters.</summary>
        ReorView ReorViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Rear measurement result view configuration parameters.</summary>
        RearView RearViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the NoiseReduction measurement result view configuration parameters.</summary>
        NoiseReductionView NoiseReductionViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the FreeStyle measurement result view configuration parameters.</summary>
        FreeStyleView FreeStyleViewSettings { get; set; }

        /// <summary>Gets or sets the data wrapper of the Recd measurement result view configuration parameters.</summary>
        RecdView RecdViewSettings { get; set; }

        /// <summary>Gets the persisted configuration flags</summary>
        PersistedConfiguration PersistedConfiguration { get; }

        /// <summary>Gets data regarding the common speech mapping measurements parameters</summary>
        ISeverityOverlay SeverityOverlay { get; }

        /// <summary>Event that may be triggered from the configuration system when information (typically updated graphics) is available for the measurement presentation.</summary>
        event NotificationEventHandler SendNotification;
    }
}
