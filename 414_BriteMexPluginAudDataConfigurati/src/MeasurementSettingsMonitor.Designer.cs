namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MeasurementSettingsMonitor
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MeasurementSettingsMonitor()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettingsMonitor", typeof(MeasurementSettingsMonitor).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Channel1
        {
            get
            {
                return ResourceManager.GetString("Channel1", resourceCulture);
            }
        }

        internal static string Channel1Description
        {
            get
            {
                return ResourceManager.GetString("Channel1Description", resourceCulture);
            }
        }

        internal static string Channel1Speech
        {
            get
            {
                return ResourceManager.GetString("Channel1Speech", resourceCulture);
            }
        }

        internal static string Channel1SpeechDescription
        {
            get
            {
                return ResourceManager.GetString("Channel1SpeechDescription", resourceCulture);
            }
        }

        internal static string Channel1Tone
        {
            get
            {
                return ResourceManager.GetString("Channel1Tone", resourceCulture);
            }
        }

        internal static string Channel1ToneDescription
        {
            get
            {
                return ResourceManager.GetString("Channel1ToneDescription", resourceCulture);
            }
        }

        internal static string Channel2
        {
            get
            {
                return ResourceManager.GetString("Channel2", resourceCulture);
            }
        }

        internal static string Channel2Description
        {
            get
            {
                return ResourceManager.GetString("Channel2Description", resourceCulture);
            }
        }

        internal static string Channel2Speech
        {
            get
            {
                return ResourceManager.GetString("Channel2Speech", resourceCulture);
            }
        }

        internal static string Channel2SpeechDescription
        {
            get
            {
                return ResourceManager.GetString("Channel2SpeechDescription", resourceCulture);
            }
        }

        internal static string Channel2Tone
        {
            get
            {
                return ResourceManager.GetString("Channel2Tone", resourceCulture);
            }
        }

        internal static string Channel2ToneDescription
        {
            get
            {
                return ResourceManager.GetString("Channel2ToneDescription", resourceCulture);
            }
        }
    }
}
