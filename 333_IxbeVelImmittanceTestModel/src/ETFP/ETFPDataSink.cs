/*
 * Turns device callbacks about a curve measurement into events sent through the messenger, each
 * tagged with this sink's aggregate id. AssociateDevice links a device back to this sink; the
 * curve methods then map to initiated, points-measured, stopped and received events. Completion
 * and abort share one stopped event type, told apart by a boolean and whether tube openings are
 * passed.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;

namespace IxbeVel.Immittance.TestModel.ETFP
{
    class ETFPDataSink : DataSinkBase, IETFPDataSink
    {
        IETFPDevice _device;

        public ETFPDataSink(AggregateId id,
                            IMessenger messenger,
                            ILogger logger) : base(id, messenger, logger)
        {

        }

        /// <summary>
        /// Stores the device and registers this sink with it so it can call back; passing null
        /// clears the stored device and registers nothing.
        /// </summary>
        public void AssociateDevice(IETFPDevice device)
        {
            _device = device;

            if (_device != null)
                _device.SetETFPDataSink(this);
        }

        public void ETFPCurveStarted(Ear ear, int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure)
        {
            // The probe type is fixed to E226Hz, while the device level, string and serial number
            // come from inherited fields.
            TestBaseData testBaseData = new TestBaseData(ear, ProbeType.E226Hz, _deviceDataLevel, _deviceString, _deviceSerialNo);
            _messenger.Send(new ETFPCurveInitiatedEvent(_id, testBaseData, sweepSpeed, sweepDirection, positivePressure, negativePressure));
        }

        public void ETFPPointsMeasured(List<PressureTimePoint> curve)
        {
            _messenger.Send(new ETFPPointsMeasuredEvent(_id, curve));
        }

        public void ETFPCurveCompleted(List<ETFPTubeOpening> tubeOpenings)
        {
            // A true flag marks normal completion with its tube openings; an abort sends false and
            // null instead.
            _messenger.Send(new ETFPCurveStoppedEvent(_id, true, tubeOpenings));
        }

        public void ETFPCurveAborted()
        {
            _messenger.Send(new ETFPCurveStoppedEvent(_id, false, null));
        }

        public void ETFPCurvesReceived(List<IETFPTest> tests, System.DateTime dateOfMeasurement)
        {
            _messenger.Send(new ETFPCurvesTestReceivedEvent(_id, tests, dateOfMeasurement));
        }
    }
}
