/*
 * Holds four tone measurement frequency sets (AC, BC, MCL, UCL), each with a requirements-met
 * flag, as bindable properties stored by name through the base class. Populate copies a
 * requirements DTO in, removing duplicate points within each set. It then rebuilds the combined
 * distinct frequency list from whatever sets the view model now holds. GetRequirements packs the
 * current sets and flags back into a new DTO, so all four sets must have been supplied by Populate
 * at least once before it is called.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    /// <summary>
    /// This VM is used to populate the static AC, BC eto. measurement grid.
    /// It also contains a generated, dynamic, sum-total set of measurement frequencies for AC, BC, MCL and UCL measurement.
    /// </summary>
    [RegisterResource(@"AudResources.xaml")]
    [RegisterType(typeof (IToneControlVm))]
    public sealed class ToneControlVm : ViewModelBase, IToneControlVm, ISingletonInScopeDependency
    {
        /// <summary>
        /// A null list in the DTO leaves that set and its flag exactly as they were, while a
        /// non-null list replaces both. A null requirements argument throws on the first access.
        /// </summary>
        public void Populate(IToneDataRequirementsDto requirements)
        {
            if (requirements.RequiredAcFrequencies != null)
            {
                // FrequencyPointComparer decides which points count as duplicates. The results are
                // copied into a new collection, so later edits to the DTO's list do not change
                // this one.
                MyAcFrequencies =
                    new ObservableCollection<FrequencyPoint>(
                        requirements.RequiredAcFrequencies.Distinct(new FrequencyPointComparer()).ToList());
                AcRequirementsMet = requirements.AcRequirementsMet;
            }
            if (requirements.RequiredBcFrequencies != null)
            {
                MyBcFrequencies =
                    new ObservableCollection<FrequencyPoint>(
                        requirements.RequiredBcFrequencies.Distinct(new FrequencyPointComparer()).ToList());
                BcRequirementsMet = requirements.BcRequirementsMet;
            }
            if (requirements.RequiredMclFrequencies != null)
            {
                MyMclFrequencies =
                    new ObservableCollection<FrequencyPoint>(
                        requirements.RequiredMclFrequencies.Distinct(new FrequencyPointComparer()).ToList());
                MclRequirementsMet = requirements.MclRequirementsMet;
            }
            if (requirements.RequiredUclFrequencies != null)
            {
                MyUclFrequencies =
                    new ObservableCollection<FrequencyPoint>(
                        requirements.RequiredUclFrequencies.Distinct(new FrequencyPointComparer()).ToList());
                UclRequirementsMet = requirements.UclRequirementsMet;
            }

            // The merged list is always rebuilt, even for null sets. It uses the per-set
            // collections, so a set skipped above still contributes the values it keeps.
            var sumTotalFreq = GetAllFrequencies(
                MyAcFrequencies != null ? MyAcFrequencies.ToList() : null,
                MyBcFrequencies != null ? MyBcFrequencies.ToList() : null,
                MyMclFrequencies != null ? MyMclFrequencies.ToList() : null,
                MyUclFrequencies != null ? MyUclFrequencies.ToList() : null);
            // For example, AC {250, 500} and BC {500, 1000} give the values 250, 500 and 1000.
            MyFrequencies = new ObservableCollection<int>(sumTotalFreq);
        }

        /// <summary>
        /// Each set is copied with ToList, so editing the returned lists does not touch this view
        /// model's collections. A set that was never populated is null, and ToList then throws
        /// ArgumentNullException.
        /// </summary>
        public IToneDataRequirementsDto GetRequirements()
        {
            return new ToneDataRequirementsDto
            {
                RequiredAcFrequencies = MyAcFrequencies.ToList(),
                AcRequirementsMet = AcRequirementsMet,
                RequiredBcFrequencies = MyBcFrequencies.ToList(),
                BcRequirementsMet = BcRequirementsMet,
                RequiredMclFrequencies = MyMclFrequencies.ToList(),
                MclRequirementsMet = MclRequirementsMet,
                RequiredUclFrequencies = MyUclFrequencies.ToList(),
                UclRequirementsMet = UclRequirementsMet
            };
        }

        /// <summary>
        /// Only Populate replaces this, so editing one of the four sets in place does not update
        /// it.
        /// </summary>
        public ObservableCollection<int> MyFrequencies
        {
            get { return GetValue<ObservableCollection<int>>(@"MyFrequencies"); }
            private set { SetValue(@"MyFrequencies", value); }
        }

        /// <summary>
        /// The getter and the setter must use the same literal key, or the value written is not the
        /// value read.
        /// </summary>
        public ObservableCollection<FrequencyPoint> MyAcFrequencies
        {
            get { return GetValue<ObservableCollection<FrequencyPoint>>(@"MyAcFrequencies"); }
            private set { SetValue(@"MyAcFrequencies", value); }
        }

        /// <summary>
        /// Changed only when the DTO's AC list is non-null; otherwise the previous value is kept.
        /// </summary>
        public bool AcRequirementsMet
        {
            get { return GetValue<bool>(@"AcRequirementsMet"); }
            private set { SetValue(@"AcRequirementsMet", value); }
        }

        public ObservableCollection<FrequencyPoint> MyBcFrequencies
        {
            get { return GetValue<ObservableCollection<FrequencyPoint>>(@"MyBcFrequencies"); }
            private set { SetValue(@"MyBcFrequencies", value); }
        }

        public bool BcRequirementsMet
        {
            get { return GetValue<bool>(@"BcRequirementsMet"); }
            private set { SetValue(@"BcRequirementsMet", value); }
        }

        public ObservableCollection<FrequencyPoint> MyMclFrequencies
        {
            get { return GetValue<ObservableCollection<FrequencyPoint>>(@"MyMclFrequencies"); }
            private set { SetValue(@"MyMclFrequencies", value); }
        }

        public bool MclRequirementsMet
        {
            get { return GetValue<bool>(@"MclRequirementsMet"); }
            private set { SetValue(@"MclRequirementsMet", value); }
        }

        public ObservableCollection<FrequencyPoint> MyUclFrequencies
        {
            get { return GetValue<ObservableCollection<FrequencyPoint>>(@"MyUclFrequencies"); }
            private set { SetValue(@"MyUclFrequencies", value); }
        }

        public bool UclRequirementsMet
        {
            get { return GetValue<bool>(@"UclRequirementsMet"); }
            private set { SetValue(@"UclRequirementsMet", value); }
        }

        /// <summary>
        /// Reduces each set to its Frequency values and treats a null set as empty. Duplicates
        /// across sets are removed with plain int equality, so points that differ only in other
        /// fields collapse to one value.
        /// </summary>
        internal static List<int> GetAllFrequencies(List<FrequencyPoint> acFreqs, List<FrequencyPoint> bcFreqs,
            List<FrequencyPoint> mclFreqs, List<FrequencyPoint> uclFreqs)
        {
            var acFreq = acFreqs != null
                ? acFreqs.Select(freqPoint => freqPoint.Frequency).ToList()
                : new List<int>();
            var bcFreq = bcFreqs != null
                ? bcFreqs.Select(freqPoint => freqPoint.Frequency).ToList()
                : new List<int>();
            var mclFreq = mclFreqs != null
                ? mclFreqs.Select(freqPoint => freqPoint.Frequency).ToList()
                : new List<int>();
            var uclFreq = uclFreqs != null
                ? uclFreqs.Select(freqPoint => freqPoint.Frequency).ToList()
                : new List<int>();

            // The sets are appended in the order AC, BC, MCL, UCL, and Distinct then keeps a
            // single entry for each frequency.
            var sumTotalList = new List<int>();
            sumTotalList.AddRange(acFreq);
            sumTotalList.AddRange(bcFreq);
            sumTotalList.AddRange(mclFreq);
            sumTotalList.AddRange(uclFreq);

            return sumTotalList.Distinct().ToList();
        }
    }
}
