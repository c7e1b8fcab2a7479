using IxbeVel.Oae.DpIoConfigurationModel.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    /// <summary>
    /// Class to transport overlay configuration
    /// </summary>
    public class DpIoOverlayConfiguration : IDpIoOverlayConfiguration
    {
        /// <summary>
        /// Gets a value indicating whether [normative data] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [normative data]; otherwise, <c>false</c>.
        /// </value>
        public bool NormativeData { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [noise floor] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [noise floor]; otherwise, <c>false</c>.
        /// </value>
        public bool NoiseFloor { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [one standard deviation] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [one standard deviation]; otherwise, <c>false</c>.
        /// </value>
        public bool OneStandardDeviation { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [two standard deviation] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [two standard deviation]; otherwise, <c>false</c>.
        /// </value>
        public bool TwoStandardDeviation { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [internal noise level] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [internal noise level]; otherwise, <c>false</c>.
        /// </value>
        public bool InternalNoiseLevel { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show historic data] is shown in the graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show historic data]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowHistoricData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoOverlayConfiguration"/> class.
        /// </summary>
        /// <param name="normativeData">if set to <c>true</c> [normative data].</param>
        /// <param name="noiseFloor">if set to <c>true</c> [noise floor].</param>
        /// <param name="oneStandardDeviation">if set to <c>true</c> [one standard deviation].</param>
        /// <param name="twoStandardDeviation">if set to <c>true</c> [two standard deviation].</param>
        /// <param name="internalNoiseLevel">if set to <c>true</c> [internal noise level].</param>
        /// <param name="showHistoricData">if set to <c>true</c> [show historic data].</param>
        public DpIoOverlayConfiguration(bool normativeData,
            bool noiseFloor,
            bool oneStandardDeviation,
            bool twoStandardDeviation,
            bool internalNoiseLevel,
            bool showHistoricData)
        {
            // Argument order matters: all six parameters are bool, so swapping two arguments still
            // compiles and silently shows the wrong overlays.
            NormativeData = normativeData;
            NoiseFloor = noiseFloor;
            // One and two standard-deviation bands are separate flags; setting one does not imply
            // or clear the other, so both can be shown together.
            OneStandardDeviation = oneStandardDeviation;
            TwoStandardDeviation = twoStandardDeviation;
            // The first five flags have private setters and are fixed after construction, so
            // changing any of them needs a new instance.
            InternalNoiseLevel = internalNoiseLevel;

            // ShowHistoricData alone has a public setter, so it can be changed after construction
            // while the other overlay flags stay as built.
            ShowHistoricData = showHistoricData;
        }
    }
}
