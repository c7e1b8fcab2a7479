/*
 * Converts stored measurement conditions into MeasCond objects. The validated form clears the
 * word-list name when one is set but the helper reports the file selection is not in a word list.
 */
using System;
using System.Resources;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class PersistedMeasCondExtensions
    {
        public static MeasCond ToValidatedMeasCond(this PersistedMeasCond pmc)
        {
            var measCond = PersistedMeasCond.ToMeasCond(pmc);
            if (!String.IsNullOrWhiteSpace(pmc.WordListName) && !SpeechMaterialHelper.IsFileSelectionInWordlist(pmc.FileSelection))
                measCond.WordListName = "";
            return measCond;
        }


        public static MeasCond ToMeasCond(this PersistedMeasCond pmc)
        {
            return PersistedMeasCond.ToMeasCond(pmc);
        }
    }
}
