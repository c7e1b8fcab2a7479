/*
 * Builds the "ENHF" query for a filter and frequency, and exposes the matching calibration offset
 * from a shared two-dimensional table. The table is indexed by the filter's number and by the
 * frequency mapped through FreqToIndex.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The ReadDeviceFilterOrCdCamibrationValues command.
    /// </summary>
    public class ReadFilterOrCdCalibrationValue : AlligatorCommand,
                                                       IDeviceCommand
    {
        public FilterIds FilterId
		{
            get;
            set;
        }

        public int Frequency
		{
            get;
            set;
        }

        /// <summary>
        /// Gets the Calibration filter or cd offset.
        /// </summary>
        public int FilterOrCdCalibrationOffset
        {
            get
            {
                // The frequency passes through FreqToIndex to find the column, while the filter
                // enum's number selects the row.
                return TheAlligatorSharedMembers.calibrationFilterOffset[(int)this.FilterId, AlligatorSharedMembers.FreqToIndex(this.Frequency)];
            }
        }

        public override byte[] GetCommand()
        {
            const string headerText = "ENHF";

            // For example, filter value 2 at frequency 1000 gives "ENHF 2 1000;"; the frequency is
            // sent as given, not as its index.
            return Encoding.ASCII.GetBytes(
                string.Format("{0} {1} {2};",
                    headerText,
                    (int)this.FilterId,
                    this.Frequency));
        }
    }
}
