/*
 * Process-wide NOAH state that the command wrappers read to choose their version-specific
 * implementations.
 */
using System;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Noah
{
    internal static class LocalNoahInfo
    {
        static LocalNoahInfo()
        {
            // Holds NoAHUndefined until some other code assigns a version.
            Version = NoahMainVersion.NoAHUndefined;
        }

        internal static NoahMainVersion Version
        {
            get;
            set;
        }

        internal static int RegisteredModuleId
        {
            get;
            set;
        }
    }
}
