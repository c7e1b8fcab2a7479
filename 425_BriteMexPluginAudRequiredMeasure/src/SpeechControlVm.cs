/*
 * Speech-test view model that loads a requirements object into observable collections and flags,
 * and can turn its state back into a new requirements object. Populate copies the AC and SF test
 * lists, stores both met flags and builds the distinct list of test types from both lists;
 * GetRequirements reads the same properties back. Populate must run before GetRequirements, since
 * the collections start unset.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    [RegisterType(typeof(ISpeechControlVm))]
    [RegisterResource("AudResources.xaml")]
    public sealed class SpeechControlVm : ViewModelBase, ISpeechControlVm, ISingletonInScopeDependency
    {
        /// <summary>
        /// Each list is copied into a new collection, so later changes to the passed object's lists
        /// do not show here; a null requirements object or list makes this throw. The test-type
        /// list is rebuilt on every call.
        /// </summary>
        public void Populate(ISpeechDataRequirementsDto requirements)
        {
            MyAcTests = new ObservableCollection<SpeechTestPoint>(requirements.RequiredAcTests);
            AcRequirementsMet = requirements.AcRequirementsMet;
            MySfTests = new ObservableCollection<SpeechTestPoint>(requirements.RequiredSfTests);
            SfRequirementsMet = requirements.SfRequirementsMet;
            var myTestTypes = GetAllTestTypes(requirements.RequiredAcTests, requirements.RequiredSfTests);
            MyTestTypes = new ObservableCollection<SpeechMeasType>(myTestTypes);
        }

        /// <summary>
        /// Returns new lists copied from the current collections, plus the two flags; MyTestTypes
        /// is not carried over because Populate derives it again from the lists.
        /// </summary>
        public ISpeechDataRequirementsDto GetRequirements()
        {
            return new SpeechDataRequirementsDto()
            {
                RequiredAcTests = MyAcTests.ToList(),
                AcRequirementsMet = AcRequirementsMet,
                RequiredSfTests = MySfTests.ToList(),
                SfRequirementsMet = SfRequirementsMet
            };
        }

        #region Public Properties
        public ObservableCollection<SpeechMeasType> MyTestTypes
        {
            get
            {
                return GetValue<ObservableCollection<SpeechMeasType>>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public ObservableCollection<SpeechTestPoint> MyAcTests
        {
            get
            {
                return GetValue<ObservableCollection<SpeechTestPoint>>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public bool AcRequirementsMet
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public ObservableCollection<SpeechTestPoint> MySfTests
        {
            get
            {
                return GetValue<ObservableCollection<SpeechTestPoint>>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public bool SfRequirementsMet
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Joins the test types of both lists and drops repeats using SpeechMeasType's default
        /// equality; for example AC types A, B and SF types B, C give A, B and C. Two empty lists
        /// give an empty result.
        /// </summary>
        internal static List<SpeechMeasType> GetAllTestTypes(List<SpeechTestPoint> acTests, List<SpeechTestPoint> bcTests)
        {
            var acTestTypes = acTests.Select(testPoint => testPoint.TestType).ToList();
            var bcTestTypes = bcTests.Select(testPoint => testPoint.TestType).ToList();
            var distinctList = new List<SpeechMeasType>();
            distinctList.AddRange(acTestTypes);
            distinctList.AddRange(bcTestTypes);
            return distinctList.Distinct().ToList();
        }

        #endregion
    }
}
