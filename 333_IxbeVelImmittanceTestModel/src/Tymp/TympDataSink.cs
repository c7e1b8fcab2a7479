using System;
using System.Collections.Generic;
using System.Diagnostics;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Immittance.TestModel.Tymp
{	
	/// <summary>An instance of this class is created for every ITympDevice. It receives the tympanogram point messages from file://ITympDevice. 
	/// Every received tympanogram point is forwarded in a new event as soon as an internal timer (40ms) elapses. When the curve 
	/// is completed, a last event with the complete curve gets sent to the user interface.
	/// </summary>
	internal class TympDataSink : DataSinkBase, ITympDataSink
    {
        private ITympDevice _device;
        private readonly Stopwatch _lastEventSentStopwatch;
        private readonly List<AdmittancePressurePoint> _currentCurve;

        public TympDataSink(AggregateId id, IMessenger	messenger, ILogger logger) 
            : base(id, messenger, logger)
	    {            
            _lastEventSentStopwatch = Stopwatch.StartNew();
            _currentCurve = new List<AdmittancePressurePoint>();
	    }

        #region ITympDataSink implementation

        public void AssociateDevice(ITympDevice device)
        {
            _device = device;
            if (_device != null)
            {
                _device.SetTympDataSink(this);
            }
        }

        public void TympCurveStarted(Ear ear, int probeToneFrequency, TympSweepSpeed sweepSpeed, SweepDirection sweepDirection, ProbeType probetype, bool tympTypeCalculationEnabled)
        {
            // The buffer is cleared without taking the lock, unlike the other methods that touch
            // the list.
            _currentCurve.Clear();
            var baseData = new IxbeVel.Immittance.DataModel.Interface.TestBaseData(ear, probetype, _deviceDataLevel, _deviceString, _deviceSerialNo);
            _messenger.Send(new TympCurveInitiatedEvent(_id, baseData, probeToneFrequency, sweepSpeed, sweepDirection, tympTypeCalculationEnabled));
        }

        public void TympPointsMeasured(List<AdmittancePressurePoint> curve)
        {
            // Points are always buffered. They go out only when more than 40 ms have passed since
            // the last send, so a batch of points arriving within that window waits for a later
            // call or for the curve to end.
            lock (_currentCurve)
            {
                _currentCurve.AddRange(curve);
            }
            if (_lastEventSentStopwatch.ElapsedMilliseconds > 40)
            {
                SendCurrentCurveAsEvent();
            }
        }

        private void SendCurrentCurveAsEvent()
        {
            lock (_currentCurve)
            {
                if (_currentCurve.Count > 0)
                {
                    // The event is given the list instance itself, and the list is cleared right
                    // after the send. Whether the receiver sees the points therefore depends on
                    // whether the event copies them.
                    _messenger.Send(new TympPointsMeasuredEvent(_id, _currentCurve));
                    // The timer restarts only when something was sent, so an empty flush does not
                    // delay the next batch.
                    _lastEventSentStopwatch.Restart();
                    _currentCurve.Clear();
                }
            }
        }

        public void TympCurveCompleted(bool highSpeedWarning)
        {
            // Restliche Messpunkte senden
            SendCurrentCurveAsEvent();
            _messenger.Send(new TympCurveStoppedEvent(_id, highSpeedWarning));
        }

        public void TympCurveAborted()
	    {
            // Restliche Messpunkte senden
	        SendCurrentCurveAsEvent();
            _messenger.Send(new TympCurveStoppedEvent(_id, false, false));
	    }

        public void TympCurvesReceived(List<IxbeVel.Immittance.DataModel.Interface.Tymp.ITympTest> tests, DateTime dateOfMeasurement) 
        {
            // tests are immittance data and have nothing to do with the model itself
            // the tests are put in a result object and send to the datastorage process
            _messenger.Send(new TympCurvesTestReceivedEvent(_id, tests, dateOfMeasurement));
        }
        #endregion
    }
}
