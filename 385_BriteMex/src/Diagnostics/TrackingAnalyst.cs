using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValdaVan.Modules.Common.Tracking.Interface;

namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Records which features are used, when the user allows data collection
    /// (Options.AllowDataCollection). The records go to the log.
    /// </summary>
    public sealed class TrackingAnalyst
    {
        private static readonly object mutex = new object();
        private static TrackingAnalyst instance;
        private readonly LogTracking tracker = new LogTracking();

        private TrackingAnalyst()
        {
        }

        public static TrackingAnalyst Instance
        {
            get
            {
                lock (mutex)
                {
                    if (instance == null)
                        instance = new TrackingAnalyst();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Tracking is on; off until the options allow it.
        /// </summary>
        public bool Enable
        {
            get { return tracker.Enabled; }
            set { tracker.Enabled = value; }
        }

        /// <summary>
        /// The tracker the DI container hands out as ITracking.
        /// </summary>
        public ITracking InnerTracker
        {
            get { return tracker; }
        }

        public void TrackFeature(string featureName)
        {
            tracker.TrackFeature(featureName);
        }

        public void TrackFeatureValue(string featureName, long trackedValue)
        {
            tracker.TrackFeatureValue(featureName, trackedValue);
        }

        /// <summary>
        /// Writes the tracked features to the log while enabled.
        /// </summary>
        [Jalvetro.Framework.DI.Interface.Register.RegisterType(typeof(ITracking))]
        private sealed class LogTracking : ITracking
        {
            private readonly Dictionary<string, Stopwatch> started = new Dictionary<string, Stopwatch>();

            public bool Enabled { get; set; }

            public void TrackException(Exception exception)
            {
                TrackException(exception, null);
            }

            public void TrackException(Exception exception, string message)
            {
                if (Enabled)
                    OdsTrace.Instance.WriteInfo("Tracking exception: " + exception.GetType().FullName + (message == null ? string.Empty : " " + message));
            }

            public void TrackFeature(string featureName)
            {
                if (Enabled)
                    OdsTrace.Instance.WriteInfo("Tracking feature: " + featureName);
            }

            public void TrackFeatureValue(string featureName, long trackedValue)
            {
                if (Enabled)
                    OdsTrace.Instance.WriteInfo("Tracking feature: " + featureName + " = " + trackedValue);
            }

            public void TrackFeatureStart(string featureName)
            {
                lock (started)
                    started[featureName] = Stopwatch.StartNew();
            }

            public void TrackFeatureStop(string featureName)
            {
                Stopwatch watch;
                lock (started)
                {
                    if (!started.TryGetValue(featureName, out watch))
                        throw new InvalidOperationException(featureName + " is not started");
                    started.Remove(featureName);
                }
                TrackFeatureValue(featureName, watch.ElapsedMilliseconds);
            }

            public void TrackFeatureCancel(string featureName)
            {
                lock (started)
                    started.Remove(featureName);
            }
        }
    }
}
