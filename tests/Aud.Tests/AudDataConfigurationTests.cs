/*
 * Checks that setting tone and speech monitoring levels on both channels raises one notification
 * per change, and that tone and speech changes on the same channel carry different IDs.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The plug-in configuration (414) names each change it reports to its listeners.
    /// </summary>
    [TestFixture]
    public class AudDataConfigurationTests
    {
        [Test]
        public void SpeechAndToneMonitoringLevelChangesAreReportedApart()
        {
            var configuration = new Configuration();
            // The finally block disposes the configuration even when an assertion fails.
            try
            {
                // The configuration is reached through IConfiguration and cast to the concrete
                // type, which exposes IdentifiedOptionChanged.
                var plugin = (PluginConfiguration)((IConfiguration)configuration).PluginConfiguration;
                var notified = new List<ConfigNotificationID>();
                plugin.IdentifiedOptionChanged += (sender, e) => notified.Add(e.Value);

                plugin.MonitoringAndLevels.MonitoringChannel1LevelTone = -20;
                plugin.MonitoringAndLevels.MonitoringChannel1LevelSpeech = -20;
                plugin.MonitoringAndLevels.MonitoringChannel2LevelTone = -20;
                plugin.MonitoringAndLevels.MonitoringChannel2LevelSpeech = -20;

                // Four assignments must yield exactly four notifications, none dropped or merged.
                Assert.AreEqual(4, notified.Count);
                // Entries 0 and 1 are channel 1's tone and speech; entries 2 and 3 are channel
                // 2's.
                Assert.AreNotEqual(notified[0], notified[1]);
                Assert.AreNotEqual(notified[2], notified[3]);
            }
            finally
            {
                ((IDisposable)configuration).Dispose();
            }
        }
    }
}
