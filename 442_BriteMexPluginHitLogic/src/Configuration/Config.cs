using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// This class defines singleton containing all configuration options
    /// that the plugin might use or store.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// These statics are set in the constructor and read by the read-only validators without
        /// needing the instance.
        /// </summary>
        internal static SupportedHitStandard CurrentHitStandard;
        internal static Coupler CurrentCoupler;

        /// <summary>
        /// Save plugin configuration options
        /// </summary>
        PluginConfiguration pluginConfiguration;
        public PluginConfiguration PluginConfiguration
        {
            get { return pluginConfiguration; }
            // The setter copies the values into the existing object rather than swapping the
            // reference, so anyone holding the old reference sees the new values. A null value is
            // ignored.
            set { if (value != null) pluginConfiguration.Initialize(value); }
        }

        /// <summary>
        /// Save general  measurement options
        /// </summary>
        GeneralMeasurementSettings generalMeasurementSettings;
        public GeneralMeasurementSettings GeneralMeasurementSettings
        {
            get { return generalMeasurementSettings; }
            set { if (value != null) generalMeasurementSettings.Initialize(value); }
        }

        /// <summary>
        /// Save general view options
        /// </summary>
        StdTmViewOptions stdTmViewOptions;
        public StdTmViewOptions StdTmViewOptions
        {
            get { return stdTmViewOptions; }
            set { if (value != null) stdTmViewOptions.Initialize(value); }
        }

        /// <summary>
        /// Save general Std Tm Settings
        /// </summary>
        StdTmMeasSettings stdTmMeasSettings;
        public StdTmMeasSettings StdTmMeasSettings
        {
            get { return stdTmMeasSettings; }
            set { if (value != null) stdTmMeasSettings.Initialize(value); }
        }

        /// <summary>
        /// Save general Free Style Meas Settings
        /// </summary>
        FreeStyleMeasSettings freeStyleMeasSettings;
        public FreeStyleMeasSettings FreeStyleMeasSettings
        {
            get { return freeStyleMeasSettings; }
            set { if (value != null) freeStyleMeasSettings.Initialize(value); }
        }


        /// <summary>
        /// Save general view options
        /// </summary>
        GeneralViewOptions generalViewOptions;    
        public GeneralViewOptions GeneralViewOptions
        {
            get { return generalViewOptions; }
            set { if (value != null) generalViewOptions.Initialize(value); ; }
       }

        /// <summary>
        /// Save personal options
        /// </summary>
        PersonalSettings personalSettings;
        public PersonalSettings PersonalSettings
        {
            get { return personalSettings; }
            // Unlike the other setters, this one replaces the reference, so holders of the
            // previous PersonalSettings object keep the stale copy.
            set { if (value != null) personalSettings = value; }
        }

        // private constructor containing parameter initializations
        private Config()
        {
            // Initialize configuration classes
            pluginConfiguration = new PluginConfiguration();
            generalMeasurementSettings = new GeneralMeasurementSettings();
            generalViewOptions = new GeneralViewOptions();
            personalSettings = new PersonalSettings();

            stdTmMeasSettings = new StdTmMeasSettings();
            stdTmViewOptions = new StdTmViewOptions();

            freeStyleMeasSettings = new FreeStyleMeasSettings();
         
            // This line must run after stdTmMeasSettings is created, because it reads the standard
            // through the property.
            CurrentHitStandard = StdTmMeasSettings.HitStandard;
            CurrentCoupler = Coupler.Iec;
        }

        private static readonly object mutex = new object();

        // Lazy singleton
        private static Config instance;

        /// <summary>
        /// The lock makes sure only one instance is created, even when several threads read this
        /// property at the same time. Every read takes the lock.
        /// </summary>
        public static Config Instance
        {
            get 
            {
                lock (mutex) 
                {
                    if (instance == null)
                    {
                        instance = new Config();
                    }
                    return instance;
                }
            }
        }
    }
}
