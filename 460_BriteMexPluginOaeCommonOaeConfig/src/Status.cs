using System.Runtime.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// The status message allows representing the success/failure of a
    /// process in both human readable form and in object form.
    /// </summary>
    [KnownType(typeof(double))]
    [KnownType(typeof(int))]
    public class Status
    {
        /// <summary>
        /// Static class with Status.Success that can be used to indicate success.
        /// </summary>
        public static readonly Status Success = new Status();

        /// <summary>
        /// Constructor for a successful Status.
        /// </summary>
        public Status()
        {
            // The parameterless form always means success. Error keeps its default value, and
            // there is no information text.
            Suceeded = true;
        }

        /// <summary>
        /// Constructor for a failed status.
        /// </summary>
        /// <param name="error">
        /// Error Type. If different than NoError, method
        /// will create a failed status.
        /// </param>
        /// <param name="additionalInformation">
        /// Additional error information.
        /// </param>
        public Status(ErrorCategory error, string additionalInformation = null, string stackTrace = null)
        {
            // Success depends only on the category: NoError counts as succeeded, and any other
            // category as failed, whatever text is passed.
            Suceeded = (error == ErrorCategory.NoError) ? true : false;
            Error = error;
            AdditionalInformation = additionalInformation;
            StackTrace = stackTrace;
        }

        /// <summary>
        /// Constructor for a failed status.
        /// </summary>
        /// <param name="error">
        /// Error Type. If different than NoError, method
        /// will create a failed status.
        /// </param>
        /// <param name="minValue">
        /// Min boundary of change request.
        /// </param>
        /// <param name="maxValue">
        /// Max boundary of change request.
        /// </param>
        /// <param name="additionalInformation">
        /// Additional error information.
        /// </param>
        public Status(ErrorCategory error, object minValue, object maxValue, string additionalInformation = null, string stackTrace = null) : this(error, additionalInformation, stackTrace)
        {
            // The bounds are set after the chained constructor has already filled in the error,
            // information and stack trace. They are untyped, and KnownType declares double and int
            // for data-contract serialization.
            MinValue = minValue;
            MaxValue = maxValue;
        }

        /// <summary>
        /// Gets or sets human readable error information.
        /// </summary>
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Gets or sets the stack trace of the error.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Gets or sets whether the process succeeded.
        /// </summary>
        public bool Suceeded { get; set; }

        /// <summary>
        /// Gets or sets the type of failure.
        /// </summary>
        public ErrorCategory Error { get; set; }

        /// <summary>
        /// Gets or sets the min value of the error data returned for OAE.
        /// </summary>
        public object MinValue { get; set; }

        /// <summary>
        /// Gets or sets the max value of the error data returned for OAE.
        /// </summary>
        public object MaxValue { get; set; }
    }
}
