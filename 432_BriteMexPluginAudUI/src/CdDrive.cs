namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// The class <c>CdDrive</c> represents a change of the drive containing a CD. CD playback is available
    /// in therapy and general speech mode for testing purposes.
    /// </summary>
    internal class CdDrive : CPCommandBase<char> {
        /// <summary>
        /// Initializes a new instance of the <see cref="CdDrive"/> class.
        /// </summary>
        /// <param name="audiometer">Audiometer.</param>
        /// <param name="cdDrive">New CD drive.</param>
        internal CdDrive(IAudioDevice audiometer, char cdDrive) : base(audiometer, cdDrive, null, null) { }

        /// <summary>
        /// Changes only the CD drive letter in the streaming condition.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            return new MeasurementSettings(false) {
                StreamingCond = {
                    CdDrive = this.TheNewValue
                }
            };
        }
    }
}
