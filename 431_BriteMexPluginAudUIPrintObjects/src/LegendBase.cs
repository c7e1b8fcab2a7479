/*
 * Prints the tone test legend as a control. OnPaint builds a ToneTestLegendBox from the plugin
 * configuration held in ViewOptions, draws it, captures it into a bitmap and paints that bitmap
 * onto the target graphics. Draw forwards to OnPaint, so printing and normal painting take the
 * same path. Configuration and Service are fetched lazily and cached on first successful read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<LegendBase, Control>))]
    public abstract class LegendBase : Control, Plugin.IGraph, IPrintable
    {
        private IConfiguration _configuration;
        private AudService _service;
        private IEnumerable<Plugin.IAction> data;
        private Plugin.Aud.Data.Configuration.IPluginConfiguration pluginConfiguration;

        public LegendBase()
        {

        }

        protected internal IConfiguration Configuration
        {
            get
            {
                // Looked up from the container's component named Configuration. The result stays
                // null, and the lookup is retried on later reads, while there is no container or
                // no such component.
                if (_configuration == null && Container != null)
                    _configuration = Container.Components["Configuration"] as IConfiguration;
                return _configuration;
            }
        }
        protected AudService Service
        {
            get
            {
                // Cached on first read from the shared AudService instance.
                if (_service == null)
                {
                    _service = AudService.Instance;
                }
                return _service;
            }
        }

        public Control PrintView
        {
            get { return this; }
        }

        public IEnumerable<IAction> Data
        {
            get { return data; }
            set
            {
                data = value;
            }
        }

        public string OptionsType
        {
            get { return "Config.BriteMex.Plugin.Aud.AudPlugin"; }
        }

        public void Draw(PaintEventArgs pe)
        {
            OnPaint(pe);
        }

        public object ViewOptions
        {
            get { return pluginConfiguration; }
            set
            {
                // Only an IPluginConfiguration is accepted; any other value, null included, is
                // ignored and the previous configuration is kept.
                if (value is IPluginConfiguration)
                    pluginConfiguration = value as IPluginConfiguration;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A new legend box is built from the current configuration on every paint and disposed
            // afterwards.
            using (var toneAudiogram = new ToneTestLegendBox(pluginConfiguration))
            {
                IPrintable toneAudiogramPrint = toneAudiogram;
                if (toneAudiogramPrint != null)
                {
                    DrawToBitmap(e, toneAudiogramPrint, toneAudiogram);
                }
            }
        }

        /// <summary>
        /// The legend is drawn, then captured into a bitmap of its own size at the resolution of
        /// this control's Graphics. The bitmap is painted unscaled at the top-left of the target,
        /// not fitted to the clip rectangle.
        /// </summary>
        public void DrawToBitmap(PaintEventArgs pe, IPrintable ip, ToneTestLegendBox legend)
        {

            var source = new Rectangle(0, 0, legend.Width, legend.Height);
            var uiExtent = new Rectangle(0, 0, pe.ClipRectangle.Width, pe.ClipRectangle.Height);
            using (Graphics g = CreateGraphics())
            using (Bitmap toneBitmap = new Bitmap(source.Width, source.Height, g))
            {
                legend.Draw(pe);

                legend.DrawToBitmap(toneBitmap, source);
                pe.Graphics.DrawImage(toneBitmap, source);
            }
        }
    }
}
