/*
 * Produces a BekesyTest holding one BekesyMeasurement per curve in the measurement's Bekesy data,
 * in the order the curves are enumerated.
 */
using System.Collections.Generic;

using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Intensity;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class BekesyParser
    {
        internal static BekesyTest ParseBekesy(IAudioMeasurement content, IDebug debug)
        {
            // content and its BekesyTestData are dereferenced without checks, so both must be
            // present; unexpected enum values only go to IDebug.
            return new BekesyTest(
                                ParseMeasurements(content.BekesyTestData, debug));
        }

        static IEnumerable<BekesyMeasurement> ParseMeasurements(BekesyTestData bekesyTestData, IDebug debug)
        {
            List<BekesyMeasurement> list = new List<BekesyMeasurement>();

            foreach (var data in bekesyTestData.Curves)
            {
                list.Add(BekesyMeasurementHelper.ParseBekesyMeasurement(data, debug));
            }
            return list;

        }
    }
}
