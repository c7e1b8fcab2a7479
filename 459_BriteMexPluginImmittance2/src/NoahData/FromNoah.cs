/*
 * Converts one stored NOAH action into ImmittanceData for a single ear: the public data is parsed
 * into an impedance session, then its tymp, reflex and ETFP tests are extracted with the action's
 * origin. Tymp and reflex curve numbers come from static counters that persist across calls until
 * Reset.
 */
using System;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Immittance.Interface;
using BriteMex.Data.Impedance100_3;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance2.Libraries.ToFromNoah;
using Ear = IxbeVel.Immittance.Interface.Ear;

namespace BriteMex.Plugin.Immittance2.NoahData
{
    internal static class FromNoah
    {
        internal static ImmittanceData ToImmittanceData(NoahAction noahAction)
        {
            try
            {
                // Any data type other than the right-ear session is treated as the left ear.
                var ear = noahAction.ActionData.ActionId.DataType == DataType.ImpedanceSessionRightEar ? Ear.Right : Ear.Left;
                var impedanceSession = ConvertFrom.ToImpedanceSession(noahAction.PublicData);
                var currentOrigin = DataUtil.GetOrigin(noahAction);

                // Dates fall back to the action id's time: with no session date for
                // DateOfMeasurement, and with no action group for MeasurementId.
                return new ImmittanceData(current:DateTime.MinValue)
                {
                    Origin = currentOrigin,
                    DateOfMeasurement = impedanceSession.DateOfMeasurement != default(DateTime) ? impedanceSession.DateOfMeasurement : noahAction.ActionData.ActionId.DateTime,
                    TympTests = Libraries.ToFromNoah.FromNoah.GetTympTests(impedanceSession, ref _tympCurveNumber, ear, currentOrigin),
                    ReflexTests = Libraries.ToFromNoah.FromNoah.GetReflexTests(impedanceSession, ref _reflexCurveNumber, ear, currentOrigin),
                    ETFPTests = Libraries.ToFromNoah.FromNoah.GetETFPTests(impedanceSession, ear, currentOrigin),
                    MeasurementId = noahAction.ActionData.ActionGroup != default(DateTime)? noahAction.ActionData.ActionGroup : noahAction.ActionData.ActionId.DateTime
                };
            }
            catch (Exception ex)
            {
                // Failures are traced, not rethrown, so the caller gets an empty ImmittanceData.
                OdsTrace.Instance.TraceException(ex, false);
                return new ImmittanceData(current:DateTime.MinValue);
            }
        }

        /// <summary>
        /// Restarts both curve numberings at 1 for a new conversion run.
        /// </summary>
        internal static void Reset()
        {
            _tympCurveNumber = 1;
            _reflexCurveNumber = 1;
        }

        /// <summary>
        /// Passed by ref to the test extractors, which may advance it for the next action.
        /// </summary>
        private static int _tympCurveNumber = 1;
        private static int _reflexCurveNumber = 1;
    }
}
