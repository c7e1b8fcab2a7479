namespace BriteMex.Plugin.Cam.Logic.Configuration
{
    /// <summary>
    /// The one set of video otoscopy options the plug-in and its views read: the plug-in
    /// configuration and the general view options.
    /// </summary>
    public sealed class Config
    {
        private static readonly object mutex = new object();
        private static Config instance;

        private readonly PluginConfiguration pluginConfiguration = new PluginConfiguration();
        private readonly GeneralViewOptions generalViewOptions = new GeneralViewOptions();

        private Config()
        {
        }

        public static Config Instance
        {
            get
            {
                lock (mutex)
                {
                    return instance ?? (instance = new Config());
                }
            }
        }

        /// <summary>
        /// A new value is copied into the existing object, so holders of it see the change; null
        /// is ignored.
        /// </summary>
        public PluginConfiguration PluginConfiguration
        {
            get { return pluginConfiguration; }
            set { if (value != null) pluginConfiguration.Initialize(value); }
        }

        public GeneralViewOptions GeneralViewOptions
        {
            get { return generalViewOptions; }
            set { if (value != null) generalViewOptions.Initialize(value); }
        }
    }
}
