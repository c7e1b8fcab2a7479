namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class, for looking up localized strings.</summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class StringResource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal StringResource()
        {
        }

        /// <summary>Gets the cached ResourceManager instance used by this class.</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Rem.Data.Configuration.StringResource", typeof(StringResource).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>Gets or sets the culture used for the resource lookups.</summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ClientType
        {
            get { return ResourceManager.GetString("ClientType", resourceCulture); }
        }

        internal static string FreeStyle
        {
            get { return ResourceManager.GetString("FreeStyle", resourceCulture); }
        }

        internal static string FreeStylePlayButtonName
        {
            get { return ResourceManager.GetString("FreeStylePlayButtonName", resourceCulture); }
        }

        internal static string HAXformType
        {
            get { return ResourceManager.GetString("HAXformType", resourceCulture); }
        }

        internal static string MinMax
        {
            get { return ResourceManager.GetString("MinMax", resourceCulture); }
        }

        internal static string MPOMinMax
        {
            get { return ResourceManager.GetString("MPOMinMax", resourceCulture); }
        }

        internal static string NoCdAvailable
        {
            get { return ResourceManager.GetString("NoCdAvailable", resourceCulture); }
        }

        internal static string NoiseReduction
        {
            get { return ResourceManager.GetString("NoiseReduction", resourceCulture); }
        }

        internal static string REAR
        {
            get { return ResourceManager.GetString("REAR", resourceCulture); }
        }

        internal static string REOR
        {
            get { return ResourceManager.GetString("REOR", resourceCulture); }
        }

        internal static string REUR
        {
            get { return ResourceManager.GetString("REUR", resourceCulture); }
        }

        internal static string strCompressionThrError
        {
            get { return ResourceManager.GetString("strCompressionThrError", resourceCulture); }
        }

        internal static string strDecibel
        {
            get { return ResourceManager.GetString("strDecibel", resourceCulture); }
        }

        internal static string strGenderError
        {
            get { return ResourceManager.GetString("strGenderError", resourceCulture); }
        }

        internal static string strHertz
        {
            get { return ResourceManager.GetString("strHertz", resourceCulture); }
        }

        internal static string strMilliSecond
        {
            get { return ResourceManager.GetString("strMilliSecond", resourceCulture); }
        }

        internal static string strNoChannelsError
        {
            get { return ResourceManager.GetString("strNoChannelsError", resourceCulture); }
        }

        internal static string StrNumberOfTracks
        {
            get { return ResourceManager.GetString("StrNumberOfTracks", resourceCulture); }
        }

        internal static string StrNumberOfTracksMinusOne
        {
            get { return ResourceManager.GetString("StrNumberOfTracksMinusOne", resourceCulture); }
        }

        internal static string strSecond
        {
            get { return ResourceManager.GetString("strSecond", resourceCulture); }
        }

        internal static string strSoundFileFilter
        {
            get { return ResourceManager.GetString("strSoundFileFilter", resourceCulture); }
        }

        internal static string strTxtFileFilter
        {
            get { return ResourceManager.GetString("strTxtFileFilter", resourceCulture); }
        }
    }
}
