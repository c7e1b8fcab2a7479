/*
 * Describes one QuickSIN list selection: which test type it belongs to, how many lists it has,
 * which list numbers were picked, and the format version it was stored with. The Version field
 * decides how practice status is read. From 1.0 on, TestType says so directly. Below 1.0 a set of
 * fewer than four lists is taken as practice. ListName turns that status and the test type into a
 * display string.
 */
using System;
using System.Diagnostics;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [DebuggerDisplay("TestType: {TestType}")]
    public class QuickSinLists : ICloneable
    {
        public QuickSinLists()
        {
        }

        /// <summary>
        /// Practice is checked before the switch, so a pre-1.0 set with fewer than four lists is
        /// named as practice whatever TestType holds. A test type with no case here throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public String ListName
        {
            get
            {
                if (IsTestTypePractice())
                {
                    return AudStringResources.Practice;
                }

                switch (TestType)
                {
                    case QuickSinTestType.QUICK_SIN_STANDARD:
                        return AudStringResources.QuickSinTestTypeStandard;
                    case QuickSinTestType.QUICK_SIN_OMNI:
                        return AudStringResources.QuickSinTestTypeOmni;
                    case QuickSinTestType.QUICK_SIN_DIRECTIONAL:
                        return AudStringResources.QuickSinTestTypeDirectional;
                    case QuickSinTestType.QUICK_SIN_HIGH_FREQUENCY_EMPHASIS:
                        return AudStringResources.QuickSinTestTypeHighFrequencyEmphasis;
                    case QuickSinTestType.QUICK_SIN_HIGH_FREQUENCY_EMPHASIS_LOW_PASS:
                        return AudStringResources.QuickSinTestTypeHighFrequencyEmphasisLowPass;
                    case QuickSinTestType.QUICK_SIN_PRACTICE:
                        return AudStringResources.Practice;
                }
                throw new ArgumentOutOfRangeException("Unknown QuickSinTestType: " + TestType);
            }
        }

        public bool IsPracticeList { get; set; }

        public int NumberOfLists { get; set; }

        private ByteList selectedLists = new ByteList();
        /// <summary>
        /// The list numbers chosen for this test type; QuickSinSentenceSettings matches
        /// sentence-list files against these by ListId.
        /// </summary>
        public ByteList SelectedLists { get { return selectedLists; } set { selectedLists = value; } }

        public QuickSinTestType TestType { get; set; }

        public bool IsTestTypePractice()
        {
            // Below 1.0 TestType cannot be relied on, so practice status falls back to the list
            // count.
            if (Version < 1.0) // 1.0 is the first version that has this information.
            {
                return TreatAsPractice();
            }
            return TestType == QuickSinTestType.QUICK_SIN_PRACTICE;
        }

        public bool TreatAsPractice()
        {
            // For example, NumberOfLists 3 counts as practice and 4 does not.
            return NumberOfLists < 4;
        }

        public double Version { get; set; }

        #region Serialization
        /// <summary>
        /// Copies every property. SelectedLists is taken from ByteList.Clone rather than assigned
        /// by reference.
        /// </summary>
        public object Clone()
        {
            return new QuickSinLists
            {
                IsPracticeList = IsPracticeList,
                NumberOfLists = NumberOfLists,
                TestType = TestType,
                Version = Version,
                SelectedLists = SelectedLists.Clone() as ByteList,
            };
        }
        #endregion
    }
}
