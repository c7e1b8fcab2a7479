/*
 * Sends an offset calibration value for one microphone as OFFSETDATA, with the value scaled to
 * hundredths; no reply is parsed here.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class SaveOffsetCalibrationDataCommand : HitCommand
    {
        #region Constructors

        public SaveOffsetCalibrationDataCommand(HitBoxMicrophone microphone, double offset)
        {
            mic = microphone;
            // Adding 0.5 before the truncating cast rounds positive values to the nearest
            // hundredth, so 1.236 becomes 124.
            this.offset = (int)(offset * 100 + 0.5);
        }

        #endregion


        #region Public Methods

        public override string GetCommandString()
        {
            return $"OFFSETDATA {(int)mic} {offset}";
        }

        #endregion

        #region Fields

        private readonly HitBoxMicrophone mic;
        private readonly int offset;

        #endregion

    }
}
