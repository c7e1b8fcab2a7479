/*
 * String constants for a company name, the current and older app-data subfolder names, and a
 * registry key path.
 */
namespace BriteMex.Plugin
{
    public class GlobalConstants
    {
        public const string CompanyName = "Jaltatec";
        public const string AppDataSubFolder = "Jaltatec";
        public const string OldAppDataSubFolder = "GN Jaltatec";

        public const string ZalrivioRegistryKey = @"Software\Jaltatec\ZalriVio";
    }
}
