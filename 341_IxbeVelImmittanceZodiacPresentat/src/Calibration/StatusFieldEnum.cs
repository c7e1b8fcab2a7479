using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration {
    /// <summary>
    /// State of one status cell in a calibration row; None is the default value.
    /// </summary>
    internal enum StatusFieldEnum {
        None,

        /// <summary>not to be filled now</summary>
        NotToMeasure,

        /// <summary>in progress</summary>
        Measuring,

        /// <summary>not reached yet</summary>
        Waiting,

        /// <summary>fail result reached</summary>
        Error,

        /// <summary>result reached</summary>
        Done,

        // The name the admittance calibration sets on a failed step.
        Failed = Error
    }
}
