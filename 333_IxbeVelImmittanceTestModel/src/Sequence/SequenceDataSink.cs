/*
 * Relays sequence device notifications onto the messenger as events. AssociateDevice stores a
 * device and hands this sink to it. Calls to StatusChanged and StepChanged then each send one
 * event through the messenger passed to the base constructor.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.TestModel.Sequence
{
    // Declare as "internal sealed" because it declares an Interface (only accessed through that Interface).
    internal sealed class SequenceDataSink : DataSinkBase, ISequenceDataSink
    {
        #region Class Member Data

        ISequenceDevice _device;

        #endregion

        #region Constructors

        public SequenceDataSink(AggregateId id, IMessenger messenger, ILogger logger) : base(id, messenger, logger)
        {
        }

        #endregion

        #region ISequenceDataSink implementation
        public void AssociateDevice(ISequenceDevice device)
        {
            _device = device;

            // A null device just clears the stored reference, with no registration call.
            if (_device != null)
            {
                _device.SetSequenceDataSink(this);
            }
        }

        public void StatusChanged(SequenceStateEnum state)
        {
            var e = new SequenceStateChangedEvent(state);
            // No filtering is done, so reporting the same state twice sends two events.
            _messenger.Send(e);
        }

        public void StepChanged(SequenceMeasurementEnum type)
        {
            var e = new StepChangedEvent(type);
            _messenger.Send(e);
        }
        #endregion
    }
}
