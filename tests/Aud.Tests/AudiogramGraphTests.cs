using System.Drawing;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The audiogram graph of the tone views (428) lays its plot out at the height-to-width ratio of
    /// its frequency range, so one octave always spans the same number of dB on screen.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudiogramGraphTests
    {
        [Test]
        public void PlotKeepsTheAspectOfTheFrequencyRange()
        {
            using (var graph = new AudiogramGraph())
            {
                graph.Size = new Size(900, 500);
                float normal = graph.AspectRatio;
                Rectangle plot = graph.ScreenBounds;
                Assert.That((float)plot.Height / plot.Width, Is.EqualTo(normal).Within(0.02f));
                Assert.That(plot.Height, Is.LessThanOrEqualTo(500));

                // The high-frequency range spans fewer octaves, so its plot is relatively taller.
                graph.FrequencyRange = FrequencyRange.HighF;
                Assert.That(graph.AspectRatio, Is.GreaterThan(normal));
                plot = graph.ScreenBounds;
                Assert.That((float)plot.Height / plot.Width, Is.EqualTo(graph.AspectRatio).Within(0.02f));
            }
        }
    }
}
