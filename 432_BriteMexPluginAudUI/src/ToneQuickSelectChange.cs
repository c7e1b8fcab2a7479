namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Data.Audiogram;
    using AudCommon = BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Updates settings when the quick select is pressed (type, input, ipsi or contra, HFA or not)
    /// </summary>
    internal class ToneQuickSelectChange : CPCommandBase<CPCommandDescriptorArgument<object>> {

        /// <summary>
        /// Initializes a new instance of the <see cref="ToneQuickSelectChange"/> class. 
        /// Create speech command that sets new speech settings.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="change">The input argument.</param>
        /// <param name="config">Configuration.</param>
        internal ToneQuickSelectChange(IAudioDevice audiometer, CPCommandDescriptorArgument<object> change, IConfiguration config) 
            : base(audiometer, change, null, config) { }
        
        /// <summary>
        /// Argument1 must hold a TSignalOutput and Argument2 a bool, otherwise the casts throw
        /// InvalidCastException.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            AudCommon.TSignalOutput output1 = (AudCommon.TSignalOutput)this.TheNewValue.Argument1;
            bool hfaSelected = (bool)this.TheNewValue.Argument2;

            // Transducer and routing are both taken from the same signal output, so the masking
            // transducer follows the quick select.
            var lTransducerSelection = MeasCondHelper.GetTransducer(output1);
            var lRoutingSelection = MeasCondHelper.GetRoutingSelection(output1);

            var measSettings = new MeasurementSettings(false);

            // The HFA choice sets the continuous flag of channel 2.
            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, hfaSelected, Channel.Channel2);

            measSettings.MeasCond.SignalOutput1 = output1;

            MeasurementSettingsHelper.SetDeviceMaskingTransducerChanged(measSettings, lTransducerSelection, lRoutingSelection, this.Config);

            return measSettings;
        }
    }
}
