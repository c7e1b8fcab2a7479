/*
 * Runs a list of device settings as measurement steps, one at a time, on a background thread. It
 * reports start, each step, and completion or abort to an ISequenceDataSink. Start snapshots the
 * settings and launches DoWork. PerformMeasurements starts each tymp or reflex measurement on the
 * owning ZodiacDemoDevice, then blocks on an AutoResetEvent until SignalCompletion or Stop sets
 * it. Stop raises a stop flag, wakes the waiting thread, drops the thread reference and asks the
 * owner to abort. SetSequenceDataSink must be called before Start, or Start does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.TestModel.Interface.Tymp;

namespace IxbeVel.Immittance.DemoDevices
{
    internal sealed class ZodiacDemoDeviceSequenceWorker
    {
        #region Thread
        private Thread _sequenceThread;
        private IList<IDeviceSettings> _sequenceMeasurements;
        private bool _sequenceStopRequested;
        /// <summary>
        /// Each worker thread gets its own copy, starting false, so an abort seen by an old thread
        /// never leaks into a newer run's thread. DoWork reads the value that PerformMeasurements
        /// set on the same thread.
        /// </summary>
        [ThreadStatic] private static bool _runAborted;
        private bool _isSequence;
        /// <summary>
        /// Start replaces this with a new event each time. A Set with no waiter stays latched, so a
        /// completion signalled before WaitOne is not lost.
        /// </summary>
        private AutoResetEvent _sequenceStepCompletedSignal;

        private ISequenceDataSink _sequenceDataSink;
        private SequenceMeasurementEnum? _currentMeasurementType;
        private readonly ZodiacDemoDevice _owner;

        internal void SetSequenceDataSink(ISequenceDataSink sink)
        {
            _sequenceDataSink = sink;
        }

        internal ZodiacDemoDeviceSequenceWorker(ZodiacDemoDevice owner)
        {
            _owner = owner;
        }

        internal void Start(IEnumerable<IDeviceSettings> deviceSettings, bool isSequence)
        {
            // Without a sink there is nowhere to report status, so the call returns without
            // running anything.
            if (_sequenceDataSink == null) return;
            // A run already in progress is stopped first. Its thread is not joined and keeps
            // running until it wakes and finds it is no longer _sequenceThread.
            if (_sequenceThread != null) Stop();

            _isSequence = isSequence;

            _sequenceThread = new Thread(DoWork) {Name = "ZodiacDemoDevice Sequence Thread", IsBackground = true};

            _currentMeasurementType = null;

            _sequenceStepCompletedSignal = new AutoResetEvent(false);
            _sequenceStopRequested = false;
            // ToList copies the sequence, so later changes to the caller's collection do not
            // affect this run. An empty list runs no steps and reports completion straight away.
            _sequenceMeasurements = deviceSettings.ToList();
            _sequenceThread.Start();
        }

        internal void Stop()
        {
            if (_sequenceThread == null) return;
            // The flag is set before signalling so the woken thread takes the abort path. The
            // thread reference is then cleared without waiting for the thread to exit.
            _sequenceStopRequested = true;
            SignalCompletion();
            _sequenceThread = null;
            _owner.Abort();
        }

        internal AutoResetEvent SequenceStepCompletedSignal { get { return _sequenceStepCompletedSignal; } }

        internal void SignalCompletion()
        {
            // Before the first Start there is no event, so the call does nothing.
            if (_sequenceStepCompletedSignal != null)
            {
                _owner.LogVerbose("SequenceWorker says: Signalling completion.");
                _sequenceStepCompletedSignal.Set();
            }
        }

        private void DoWork()
        {
            _owner.LogVerbose("SequenceWorker started");
            // isSequence picks the status pair: Start/Complete for a full sequence, or
            // StepStart/StepComplete for a single step.
            _sequenceDataSink.StatusChanged(_isSequence ? SequenceStateEnum.Start : SequenceStateEnum.StepStart);
            PerformMeasurements();
            if (!_runAborted)
                _sequenceDataSink.StatusChanged(_isSequence ? SequenceStateEnum.Complete : SequenceStateEnum.StepComplete);
            // This clears _sequenceThread only if it still points at this thread, so a newer run
            // started in the meantime keeps its reference.
            Interlocked.CompareExchange(ref _sequenceThread, null, Thread.CurrentThread);
            _currentMeasurementType = null;
            _owner.LogVerbose("SequenceWorker Completed");
        }

        private void PerformMeasurements()
        {
            // Set the device in Sequence mode
            _owner.SetIsSequence(_isSequence);
            foreach (var setting in _sequenceMeasurements)
            {
                // A setting that implements both interfaces starts a tymp and then a reflex
                // measurement before a single wait. A setting that implements neither still waits
                // for a completion signal.
                if (setting is ITympDeviceSettings)
                {
                    _currentMeasurementType = SequenceMeasurementEnum.Tymp;
                    _sequenceDataSink.StepChanged(SequenceMeasurementEnum.Tymp);
                    _owner.LogVerbose("SequenceWorker Starting Tymp");
                    _owner.StartTympMeasurement(setting as ITympDeviceSettings, false);
                }
                if (setting is IReflexDeviceSettings)
                {
                    var reflexSettings = setting as IReflexDeviceSettings;
                    switch (reflexSettings.ReflexType)
                    {
                        case ReflexType.Screening:
                            _currentMeasurementType = SequenceMeasurementEnum.Screening;
                            break;
                        case ReflexType.Threshold:
                            _currentMeasurementType = SequenceMeasurementEnum.Threshold;
                            break;
                        case ReflexType.Decay:
                            _currentMeasurementType = SequenceMeasurementEnum.Decay;
                            break;
                        case ReflexType.AcousticReflex:
                            _currentMeasurementType = SequenceMeasurementEnum.AcousticReflex;
                            break;
                        case ReflexType.DecayIpsi:
                            _currentMeasurementType = SequenceMeasurementEnum.DecayIpsi;
                            break;
                        case ReflexType.DecayContra:
                            _currentMeasurementType = SequenceMeasurementEnum.DecayContra;
                            break;
                        default:
                            // An unknown ReflexType throws here on the worker thread, before any
                            // StepChanged is reported for that step.
                            throw new ArgumentOutOfRangeException("Unknown ReflexType: " + reflexSettings.ReflexType);
                    }
                    _sequenceDataSink.StepChanged(_currentMeasurementType.Value);
                    _owner.LogVerbose("SequenceWorker Starting Reflex");
                    _owner.StartReflexMeasurement(reflexSettings);
                }
                // Each step may take up to 600000 ms, which is ten minutes. If no signal arrives
                // in that time, the run is reported as aborted.
                if (!_sequenceStepCompletedSignal.WaitOne(600000))
                {
                    _runAborted = true;
                    _sequenceDataSink.StatusChanged(SequenceStateEnum.Abort); // was terminated
                    _owner.LogVerbose("SequenceWorker Aborted");
                    return; // Aborted
                }
                // Besides an explicit stop, a restart is caught here. Start resets
                // _sequenceStopRequested but replaces _sequenceThread, so the old thread sees it
                // is no longer current and aborts instead of carrying on.
                if (_sequenceStopRequested || _sequenceThread != Thread.CurrentThread)
                {
                    _runAborted = true;
                    _sequenceDataSink.StatusChanged(SequenceStateEnum.Abort); // was terminated
                    _owner.LogVerbose("SequenceWorker Aborted");
                    _sequenceStopRequested = false;
                    return;
                }
            }
        }
        #endregion
    }
}
