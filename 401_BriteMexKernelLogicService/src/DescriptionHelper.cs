using System;
using System.Collections.Generic;

using BriteMex.Plugin;
using BriteMex.LowLevelUtility;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Method to allow descriptions to change based on alfa builds 
    /// </summary>
    internal static class DescriptionHelper
    {
        /// <summary>
        /// Constants used to define the prefix structure.
        /// </summary>
        private const String StartOfPrefix = "[";
        private const String EndOfPrefix = "] ";

        /// <summary>
        /// Changes the description of the actions in such way that the prefix is 
        /// replaced with the given prefix 
        /// e.g (release build)
        ///     action.Description = "Done on time [PolyTest7]:",
        ///     actionDescriptionPrefix = "Production"
        ///     Result: "[Production] Done on time [PolyTest7]:"
        /// </summary>
        /// <param name="editingActions">Actions that needs to be changed.</param>
        /// <param name="actionDescriptionPrefix">Prefix that need to be used.</param>
        internal static void ReplaceActionDescriptionPrefix(NoahAction[] editingActions, string actionDescriptionPrefix)
        {
            // Each action is changed in place. The array is not copied, so callers see the new
            // descriptions in the same objects.
            foreach (NoahAction action in editingActions)
            {
                ReplaceActionDescriptionPrefix(action, actionDescriptionPrefix);
            }
        }

        /// <summary>
        /// Replaces the action description prefix.
        /// </summary>
        /// <param name="action">The action for which the action description prefix needs to be changed</param>
        /// <param name="actionDescriptionPrefix">The action description prefix.</param>
        private static void ReplaceActionDescriptionPrefix(NoahAction action, String actionDescriptionPrefix)
        {
            action.ActionData.Description = DescriptionHelper.ReplaceActionDescriptionPrefix(
                                            action.ActionData.Description,
                                            actionDescriptionPrefix
                                            );
        }

        /// <summary>
        /// Replaces prefix in the orgDescription.
        /// </summary>
        /// <param name="orgdescription">The orgdescription.</param>
        /// <param name="actionDescriptionPrefix">The action description prefix.</param>
        /// <returns></returns>
        private static String ReplaceActionDescriptionPrefix(String orgdescription, String actionDescriptionPrefix)
        {
            // A null prefix returns the description unchanged, not even stripped. An empty prefix
            // strips the old prefix and, in release builds, adds none.
            return DescriptionHelper.ReplacePrefix(orgdescription, actionDescriptionPrefix);
        }

        /// <summary>
        /// Replaces the prefix.
        /// </summary>
        /// <param name="orgDescription">The org description.</param>
        /// <param name="actionDescriptionPrefix">The action description prefix.</param>
        /// <returns></returns>
        private static String ReplacePrefix(String orgDescription, String actionDescriptionPrefix)
        {
            //Return as it is. 
            if (actionDescriptionPrefix == null)
                return orgDescription;

            // Removes the old prefix.
            String prefixRemovedDescription = DescriptionHelper.RemovePrefix(orgDescription);

            // Build the correct prefix to use. 
            String prefixToUse = actionDescriptionPrefix;
            // Outside release builds the prefix always gets an "Alfa" marker, even when the given
            // prefix is empty, so pre-release data is always tagged.
            if (!ReleaseInfo.ReleaseVersion)
            {
                if (!String.IsNullOrEmpty(actionDescriptionPrefix))
                {
                    prefixToUse = "Alfa - " + actionDescriptionPrefix;
                }
                else
                {
                    prefixToUse = "Alfa";
                }

            }

            // Builds the new description Now
            String outputDescription = prefixRemovedDescription;
            if (!String.IsNullOrEmpty(prefixToUse))
            {
                // Example: prefix "Production" and description "Done on time" give "[Production]
                // Done on time". An empty prefix in a release build leaves the description without
                // any prefix.
                outputDescription = String.Format("{0}{1}{2}{3}", StartOfPrefix, prefixToUse, EndOfPrefix, prefixRemovedDescription);
            }

            // Respecting the max size of the description
            if (outputDescription.Length <= 64)
            {
                return outputDescription;
            }
            else
            {
                // The result is capped at 64 characters. The cut falls at the end, so a long
                // prefix eats into the description text rather than being dropped itself.
                return outputDescription.Remove(64);
            }
        }

        /// <summary>
        /// Removes the prefix.
        /// Prefix defined is given at the start and is defined using 
        /// StartOfPrefix and EndOfPrefix defined in the class.
        /// </summary>
        /// <param name="orgDescription">The org description.</param>
        /// <returns></returns>
        private static String RemovePrefix(String orgDescription)
        {
            // A prefix is recognised only when the description starts with "[". Text that merely
            // contains brackets later on is left alone.
            if (orgDescription.IndexOf(StartOfPrefix) == 0)
            {
                // LastIndexOf means everything up to the last "] " is taken as the prefix. For
                // "[A] x [B] y" only "y" remains after removal.
                int endOfPrefixIndex = orgDescription.LastIndexOf(EndOfPrefix);

                //If no EndOfPrefix found simply ignore.       
                if (endOfPrefixIndex > 0)
                {
                    //Remove the prefix.
                    orgDescription = orgDescription.Remove(0, endOfPrefixIndex + EndOfPrefix.Length);
                }
            }
            return orgDescription;
        }
    }
}
