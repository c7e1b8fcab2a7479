/*
 * Predicts a REUG curve from a listening orientation and two dates. Missing or inconsistent input
 * returns null. Otherwise the dates are cut to whole days and per-ear working arrays are filled
 * with the UndefInt32 sentinel. An InputParams describes an unaided binaural adult case, and five
 * zeroed unmanaged buffers are allocated. The inherited ComputeTarget fills the buffers; only the
 * predicted-REUG buffer is copied back and then all five are freed. Valid entries, scaled from
 * tenths, become the curve's points, and any exception along the way also yields null.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;
using static ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.CurveTypes;
using static ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.DslTypes;
using ValdaVan.Modules.Common.Hl2Spl.ReugPredicter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using System;
using System.Linq;
using ReugOrientation = ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation;

namespace ValdaVan.Modules.Common.Hl2Spl.ReugPredicter
{
    [RegisterType(typeof(IReugPrediction))]
    public class ReugPredicter : DslBase, IReugPrediction, IGlobalSingletonDependency
    {
        public ReugPredicter() { }

        /// <summary>
        /// Returns null for REUGNONE, a missing date, a session not after birth, or any failure in
        /// the computation. Otherwise it returns a curve holding a point only for each value that
        /// passes DslCbValueIsValid.
        /// </summary>
        public ICurve GetPredictedReug(ReugOrientation orientation, DateTime? _dateOfBirth, DateTime? _sessionDate)
        {
            // Created before the checks; if no value turns out valid, an empty curve is returned
            // rather than null.
            var reugPrediction = new Curve();

            if (orientation == ReugOrientation.REUGNONE
                || !_dateOfBirth.HasValue
                || !_sessionDate.HasValue)
            {
                return null;
            }

            // Dropping the time of day makes the day count below count calendar days. Take a birth
            // at 23:00 and a session at 01:00 the next day: the raw difference is 2 hours, so Days
            // is 0 and the session would be rejected. With truncation the difference is 1 day.
            DateTime dateOfBirth = new DateTime(_dateOfBirth.Value.Year, _dateOfBirth.Value.Month, _dateOfBirth.Value.Day);
            DateTime sessionDate = new DateTime(_sessionDate.Value.Year, _sessionDate.Value.Month, _sessionDate.Value.Day);

            // A session on the birth day or earlier gives Days <= 0 and is rejected.
            if (sessionDate.Subtract(dateOfBirth).Days <= 0
                || sessionDate == DateTime.MinValue
                || dateOfBirth == DateTime.MinValue)
            {
                return null;
            }

            try
            {
                // This is the per-ear width of the R21-indexed arrays and of each ear's share of
                // the unmanaged buffers.
                const int arraySize = 21;

                var eq_spl = new System.Collections.Generic.Dictionary<Ear, int[]>();
                var eq_hl = new System.Collections.Generic.Dictionary<Ear, int[]>();
                var freefield_spl = new System.Collections.Generic.Dictionary<Ear, int[]>();
                var eq_tdh_spl = new System.Collections.Generic.Dictionary<Ear, int[]>();
                var freefield_eq_tdh_spl = new System.Collections.Generic.Dictionary<Ear, int[]>();
                var desig_targs = new System.Collections.Generic.Dictionary<Ear, DslElement[]>();

                // Nine-slot arrays stay zero. The 21-slot arrays are preset to UndefInt32, so
                // ComputeTarget receives no measured values. Each designated target still carries
                // its frequency from R21toFrequency.
                foreach (var ear in EarValues)
                {
                    eq_spl[ear] = new int[9];
                    eq_hl[ear] = new int[9];
                    freefield_spl[ear] = new int[9];
                    eq_tdh_spl[ear] = new int[21];
                    freefield_eq_tdh_spl[ear] = new int[21];
                    desig_targs[ear] = new DslElement[21];

                    foreach (var freq in Enum.GetValues(typeof(R21)))
                    {
                        eq_tdh_spl[ear][(int)freq] = Constants.UndefInt32;
                        freefield_eq_tdh_spl[ear][(int)freq] = Constants.UndefInt32;
                        desig_targs[ear][(int)freq].Freq = (short)R21toFrequency((R21)freq);
                        desig_targs[ear][(int)freq].Level = Constants.UndefInt32;
                    }
                }

                // Both nine-entry inputs are marked undefined throughout.
                int[] inputReTDH39 = new int[9];
                int[] MeasureReTDH39 = new int[9];

                for (var i = 0; i < 9; i++)
                {
                    inputReTDH39[i] = Constants.UndefInt32;
                    MeasureReTDH39[i] = Constants.UndefInt32;
                }

                InputParams dslInputData = new InputParams();

                dslInputData.reportRecdForAssessment = false;
                dslInputData.aurality = Aurality.BINAURAL;
                dslInputData.client = ClientType.ADULT;
                dslInputData.compressionChannels = 1;
                dslInputData.environment = DslProgramType.UNAIDED;
                dslInputData.mold = DslHearingAidType.NO_AID;
                dslInputData.acousticTransform = AcousticTransform.REUG;
                // The orientation is mapped by GetDslOrientation and then offset by 5. For
                // example, a mapped value of 2 selects procedure value 7.
                dslInputData.reugAcousticTransformProcedure = (AcousticTransformProcedure)GetDslOrientation(orientation) + 5;
                dslInputData.venting = DslVentingType.OPEN;
                dslInputData.verificationFormat = DslVerificationFormat.SPL;
                dslInputData.verificationSignal = VerificationSignal.PINK_NOISE;
                // The age in months is computed from the truncated dates, so times of day cannot
                // change it.
                dslInputData.age_mo = Utility.GetAgeInMonths(dateOfBirth, sessionDate);

                int[] eq_spl_values = new int[earCount * arraySize];
                // Marshal.SizeOf of an int length yields the size of one int, so the block holds
                // one int per element. With earCount 2 that is 42 ints, or 168 bytes. The zeroed
                // managed array is copied in, so the buffer starts as all zeros.
                IntPtr eq_spl_ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(eq_spl_values.Length) * eq_spl_values.Length);
                System.Runtime.InteropServices.Marshal.Copy(eq_spl_values, 0, eq_spl_ptr, eq_spl_values.Length);

                int[] eq_hl_values = new int[earCount * arraySize];
                IntPtr eq_hl_ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(eq_hl_values.Length) * eq_hl_values.Length);
                System.Runtime.InteropServices.Marshal.Copy(eq_hl_values, 0, eq_hl_ptr, eq_hl_values.Length);

                int[] resulting_fg_spl_values = new int[earCount * arraySize];
                IntPtr resulting_fg_spl_ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(resulting_fg_spl_values.Length) * resulting_fg_spl_values.Length);
                System.Runtime.InteropServices.Marshal.Copy(resulting_fg_spl_values, 0, resulting_fg_spl_ptr, resulting_fg_spl_values.Length);

                int[] predictedReugValues = new int[earCount * arraySize];
                IntPtr predicted_reug_ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(predictedReugValues.Length) * predictedReugValues.Length);
                System.Runtime.InteropServices.Marshal.Copy(predictedReugValues, 0, predicted_reug_ptr, predictedReugValues.Length);

                int[] eq_tdh_spl_values = new int[earCount * arraySize];
                IntPtr eq_tdh_spl_ptr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(eq_tdh_spl_values.Length) * eq_tdh_spl_values.Length);
                System.Runtime.InteropServices.Marshal.Copy(eq_tdh_spl_values, 0, eq_tdh_spl_ptr, eq_tdh_spl_values.Length);

                // Managed arrays carry the inputs. The five buffer pointers go by ref, and
                // ComputeTarget writes its outputs into the memory they point at.
                ComputeTarget(
                    Constants.UndefInt32,
                    desig_targs[Ear.LEFT],
                    desig_targs[Ear.RIGHT],
                    false,
                    dslInputData,
                    eq_spl[Ear.LEFT],
                    eq_spl[Ear.RIGHT],
                    eq_hl[Ear.LEFT],
                    eq_hl[Ear.RIGHT],
                    freefield_spl[Ear.LEFT],
                    freefield_spl[Ear.RIGHT],
                    eq_tdh_spl[Ear.LEFT],
                    eq_tdh_spl[Ear.RIGHT],
                        InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                        InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                    freefield_eq_tdh_spl[Ear.LEFT],
                    freefield_eq_tdh_spl[Ear.RIGHT],
                        InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                        InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                    inputReTDH39,
                    MeasureReTDH39,
                    ref eq_spl_ptr,
                    ref eq_hl_ptr,
                    ref resulting_fg_spl_ptr,
                    ref predicted_reug_ptr,
                    ref eq_tdh_spl_ptr);

                // Only the predicted REUG is read back. The other four buffers exist so the call
                // has somewhere to write.
                System.Runtime.InteropServices.Marshal.Copy(predicted_reug_ptr, predictedReugValues, 0, predictedReugValues.Length);

                // Freeing comes after the copy, because the pointers are no longer valid once the
                // memory is released.
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(eq_spl_ptr);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(eq_hl_ptr);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(resulting_fg_spl_ptr);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(predicted_reug_ptr);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(eq_tdh_spl_ptr);

                // Only even slots are read, so i = 3 reads slot 6. Values are in tenths: 125
                // becomes 12.5. Each point's frequency comes from the i-th entry of r21Values.
                for (int i = 0; i < arraySize; ++i)
                {
                    if (DslCbValueIsValid(predictedReugValues[i * 2]))
                    {
                        reugPrediction.Add(new Point(r21Values.ElementAt(i).Value, predictedReugValues[i * 2] / 10d));
                    }
                }
            }
            catch
            {
                return null;
            }

            return reugPrediction;
        }
    }
}
