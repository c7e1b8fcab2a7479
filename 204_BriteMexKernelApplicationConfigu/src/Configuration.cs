/*
 * Exposes application-wide settings and release details through one class marked with
 * RegisterTypeAttribute for two interfaces. Values come from a fixed name, the install base
 * directory, the runtime language and the release-information helpers. The reports location is
 * built under the common application data folder. The only stored value is that folder path, which
 * is read once per instance.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using System.Xml.Serialization;
using System.IO;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;

namespace BriteMex.Kernel.ApplicationConfiguration
{
    [RegisterTypeAttribute(typeof(IApplicationConfiguration))]
    [RegisterTypeAttribute(typeof(IReleaseInfo))]
    public class Configuration : IApplicationConfiguration, IGlobalSingletonDependency, IReleaseInfo
    {
        /// <summary>
        /// Read once when the instance is created. CommonApplicationData is a machine-wide folder
        /// shared by all users, not a per-user one.
        /// </summary>
        private readonly string appPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Relative and ending in a backslash, so Path.Combine appends it under appPath and the
        /// result ends in a separator.
        /// </summary>
        private const string sharedReportsPath = @"Jaltatec\Shared\Reports\";


        #region Properties


        /// <summary>
        /// Fixed value that does not depend on culture or install folder.
        /// </summary>
        public string ApplicationName
        {
            get { return "ZalriVio"; }
        }

        public string BaseDirectoryPath
        {
            // The same base directory that ApplicationDataConfiguration uses to locate
            // configuration folders.
            get { return InstalledInfo.BaseDirectory; }
        }

        public string CurrentCultureLanguage
        {
            get { return RuntimeInfo.CurrentLanguage; }
            set { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Returns the value of the DefaultTemplateLocation, which is where the user selects the reports
        /// that is in the system.
        /// </summary>
        public string DefaultTemplateLocation
        {
            // Path.Combine keeps appPath because the second part is not rooted. With a common data
            // folder X, the result is X followed by the shared reports subpath.
            get { return Path.Combine(appPath, sharedReportsPath); }
        }

        public bool HidePageSetupHint
        {
            set { throw new System.NotImplementedException(); }
            get { throw new System.NotImplementedException(); }
        }

        public string LastLoadDataLocation
        {
            set { throw new System.NotImplementedException(); }
            get { throw new System.NotImplementedException(); }
        }

        public string LastTemplateLocation
        {
            set { throw new System.NotImplementedException(); }
            get { throw new System.NotImplementedException(); }
        }

        public List<string> QuickAccessToolBarItems
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public IxbeVel.Common.ApplicationConfiguration.Interface.PageSetup UserDefinedPageSetup
        {
            get { return null; }
            set { throw new NotImplementedException(); }
        }

        public ApplicationStartupModes StartupMode
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        #endregion

        #region Methods

        public void SaveConfiguration()
        {
            throw new System.NotImplementedException();
        }

        public Version ApplicationVersion
        {
            // Each read asks the release helpers again, and nothing is cached in this class.
            get { return ReleaseInfo.GetInstalledZalriVioVersion(); }
        }

        public bool IsReleaseVersion
        {
            get { return ReleaseInfo.ReleaseVersion; }
        }

        public DateTime BuildDate
        {
            get { return ReleaseInfo.BuildDate; }
        }
        #endregion

    }
}
