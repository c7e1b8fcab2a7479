/*
 * Computes a predicted RECD curve by filling one DSL input record and reading the result back from
 * the native library. Both public methods go to Predict; they differ only in the assessment flag
 * and in whether a hearing aid type and venting are given. Predict first checks the dates. It then
 * sets up an unaided RECD transform at the client's age in months and allocates five zeroed
 * unmanaged int buffers. It calls ComputeTarget, copies the third buffer back and frees all five.
 * The valid even-indexed entries become curve points in dB. Any exception yields null rather than
 * a partial curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter;
using ValdaVan.Modules.Common.Hl2Spl.RecdPredicter.Interface;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using static ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.CurveTypes;
using static ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.DslTypes;

namespace ValdaVan.Modules.Common.Hl2Spl.RecdPredicter
{
    /// <summary>
    /// Predicts the RECD with the DSL library, as ReugPredicter predicts the REUG: the library is
    /// asked for the RECD transform of the given transducer, coupler and earpiece at the client's
    /// age, and its RECD buffer is read back.
    /// </summary>
    [RegisterType(typeof(IRecdPrediction))]
    public class RecdPredicter : DslBase, IRecdPrediction, IGlobalSingletonDependency
    {
        /// <summary>
        /// Sentinel passed for every level, threshold and target that the call does not supply; it
        /// is also the starting level of each target entry.
        /// </summary>
        private const int UndefInt32 = -32767;
        /// <summary>
        /// One entry per R21 frequency. The targets array is indexed by the R21 value, so the enum
        /// values must fall in 0..20; an index outside that range throws, and the catch turns the
        /// throw into a null result.
        /// </summary>
        private const int ArraySize = 21;

        public RecdPredicter() { }

        public ICurve GetPredictedRecdForAssessment(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, DateTime? dateOfBirth, DateTime? sessionDate)
        {
            // Passing null hearing aid type and venting makes Predict use NO_AID and OPEN venting.
            return Predict(transducer, coupler, earpiece, orientation, null, null, true, dateOfBirth, sessionDate);
        }

        public ICurve GetPredictedRecdForVerification(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, HearingAidType hearingAidType, Venting venting, DateTime? dateOfBirth, DateTime? sessionDate)
        {
            // The non-nullable arguments box into Predict's nullable parameters, so the given mold
            // and venting are always mapped.
            return Predict(transducer, coupler, earpiece, orientation, hearingAidType, venting, false, dateOfBirth, sessionDate);
        }

        /// <summary>
        /// Null for a missing date, a session not after birth, a combination the DSL types have no
        /// code for, or any failure of the library.
        /// </summary>
        private ICurve Predict(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation,
            HearingAidType? hearingAidType, Venting? venting, bool forAssessment, DateTime? _dateOfBirth, DateTime? _sessionDate)
        {
            if (!_dateOfBirth.HasValue || !_sessionDate.HasValue)
            {
                return null;
            }

            // Dropping the time of day makes the check below count whole calendar days only.
            DateTime dateOfBirth = _dateOfBirth.Value.Date;
            DateTime sessionDate = _sessionDate.Value.Date;

            // A session on the same calendar day as the birth gives 0 days and returns null, and
            // so does an earlier session; a session one day later gives 1 and goes on.
            if (sessionDate.Subtract(dateOfBirth).Days <= 0)
            {
                return null;
            }

            // Created before the try so that it can be returned even when no entry is valid; such
            // a call gives an empty curve, not null.
            var recdPrediction = new Curve();
            try
            {
                var inputParams = new InputParams();
                inputParams.reportRecdForAssessment = forAssessment;
                inputParams.aurality = Aurality.BINAURAL;
                inputParams.client = ClientType.ADULT;
                inputParams.compressionChannels = 1;
                inputParams.environment = DslProgramType.UNAIDED;
                inputParams.mold = hearingAidType.HasValue ? GetDslHearingAidType(hearingAidType.Value) : DslHearingAidType.NO_AID;
                inputParams.venting = venting.HasValue ? GetDslVenting(venting.Value) : DslVentingType.OPEN;
                inputParams.transducer = GetDslTransducer(transducer, orientation, earpiece);
                inputParams.acousticTransform = AcousticTransform.RECD;
                // The RECD members of AcousticTransformProcedure follow Default in DslRecdType order.
                inputParams.recdAcousticTransformProcedure = (AcousticTransformProcedure)GetRecdType(coupler, earpiece) + 1;
                inputParams.verificationFormat = DslVerificationFormat.SPL;
                inputParams.verificationSignal = VerificationSignal.PINK_NOISE;
                // The library takes the age in months between the two date-only values.
                inputParams.age_mo = Utility.GetAgeInMonths(dateOfBirth, sessionDate);

                // One array of nine sentinels serves every nine-point input, and one of 21 serves
                // every 21-point input.
                var undefined9 = Enumerable.Repeat(UndefInt32, 9).ToArray();
                var undefined21 = Enumerable.Repeat(UndefInt32, ArraySize).ToArray();
                var targets = new DslElement[ArraySize];
                // Each target gets its frequency and an undefined level, so the library is given
                // no target levels.
                foreach (R21 freq in Enum.GetValues(typeof(R21)))
                {
                    targets[(int)freq].Freq = (short)R21toFrequency(freq);
                    targets[(int)freq].Level = UndefInt32;
                }

                var buffers = new IntPtr[5];
                for (int i = 0; i < buffers.Length; i++)
                {
                    // AllocCoTaskMem leaves the memory uninitialised, so each buffer is
                    // zero-filled from a fresh int array of the same size before the call.
                    buffers[i] = Marshal.AllocCoTaskMem(sizeof(int) * earCount * ArraySize);
                    Marshal.Copy(new int[earCount * ArraySize], 0, buffers[i], earCount * ArraySize);
                }

                var recdValues = new int[earCount * ArraySize];
                try
                {
                    ComputeTarget(UndefInt32, targets, targets, false, inputParams,
                        undefined9, undefined9, undefined9, undefined9, undefined9, undefined9,
                        undefined21, undefined21, InputResolution.INPUT_ANSI_FULL_RESOLUTION, InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                        undefined21, undefined21, InputResolution.INPUT_ANSI_FULL_RESOLUTION, InputResolution.INPUT_ANSI_FULL_RESOLUTION,
                        undefined9, undefined9,
                        ref buffers[0], ref buffers[1], ref buffers[2], ref buffers[3], ref buffers[4]);

                    // Only the third output buffer is read back; the other four are allocated just
                    // to satisfy the call.
                    Marshal.Copy(buffers[2], recdValues, 0, recdValues.Length);
                }
                finally
                {
                    // Runs even when ComputeTarget throws, so the unmanaged memory is always
                    // released before the outer catch returns null.
                    foreach (var buffer in buffers)
                    {
                        Marshal.FreeCoTaskMem(buffer);
                    }
                }

                // As for the REUG, entry i of the left ear is at i * 2, in tenths of a dB.
                for (int i = 0; i < ArraySize; ++i)
                {
                    // Invalid entries are skipped, so the curve can hold fewer than 21 points. For
                    // a valid raw value of 45, the point gets 4.5 at the frequency r21Values gives
                    // for index i.
                    if (DslCbValueIsValid(recdValues[i * 2]))
                    {
                        recdPrediction.Add(new Point(r21Values.ElementAt(i).Value, recdValues[i * 2] / 10d));
                    }
                }
            }
            catch
            {
                return null;
            }

            return recdPrediction;
        }
    }
}
