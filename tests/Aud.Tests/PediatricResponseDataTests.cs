/*
 * Adds speech responses at 50, 30 and 40 dB and audiogram responses at 2000, 500 and 1000 Hz, in
 * that order. It then checks that both sorted getters, called with null, return them ascending:
 * 30, 40, 50 dB and 500, 1000, 2000 Hz.
 */
using System.Linq;
using BriteMex.Plugin.Aud;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The sorted response clusters that the pediatric screen (433 WPFPediatricView) and its
    /// print (431 PediatricXmlFactory) draw.
    /// </summary>
    [TestFixture]
    public class PediatricResponseDataTests
    {
        [Test]
        public void ClustersComeOutSorted()
        {
            var data = new PediatricResponseData();
            foreach (var level in new[] { 50.0, 30.0, 40.0 })
                data.SpeechResponses.Add(new PediatricSpeechResponse { Intensity_dB = level });
            foreach (var frequency in new[] { 2000.0, 500.0, 1000.0 })
                data.AudiogramResponses.Add(new PediatricAudiogramResponse { Frequency = frequency, Intensity_dB = 40 });

            CollectionAssert.AreEqual(new[] { 30.0, 40.0, 50.0 }, data.GetSortedSpeechResponses(null).Select(c => c.Level_dB));
            CollectionAssert.AreEqual(new[] { 500.0, 1000.0, 2000.0 }, data.GetSortedAudiogramClusters(null).Select(c => c.Point.Frequency));
        }
    }
}
