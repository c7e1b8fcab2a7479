/*
 * Pairs a frequency with its level points as plain data behind INormArea, settable only from
 * within this assembly.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System.Collections.Generic;

    using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;

    internal class NormAreaHelper : INormArea
    {
        public double Frequency { get; internal set; }

        public IEnumerable<ILevelPoint> Points { get; internal set; }
    }
}
