/*
 * Holds a list of tone audiograms with device info, ERA conversion settings and a manual entry
 * type, and picks out a left and a right audiogram for a given output. GetTwoToneAudiograms maps
 * the output to air, bone or free field. GetMatchingCriteria turns that into two accepted signal
 * outputs per ear. GetToneAudiogram then keeps continuous audiograms with the wanted aided
 * condition and one of those outputs. Update copies extra tone info in, and Clone gives the copy
 * its own list and table instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic {
    public class ToneMeasurements : IToneMeasurements, ICloneable {
        /// <summary>
        /// The same list instance is exposed by both AudiogramList and Audiograms; the constructor
        /// stores the caller's list itself, not a copy.
        /// </summary>
        private ToneAudiogramSortedList _audiograms;

        public ToneMeasurements(IDeviceInfo deviceInfo, ToneAudiogramSortedList audiograms) {
            DeviceInfo = deviceInfo;
            _audiograms = audiograms;
        }

        public IDeviceInfo DeviceInfo { get; set; }
        public IList<IToneAudiogram> AudiogramList { get { return _audiograms; } }
        public ToneAudiogramSortedList Audiograms { get { return _audiograms; } }

        private ERAConversionTable eraConversionTable;
        public ERAConversionTable EraConversionTable {
            get { return eraConversionTable; }
            // Stores value.Clone() rather than the caller's instance; assigning null clears the
            // table.
            set { eraConversionTable = value != null ? value.Clone() : null; }
        }

        private ERAConversionSelection eraConversionSelection;
        public ERAConversionSelection ERAConversionSelection {
            get { return eraConversionSelection; }
            set { eraConversionSelection = value; }
        }

        public ManualEntryType ManualEntryType { get; set; }
        public ERAType EraType { get; set; }
        /// <summary>
        /// True only with a non-null, non-empty list and ManualEntryType None; for example, a
        /// manually entered list of three audiograms gives false.
        /// </summary>
        public bool HasStandardAudiogram { get { return Audiograms != null && Audiograms.Count > 0 && this.ManualEntryType == ManualEntryType.None; } }
        
        public bool IsEmpty { get { return (_audiograms.Count == 0);}}
        public object Clone() {
            // MemberwiseClone copies fields shallowly, so DeviceInfo is the same reference in both
            // objects; the list and table are replaced by their own clones below.
            ToneMeasurements clone = (ToneMeasurements)MemberwiseClone();
            if (null != _audiograms) {
                clone._audiograms = (ToneAudiogramSortedList)_audiograms.Clone();
            }
            if (null != eraConversionTable) {
                clone.eraConversionTable = eraConversionTable.Clone();
            }
            return clone;
        }
        public static void GetTwoToneAudiograms(IEnumerable<IToneAudiogram> toneAudiograms, TSignalOutput signalOutput, AidedCondition aided,
        MaskingTablePlacement maskingTablePlacement, out IToneAudiogram leftData, out IToneAudiogram rightData) {

            AirBoneFreefield abf = MeasCondHelper.TSignalOutput2AirBoneFreefield(signalOutput);
            GetTwoToneAudiograms(toneAudiograms, abf, aided, maskingTablePlacement, out leftData, out rightData);
        }
        public static void GetTwoToneAudiograms(IEnumerable<IToneAudiogram> toneAudiograms, AirBoneFreefield abf,
            AidedCondition aided, MaskingTablePlacement maskingTablePlacement,
            out IToneAudiogram leftData, out IToneAudiogram rightData) {

            var list = ToneAudiogramSortedList.ToList(toneAudiograms);

            TSignalOutput soLeftMatch1;
            TSignalOutput soLeftMatch2;
            TSignalOutput soRightMatch1;
            TSignalOutput soRightMatch2;
            GetMatchingCriteria(abf, out soLeftMatch1, out soLeftMatch2, out soRightMatch1, out soRightMatch2);

            IToneAudiogram audLeft = GetToneAudiogram(list, RightLeft.Left, soLeftMatch1, soLeftMatch2, aided);
            IToneAudiogram audRight = GetToneAudiogram(list, RightLeft.Right, soRightMatch1, soRightMatch2, aided);
            // With RightLeft placement the results are swapped, so leftData gets the right-ear
            // audiogram and rightData the left-ear one; any other placement keeps ear order.
            bool reverse = maskingTablePlacement == MaskingTablePlacement.RightLeft;
            leftData = reverse ? audRight : audLeft;
            rightData = reverse ? audLeft : audRight;
        }

        private static IToneAudiogram GetToneAudiogram(IEnumerable<IToneAudiogram> toneAudiograms, RightLeft rightOrLeft,
            TSignalOutput soMatch1, TSignalOutput soMatch2, AidedCondition aided) {
            // A null list yields null here, and since both ears use the same list, both outputs
            // are then null.
            if (toneAudiograms == null) {
                return null;
            }
            // ToList runs the filter once, so the count check and LastOrDefault below do not
            // evaluate it again.
            IEnumerable<IToneAudiogram> currentAudiograms = toneAudiograms.Where(
                toneAudiogram => toneAudiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.Continuous &&
                toneAudiogram.MeasCond.GetAided() == aided &&
                (toneAudiogram.MeasCond.SignalOutput1 == soMatch1 ||
                toneAudiogram.MeasCond.SignalOutput1 == soMatch2)).ToList();

            // More than one match is reported through OdsTrace; the method still returns the last
            // match, or null when nothing matched.
            if (currentAudiograms.Count() > 1) {
                OdsTrace.Instance.WriteErrorAndFail("GetToneAudiogram says: I expected at most 1 audiogram. I got " + currentAudiograms.Count()
                    + " audiograms. RightLeft = " + rightOrLeft + ". soMatch1 = " + soMatch1 + ". soMatch2 = " + soMatch2);
            }

            return currentAudiograms.LastOrDefault();
        }

        private static void GetMatchingCriteria(AirBoneFreefield abf,  out TSignalOutput soLeftMatch1, out TSignalOutput soLeftMatch2, out TSignalOutput soRightMatch1, out TSignalOutput soRightMatch2) {
            // Air phones accept the TDH50 output or S1 for left and the TDH50 output or S2 for
            // right; free field and bone accept one output per ear with NoOutput in the second
            // slot. Every value other than AirPhones and Freefield takes the bone branch.
            switch (abf) {
                case AirBoneFreefield.AirPhones:
                    soLeftMatch1 = TSignalOutput.TDH50PhonesLeftEar;
                    soLeftMatch2 = TSignalOutput.S1;
                    soRightMatch1 = TSignalOutput.TDH50PhonesRightEar;
                    soRightMatch2 = TSignalOutput.S2;
                    break;
                case AirBoneFreefield.Freefield:
                    soLeftMatch1 = TSignalOutput.FreefieldLeft;
                    soLeftMatch2 = TSignalOutput.NoOutput;
                    soRightMatch1 = TSignalOutput.FreefieldRight;
                    soRightMatch2 = TSignalOutput.NoOutput;
                    break;
                default: //AirBoneFreefield.Bone:
                    soLeftMatch1 = TSignalOutput.BC300LeftMastoid;
                    soLeftMatch2 = TSignalOutput.NoOutput;
                    soRightMatch1 = TSignalOutput.BC300RightMastoid;
                    soRightMatch2 = TSignalOutput.NoOutput;
                    break;
            }
        }

        public void Update(ToneExtraInfo toneExtraInfo) {
            // Null input leaves every property unchanged.
            if (toneExtraInfo == null) {
                return;
            }

            ManualEntryType = toneExtraInfo.ManualEntryType;
            // ManualEntryType above is overwritten on every call, but ERA settings are taken only
            // while no table is set. The first non-null table therefore keeps its type and
            // selection, while a null incoming table lets a later Update copy them again.
            if (EraConversionTable == null) {
                EraType = toneExtraInfo.EraType;
                EraConversionTable = toneExtraInfo.EraConversionTable;
                ERAConversionSelection = toneExtraInfo.ERAConversionSelection;
            }
        }
    }
}
