using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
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
    /// boxes, as ToneTestModality builds it. The screen itself hosts the WPF audiometer panel, which
    /// Mono cannot create, so here the screen hands the view a panel that does nothing.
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

            IConfiguration config = new Configuration();
            using (var audiometer = new AudioDevice())
            using (var split = new ToneViewSplit(null, new UserViewBoxContainerTone(config), null, config, audiometer, new ToneScreen()))
            using (var combined = new ToneViewCombined(null, new UserViewBoxContainerTone(config), null, config, audiometer, new ToneScreen()))
            {
                Assert.That(split.Controls.Count, Is.GreaterThan(0));
                Assert.That(combined.Controls.Count, Is.GreaterThan(0));
            }
        }

        private sealed class ToneScreen : IToneTestModality
        {
            public IToneView ToneView => null;
            public IAudiometerPanelTone AudiometerPanel { get; } = (IAudiometerPanelTone)new SilentPanel().GetTransparentProxy();
            public bool ShowMeasurementStatusPanel { get; set; }
            public bool MaskingAssistant { get; set; }
            public FrequencyRange FrequencyRange { get; set; }
            public BinauralMode BinauralMode { get; set; }
            public string Notes { get; set; }
            public GraphViewMode SplitView { get; set; }
            public bool ShowMaskingLevel { get; set; }
            public event EventHandler ViewChanged;
        }

        private sealed class SilentPanel : RealProxy
        {
            public SilentPanel() : base(typeof(IAudiometerPanelTone)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                return new ReturnMessage(type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
