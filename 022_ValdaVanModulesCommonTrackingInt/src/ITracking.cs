using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.Tracking.Interface
{
    /// <summary>
    /// Registered as a global singleton, so one instance serves the whole application and must
    /// tolerate calls from any caller.
    /// </summary>
    public interface ITracking : IGlobalSingletonDependency
    {
        #region Properties

        /// <summary>
        /// Indicates whether <see cref="ITracking"/> is enabled or not.
        /// If set to false, every work of <see cref="ITracking"/> implementation
        /// must stop.
        /// </summary>
        bool Enabled
        { get; set; }

        #endregion

        #region Exceptions

        /// <summary>
        /// Records an exception with no extra context.
        /// </summary>
        void TrackException(Exception exception);

        /// <summary>
        /// Records an exception together with a caller-supplied message describing where or why it
        /// occurred.
        /// </summary>
        void TrackException(Exception exception, string message);
        
        #endregion

        #region Feature
        
        /// <summary>
        /// Record that a specified feature is used.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        void TrackFeature(string featureName);

        /// <summary>
        /// Records a specified value for a specific feature.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="trackedValue">Value of the feature.</param>
        void TrackFeatureValue(string featureName, long trackedValue);


        /// <summary>
        /// Starts a specified feature that we intend to test its speed.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        void TrackFeatureStart(string featureName);

        /// <summary>
        /// Stops a started feature that we intend to test its speed.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <exception cref="InvalidOperationException">
        /// featureName isn't started yet.
        /// </exception>
        void TrackFeatureStop(string featureName);
        
        /// <summary>
        /// Cancels a started feature that we intend to test its speed.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        void TrackFeatureCancel(string featureName);

        #endregion

    }
}
