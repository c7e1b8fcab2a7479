using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Utility class ofEASE plugins. 
    /// </summary>
    public static class PluginUtil
    {
        /// <summary>
        /// Merges two IEnumerable<Plugin>s.
        /// </summary>
        /// <param name="plugins1">The first plugin collection.</param>
        /// <param name="plugins2">The second plugin collection.</param>
        /// <returns>Returns a merged list of plugins. No existing plugins in
        /// 'list1' are overwritten.</returns>
        public static List<Plugin> Merge(IEnumerable<Plugin> plugins1, IEnumerable<Plugin> plugins2)
        {
            // Each list must be consistent on its own. An id shared between the two lists is
            // resolved by merging, not rejected.
            if (!Validate(plugins1))
            {
                throw new ArgumentException("PluginCollection.MergeWith says: There is something wrong with plugins1");
            }
 
            if (!Validate(plugins2))
            {
                throw new ArgumentException("PluginCollection.MergeWith says: There is something wrong with plugins2");
            }

            // Get list of submodule ID's of plugins1. These are used to check for duplicates.
            IEnumerable<int> submoduleIdsList1 = plugins1.Select(plugin => plugin.SubModuleId);

            // Copy of plugins1 used to update with new/merged plugins.
            List<Plugin> mergedList = new List<Plugin>(); 
            // The list holds the same Plugin objects as plugins1, so merging below changes
            // instances the caller of plugins1 also holds.
            mergedList.AddRange(plugins1);

            // Check for duplicates (matching submodule ID) in plugins2
            foreach (Plugin plugin in plugins2)
            {
                // Only ids from plugins1 are checked. Several plugins2 entries sharing an id
                // missing from plugins1 are all appended.
                if (submoduleIdsList1.Contains(plugin.SubModuleId))
                {
                    // Duplicate found: merge.
                    Plugin sameInList1 = FindPluginBySubModuleId(plugins1, plugin.SubModuleId);
                    // Throws ArgumentException if the pair with matching ids differs in
                    // AssemblyFile or TypeName.
                    var mergedPlugin = sameInList1.MergeWith(plugin);
                    // The plugins1 instance keeps its identity and takes the merged modalities.
                    // The plugins2 instance is dropped.
                    sameInList1.TestModalities = TestModalityCollection.CreateFromIEnumerable(mergedPlugin);
                }
                else
                {
                    // No duplicate found: Add (the whole plugin).
                    mergedList.Add(plugin);
                }
            }
            return mergedList;
        }

        internal static bool Validate(IEnumerable<Plugin> plugins)
        {
            // Empty input has no groups and returns true.
            bool result1 = true;
            bool result2 = true;

            /* Grouping ensures that there are no duplicates of sub module IDs. Duplicates
            * are not allowed because there is no guarantee that they point to their respective
            * main module, and so that should be checked.*/
            foreach (var grouping in plugins.GroupBy(plugin => plugin.SubModuleId))
            {
                // Check that there are no duplicates of assembly names (should not be allowed).
                bool sameAssemblyNames = grouping.Select(plugin => plugin.AssemblyFile).Distinct().Count() == 1;
                // Within one SubModuleId every plugin must share one AssemblyFile and one
                // TypeName. For example, two plugins with id 5 and different TypeName fail.
                result1 &= sameAssemblyNames;

                // Check that main module ID's (Jalvetro codes) are the same.
                bool forSameModule = grouping.Select(plugin => plugin.TypeName).Distinct().Count() == 1;
                result2 &= forSameModule;
            }

            return result1 && result2;
        }

        private static Plugin FindPluginBySubModuleId(IEnumerable<Plugin> plugins, int subModuleId)
        {
            // Returns the first match, or null when none matches.
            return plugins.FirstOrDefault(plugin => plugin.SubModuleId == subModuleId);
        }
    }
}
