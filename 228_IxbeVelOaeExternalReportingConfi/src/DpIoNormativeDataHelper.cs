/*
 * Carries a named set of normative areas as plain settable data behind IDpIoNormativeData, with no
 * logic of its own.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System.Collections.Generic;

    using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;

    internal class DpIoNormativeDataHelper : IDpIoNormativeData
    {
        public string Name { get; internal set; }

        public IEnumerable<INormArea> NormAreas { get; internal set; }
    }
}
