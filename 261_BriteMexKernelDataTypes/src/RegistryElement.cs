/*
 * Describes one registry value by branch, value name, kind and default, as a plain property bag
 * that never reads or writes the registry itself.
 */
using Microsoft.Win32;

namespace BriteMex.Kernel.Data.Types
{
    public class RegistryElement
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, and RegistryValueKind starts
        /// at the enum's default.
        /// </summary>
        string defaultValue = "";
        public string DefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; }
        }

        string valueName = "";
        public string ValueName
        {
            get { return this.valueName; }
            set { this.valueName = value; }
        }

        string branchInHCLU = "";
        public string BranchInHCLU
        {
            get { return this.branchInHCLU; }
            set { this.branchInHCLU = value; }
        }

        RegistryValueKind registryValueKind;
        public RegistryValueKind RegistryValueKind
        {
            get { return registryValueKind; }
            set { registryValueKind = value; }
        }
    }
}
