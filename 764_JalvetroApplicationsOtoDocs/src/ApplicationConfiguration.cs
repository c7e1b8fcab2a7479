using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Applications.OtoDocs
{
    /// <summary>
    /// The viewer's settings that the user changes while working: the folders data and templates
    /// were last opened from, the quick-access items and the page layout. They are read from the
    /// user's OTOdocs.config at start and written there by SaveConfiguration (the main window does
    /// so when it closes). The kernel's configuration (204) keeps none of them.
    /// </summary>
    [RegisterType(typeof(IApplicationConfiguration))]
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>The settings as the file holds them.</summary>
        public class Settings
        {
            public string LastLoadDataLocation { get; set; }
            public string LastTemplateLocation { get; set; }
            public List<string> QuickAccessToolBarItems { get; set; }
            public PageSetup UserDefinedPageSetup { get; set; }
        }

        /// <summary>
        /// Beside the kernel's options file (%LOCALAPPDATA%\Jaltatec\kernel.config).
        /// </summary>
        public static readonly string FileName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jaltatec"), "OTOdocs.config");

        private readonly Settings _settings;

        public ApplicationConfiguration()
        {
            _settings = Read() ?? new Settings();
            if (_settings.QuickAccessToolBarItems == null)
            {
                _settings.QuickAccessToolBarItems = new List<string>();
            }
        }

        /// <summary>
        /// The shared reports folder, as the kernel's configuration gives it.
        /// </summary>
        public string DefaultTemplateLocation
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Jaltatec\Shared\Reports\"); }
        }

        public string LastLoadDataLocation
        {
            get { return _settings.LastLoadDataLocation; }
            set { _settings.LastLoadDataLocation = value; }
        }

        public string LastTemplateLocation
        {
            get { return _settings.LastTemplateLocation; }
            set { _settings.LastTemplateLocation = value; }
        }

        public List<string> QuickAccessToolBarItems
        {
            get { return _settings.QuickAccessToolBarItems; }
            set { _settings.QuickAccessToolBarItems = value; }
        }

        public PageSetup UserDefinedPageSetup
        {
            get { return _settings.UserDefinedPageSetup; }
            set { _settings.UserDefinedPageSetup = value; }
        }

        public ApplicationStartupModes StartupMode { get; set; }

        public void SaveConfiguration()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (var stream = new FileStream(FileName, FileMode.Create))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, _settings);
            }
        }

        /// <summary>
        /// Null when there is no file yet or it cannot be read: the viewer then starts with no
        /// remembered settings.
        /// </summary>
        private static Settings Read()
        {
            if (!File.Exists(FileName))
            {
                return null;
            }
            try
            {
                using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
