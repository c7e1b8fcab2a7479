/*
 * Gives typed, read-only access to the texts of the StringResources resource set. Each static
 * property looks up its own key through one ResourceManager that is created on first use. Because
 * the lookup runs on every read, a text follows the current UI culture at the moment it is read,
 * not the culture that was current when the class was first used.
 */
namespace Jaltatec.Bootstrapper
{
    using System.Resources;

    /// <summary>
    /// The texts of StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        /// <summary>
        /// Null until ResourceManager is first read; after that, every property shares it.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first read, so a program that never reads a text
                // never loads the resources.
                if (resourceMan == null)
                {
                    // The base name has to match the name of the embedded resources in this
                    // assembly. If it does not, each GetString call throws
                    // MissingManifestResourceException.
                    resourceMan = new ResourceManager("Jaltatec.Bootstrapper.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Each property asks the manager for its key on every read. It returns null when neither
        /// the culture's resources nor the neutral resources hold that key.
        /// </summary>
        internal static string BeginningOfErrorMessage => ResourceManager.GetString("BeginningOfErrorMessage");

        internal static string ButtonExit => ResourceManager.GetString("ButtonExit");

        internal static string ButtonFinish => ResourceManager.GetString("ButtonFinish");

        internal static string ConfigModule_SaveChangesHeader => ResourceManager.GetString("ConfigModule_SaveChangesHeader");

        internal static string ConfigModule_SaveChangesMessage => ResourceManager.GetString("ConfigModule_SaveChangesMessage");

        internal static string ConfigViewModel_AddModuleHandler_Setup_files => ResourceManager.GetString("ConfigViewModel_AddModuleHandler_Setup_files");

        internal static string ConfigViewModel_CreateInstallerMediumHandler_InvalidFolder => ResourceManager.GetString("ConfigViewModel_CreateInstallerMediumHandler_InvalidFolder");

        internal static string ConfigViewModel_CreateInstallerMediumHandler_Select_destination_for_image => ResourceManager.GetString("ConfigViewModel_CreateInstallerMediumHandler_Select_destination_for_image");

        internal static string ConfigViewModel_SaveAsCommandHandler_Installer_configuration_files => ResourceManager.GetString("ConfigViewModel_SaveAsCommandHandler_Installer_configuration_files");

        internal static string EulaDefaultText => ResourceManager.GetString("EulaDefaultText");

        internal static string FileCopyHelper_Execute_copying => ResourceManager.GetString("FileCopyHelper_Execute_copying");

        internal static string InsufficientDiskSpace => ResourceManager.GetString("InsufficientDiskSpace");

        internal static string PackageVM_ResultingInstallStateToolTip__0__will_be_installed => ResourceManager.GetString("PackageVM_ResultingInstallStateToolTip__0__will_be_installed");

        internal static string PackageVM_ResultingInstallStateToolTip__0__will_be_not_installed => ResourceManager.GetString("PackageVM_ResultingInstallStateToolTip__0__will_be_not_installed");

        internal static string PackageVM_ResultingInstallStateToolTip__0__will_be_removed => ResourceManager.GetString("PackageVM_ResultingInstallStateToolTip__0__will_be_removed");

        internal static string PackageVM_ResultingInstallStateToolTip__0__will_remain_installed => ResourceManager.GetString("PackageVM_ResultingInstallStateToolTip__0__will_remain_installed");

        internal static string PathPropertyVM_BrowseCommandHandler_Select_ => ResourceManager.GetString("PathPropertyVM_BrowseCommandHandler_Select_");

        internal static string WarningMissingConfigurationFileCaption => ResourceManager.GetString("WarningMissingConfigurationFileCaption");

        /// <summary>
        /// The property name and the key string are spelled the same, so renaming a property does
        /// not change the resource it reads.
        /// </summary>
        internal static string YouMuseHaveAdminstratorPrivileges => ResourceManager.GetString("YouMuseHaveAdminstratorPrivileges");
    }
}
