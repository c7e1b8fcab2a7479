using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The tone screen's WinForms parts read their layout from their .resx (ComponentResourceManager):
    /// the menu and toolbar 432 creates for the tone modality (MenuTone) and the tone view with its
    /// boxes, as ToneTestModality builds it. The screen itself (430 ToneTestModality) hosts the WPF
    /// audiometer panel, which Mono cannot create, so here the view gets a screen that hands it the
    /// plug-in's WinForms tone panel (430 AudiometerPanelTone) in its place.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudFormsResourceTests
    {
        [Test]
        public void TheToneScreensViewsAreCreated()
        {
            var menu = new MenuTone();
            Assert.IsNotNull(menu.Menu);
            Assert.That(menu.ToolBar.Items.Count, Is.GreaterThanOrEqualTo(5));

            // the plug-in's service (its audiometer and configuration), which the panel reads
            using (var k = new AudJobKernel())
            using (var panel = new AudiometerPanelTone(k.Service.Configuration))
            using (var split = new ToneViewSplit(null, new UserViewBoxContainerTone(k.Service.Configuration), null, k.Service.Configuration, k.Service.Audiometer, new ToneScreen(panel)))
            using (var combined = new ToneViewCombined(null, new UserViewBoxContainerTone(k.Service.Configuration), null, k.Service.Configuration, k.Service.Audiometer, new ToneScreen(panel)))
            {
                Assert.That(split.Controls.Count, Is.GreaterThan(0));
                Assert.That(combined.Controls.Count, Is.GreaterThan(0));
            }
        }

        private sealed class ToneScreen : IToneTestModality
        {
            public IToneView ToneView => null;
            public ToneScreen(IAudiometerPanelTone panel) { AudiometerPanel = panel; }
            public IAudiometerPanelTone AudiometerPanel { get; }
            public bool ShowMeasurementStatusPanel { get; set; }
            public bool MaskingAssistant { get; set; }
            public FrequencyRange FrequencyRange { get; set; }
            public BinauralMode BinauralMode { get; set; }
            public string Notes { get; set; }
            public GraphViewMode SplitView { get; set; }
            public bool ShowMaskingLevel { get; set; }
            public event EventHandler ViewChanged;
        }
    }
}
