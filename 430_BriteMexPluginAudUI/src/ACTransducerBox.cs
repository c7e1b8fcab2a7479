/*
 * Displays in one label the transducer value returned by
 * AudioMeasurementHelper.GetACTransducers4View for the current TM, as text from
 * LocalEnumTypeConverter. The measurement-data update refreshes one availability flag per mode
 * (TMring or SpeechScreening), picked by the current TM in the stored configuration. It fills the
 * label when that mode's flag is set and clears it otherwise. The configuration update only swaps
 * the stored configuration, so the label changes at the next measurement update.
 */
#region Using Directives

using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

#endregion Using Directives

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ACTransducerBox : UserViewBox
    {
        #region Fields
        NorsaVel.BinarySerializer.EnumTypeConverter typeConverter = new LocalEnumTypeConverter();
        IConfiguration config;
        /// <summary>
        /// Kept between calls, but each flag is rewritten only while its own mode is current.
        /// </summary>
        bool toneDataAvailable, speechDataAvailable;
        #endregion Fields

        #region Construction and destruction

        /// <summary>
        /// UI controller constructor
        /// </summary>
        public ACTransducerBox(IConfiguration config)
        {
            InitializeComponent();

            type_ = BoxType.AudUIControl;
            priority_ = 2;
            this.config = config;
        }
        #endregion Construction and destruction

        #region Public methods

        /// <summary>
        /// Updates control according to new measurement data
        /// </summary>
        public override void UpdateControl(IAudioMeasurement measData)
        {
            if (config.RuntimeState.CurrentTM == TM.TMring)
            {
                toneDataAvailable = AudioMeasurementHelper.ContainACTransducer(TM.TMring, measData);
            }
            else if (config.RuntimeState.CurrentTM == TM.SpeechScreening)
            {
                speechDataAvailable = AudioMeasurementHelper.ContainACTransducer(TM.SpeechScreening, measData);
            }
            // The flag tested is always the one just refreshed above; any other TM value clears
            // the label.
            if (config.RuntimeState.CurrentTM == TM.TMring && toneDataAvailable || config.RuntimeState.CurrentTM == TM.SpeechScreening && speechDataAvailable)
            {
                ACTransducers4View transducers = AudioMeasurementHelper.GetACTransducers4View(config.RuntimeState.CurrentTM, measData);
                labelACTransducer.Text = typeConverter.ConvertToString(typeof(ACTransducers4View), transducers);
            }
            else
            {
                labelACTransducer.Text = string.Empty;
            }
        }

        /// <summary>
        /// Settings changes do not affect this box.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
        }

        /// <summary>
        /// Updates the manager view according to configuration settings changes
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            // Only the reference is replaced; the label is not redrawn until the next measurement
            // update.
            this.config = config;
        }
        #endregion Public methods
    }
}
