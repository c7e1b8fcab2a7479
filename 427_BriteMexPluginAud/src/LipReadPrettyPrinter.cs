/*
 * Converts lip-reading list names between long and short display forms, depending on the test
 * material. CUNY names are rewritten by substring replacement. The two Iowa materials get a short
 * name built from a form or list label plus the first integer in the long name, and they keep
 * their long name unchanged. An unrecognized material is reported through the trace, and the name
 * is returned as given.
 */
using System;
using System.Globalization;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    internal static class LipReadPrettyPrinter
    {
        internal static string GetShortListName(string materialName, string listName)
        {
            if (materialName == LipReadMaterialNames.Cuny)
            {
                return Replace(listName, UntranslatedText.ListSpace, UntranslatedText.Cuny);
            }
            else if (materialName == LipReadMaterialNames.IowaAdult)
            {
                return GetShortListName(listName, UntranslatedText.AdultForm, UntranslatedText.AdultList);
            }
            else if (materialName == LipReadMaterialNames.IowaPediatric)
            {
                return GetShortListName(listName, UntranslatedText.PediatricForm, UntranslatedText.PediatricList);
            }
            else
            {
                OdsTrace.Instance.WriteErrorAndFail("GetShortListName says: Unknown MaterialName: " + materialName);
                return listName;
            }
        }

        /// <summary>
        /// A null input is traced as an error and returns null; otherwise every occurrence of
        /// oldSubstring is replaced.
        /// </summary>
        private static string Replace(string oldString, string oldSubstring, string newSubString)
        {
            if (oldString == null)
            {
                OdsTrace.Instance.WriteErrorAndFail("LipReadPrettyPrinter.Replace says: The input string is null.");
                return null;
            }

            return oldString.Replace(oldSubstring, newSubString);
        }

        private static string GetShortListName(string longListName, string formText, string listText)
        {
            // Example: a long name containing the Form text and the integer 3 yields formText
            // followed by "3"; when no integer is found, only the label is returned.
            Int32? intval = StringUtil.GetFirstInteger(longListName);
            string digit = intval != null ? intval.Value.ToString(CultureInfo.InvariantCulture) : "";

            return (longListName.Contains(UntranslatedText.Form) ? formText : listText) + digit;
        }

        internal static string GetLongListName(string materialName, string listName)
        {
            if (materialName == LipReadMaterialNames.Cuny)
            {
                // CUNY long names swap the ListSpace text for CunySpace, whereas the short form
                // above swaps it for Cuny.
                return Replace(listName, UntranslatedText.ListSpace, UntranslatedText.CunySpace);
            }
            else if (materialName == LipReadMaterialNames.IowaAdult)
            {
                return listName; // Do nothing
            }
            else if (materialName == LipReadMaterialNames.IowaPediatric)
            {
                return listName; // Do nothing
            }
            else
            {
                OdsTrace.Instance.WriteErrorAndFail("GetLongListName says: Unknown MaterialName: " + materialName);
                return listName;
            }
        }
    }
}
