/*
 * Holds every QuickSinLists selection and a cursor that walks through the sentence-list files of
 * an IQuickSinConfiguration. GetNextSentenceList moves the cursor to the next file whose practice
 * flag and list id match a selection for the chosen test type. It returns null when no file is
 * left. ResetConfigIndex starts the walk over. ToString renders the selections for display, and
 * Clone copies them without the cursor.
 */
using System;
using System.Linq;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class QuickSinSentenceSettings
    {
        /// <summary>
        /// Position in quickSinConfig of the file last returned; NONE means no file has been
        /// returned yet.
        /// </summary>
        private int _currentQuickSinConfigIndex = NONE;
        private const int NONE = -1;

        public QuickSinSentenceSettings()
        {
            AllQuickSINLists = new VarList<QuickSinLists>();
        }

        public VarList<QuickSinLists> AllQuickSINLists { get; set; }

        public void AddQuickSinLists(QuickSinLists value)
        {
            AllQuickSINLists.Add(value);
        }

        public override String ToString()
        {
            // For one selection with SelectedLists 1 and 2, the text after the lists label is " "
            // + ListName + " 1,2"; an empty collection adds the "none" text instead.
            String ret = MeasurementSettings.Lists;
            if (AllQuickSINLists.Count == 0)
            {
                ret += " " + MeasurementSettings.None;
            }

            foreach (QuickSinLists qsn in AllQuickSINLists.ToArray())
            {
                ret += " " + qsn.ListName + " ";
                for (int i = 0; i < qsn.SelectedLists.Count; i++)
                {
                    if (i != 0)
                        ret += ",";
                    ret += qsn.SelectedLists[i];
                }
            }
            return ret;
        }

        /// <summary>
        /// Each QuickSinLists is cloned on its own. The copy starts with the cursor at NONE,
        /// because the initializer does not set it.
        /// </summary>
        public QuickSinSentenceSettings Clone()
        {
            var allQuickSinLists = new VarList<QuickSinLists>();

            for (int i = 0; i < AllQuickSINLists.Count; i++)
            {
                var toAdd = (QuickSinLists)AllQuickSINLists[i].Clone();
                allQuickSinLists.Add(toAdd);
            }

            return new QuickSinSentenceSettings
            {
                AllQuickSINLists = allQuickSinLists
            };
        }

        public void ResetConfigIndex()
        {
            _currentQuickSinConfigIndex = NONE;
        }

        public SentenceListFile GetNextSentenceList(IQuickSinConfiguration quickSinConfig, QuickSinTestType selectedTestType)
        {
            // Incrementing first makes the search start just past the file returned last time.
            // From NONE it starts at 0. If file 2 was returned, the next call starts at 3.
            _currentQuickSinConfigIndex += 1;
            QuickSinLists[] listsToExamine = GetListsToExamine(selectedTestType);
            for (int i = _currentQuickSinConfigIndex; i < quickSinConfig.ListCount; i++)
            {
                SentenceListFile ret = quickSinConfig.GetFile(i);
                foreach (QuickSinLists lists in listsToExamine)
                {
                    // Files are taken in configuration order, and a file is returned as soon as
                    // any examined selection accepts it.
                    if (IsSelected(ret, lists))
                    {
                        _currentQuickSinConfigIndex = i;
                        return ret;
                    }
                }
            }
            // Running out resets the cursor, so the call after a null starts again from file 0.
            _currentQuickSinConfigIndex = NONE;
            return null;
        }

        private bool IsSelected(SentenceListFile sentenceList, QuickSinLists lists)
        {
            // A file matches only if its practice flag agrees with the selection's practice status
            // and its ListId is among the selection's chosen list numbers.
            return sentenceList.IsPracticeList == lists.IsTestTypePractice() && lists.SelectedLists.GenericContains(sentenceList.ListId);
        }

        private QuickSinLists[] GetListsToExamine(QuickSinTestType testType)
        {
            // Without selections nothing can match, and GetNextSentenceList ends up returning
            // null.
            if (AllQuickSINLists == null || !AllQuickSINLists.Any())
            {
                return new QuickSinLists[0];
            }
            // The first selection's version stands for all of them. Below 1.0 every selection is
            // examined, because TestType cannot be trusted there.
            if (GetVersion() < 1.0)
            {
                return AllQuickSINLists.ToArray();
            }

            return AllQuickSINLists.Where(l => l.TestType == testType).ToArray();
        }

        private double GetVersion()
        {
            // Only reached after the emptiness check above, so First does not throw here.
            return AllQuickSINLists.First().Version;
        }
    }
}
