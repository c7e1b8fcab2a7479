/*
 * Sequence capability: starts a run from a list of settings, one per measurement, with a single
 * probe tone, flagged as sequence and/or screening, and reports to the sink set by
 * SetSequenceDataSink.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.Sequence
{
    public interface ISequenceDevice : IImmittanceDevice
    {
        void StartSequence(IList<IDeviceSettings> deviceSettings, int probeToneFrequency, bool isSequence, bool isScreening);
        void SetSequenceDataSink(ISequenceDataSink sink);
    }
}
