using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.Tracking.Interface
{
    /// <summary>
    /// Global singleton read by the tracking module when it is created; its values are get-only, so
    /// they are fixed for that instance.
    /// </summary>
    public interface ITrackingConfiguration : IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets the application unique ID.
        /// </summary>
        string ApplicationId
        { get; }

        /// <summary>
        /// Gets the version of the application.
        /// </summary>
        Version ApplicationVersion
        { get; }

        /// <summary>
        /// Indicates whether the <see cref="ITracking"/> module, specified by this configuration
        /// must be enabled after its creation.
        /// </summary>
        bool EnableWhenCreated
        { get; }

        /// <summary>
        /// Indicates whether the <see cref="ITracking"/> module, specified by this configuration
        /// must avoid tracking anything.
        /// Obviously this is vital in release planes, where the user must have
        /// been asked and has accepted data collecting.
        /// </summary>
        bool TrackingDisabled
        { get;  }

        /// <summary>
        /// Indicates whether the <see cref="ITracking"/> module, specified by
        /// this configuration, must not send any user-specific data, i.e. whether
        /// all data must be anonymous or not.
        /// Obviously this is vital in release planes, where the user must have
        /// been asked and has accepted data collecting.
        /// </summary>
        bool AnonymousTracking
        { get; }
    }
}
