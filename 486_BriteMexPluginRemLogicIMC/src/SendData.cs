/*
 * Moves queued items from producer threads to one background thread, which hands each to the
 * DataReady callback in the order it was queued. The thread starts in the constructor and polls
 * the queue every 10 ms until Dispose sets the shared disposing flag. Before each hand-off it
 * checks whether the item is a marker point (end of sweep, end of measurement, end of free-running
 * measurement, or a server error) and writes a verbose trace line if so. The item is passed on
 * whether or not it is a marker. Exceptions from the callback or the tracer are traced, and the
 * loop keeps running.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;

using BriteMex.Diagnostics;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.IMC
{
    /// <summary>
    /// This class provides a simple way to let a thread handle the sending of
    /// Iguana data
    /// </summary>
    public class SendData
    {
        /// <summary>
        /// Frequency value that marks a point as a control marker rather than a measured point;
        /// Input and Output then hold the marker code.
        /// </summary>
        private const int SpecialPointFrequency = -32767;

        /// <summary>
        /// Set once by Dispose and polled by the sender loop; after it is set the loop ends after
        /// its current pass.
        /// </summary>
        private bool disposing = false;
        private Thread sendDataThread;
        internal DataReadyDelegate DataReady = null;
        private Queue igPointsQueue = new Queue(100);

        /// <summary>
        /// Access to the collected IguanapPoints
        /// </summary>
        public Queue IgPointsQueue { get { return igPointsQueue; } }

        /// <summary>
        /// The thread starts here, so items queued right after construction may reach DataReady at
        /// once. It copies the caller's UI culture so text built on the thread uses the same
        /// language as the creating thread.
        /// </summary>
        public SendData(DataReadyDelegate DataReady)
        {
            this.DataReady = DataReady;
            sendDataThread = new Thread(new ThreadStart(SendImcDataThread));
            sendDataThread.Name = "SendImcDataEventThread";
            sendDataThread.Priority = ThreadPriority.AboveNormal;
            sendDataThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            sendDataThread.Start();
        }

        /// <summary>
        /// Repeat calls do nothing. Join waits at most 5000 ms, so Dispose can return while a slow
        /// DataReady call is still running.
        /// </summary>
        public void Dispose()
        {
            if (!disposing)
            {
                disposing = true;
                sendDataThread.Join(5000);
            }
        }

        /// <summary>
        /// Each call wraps the queue in a synchronized wrapper, so producers on any thread can
        /// enqueue while the sender thread dequeues.
        /// </summary>
        public void QueueData(object obj)
        {
            Queue.Synchronized(igPointsQueue).Enqueue(obj);
        }

        /// <summary>
        /// Thread that sends the TIGPoints, Sweeps and Heartbeats in order
        /// </summary>
        private void SendImcDataThread()
        {
            try
            {

                while (!disposing)
                {
                    try
                    {
                        // Drains all pending items before sleeping, so a burst is delivered back
                        // to back in FIFO order.
                        while (Queue.Synchronized(igPointsQueue).Count > 0)
                        {
                            object obj = Queue.Synchronized(igPointsQueue).Dequeue();

                            // Exact type comparison: subclasses of TIGPoint, such as
                            // TIGPointEx<ErrorInfo>, skip this branch and are checked only by the
                            // server-error test below.
                            if (obj.GetType() == typeof(TIGPoint))
                            {
                                if (IsEndOfSweep((TIGPoint)obj))
                                    OdsTrace.Instance.WriteVerbose("IMC: Send EndOfSweep");
                                else if (IsEndOfMeasurement((TIGPoint)obj))
                                    OdsTrace.Instance.WriteVerbose("IMC: Send EndOfMeasurement");
                                else if (IsEndOfFreeRunningMeasurement((TIGPoint)obj))
                                    OdsTrace.Instance.WriteVerbose("IMC: Send EndOfFreeRunningMeasurement");
                            }

                            // Is it a error from from the IMC Deamon
                            if (obj.GetType() == typeof(TIGPointEx<ErrorInfo>) && IsServerError((TIGPoint)obj))
                                OdsTrace.Instance.WriteVerbose("IMC: Send Server Err: " + ((TIGPointEx<ErrorInfo>)obj).Data.ErrorCode.ToString());

                            // Every dequeued item reaches the callback, markers included. If this
                            // call throws, the item has already been dequeued and is not retried.
                            DataReady(obj);
                        }

                        // Polling interval: a new item waits up to about 10 ms before it is handed
                        // on.
                        Thread.Sleep(10);
                    }
                    catch (Exception e)
                    {
                        // Traces the exception and goes back to the while check, so one failing
                        // item does not stop the thread.
                        OdsTrace.Instance.TraceException(e);
                    }
                }
            }
            catch
            {
                // Dont care anymore
            }
        }

        #region EndOfMeasurementInfo
        private bool IsEndOfSweep(TIGPoint point)
        {
            if (point.Freq == SpecialPointFrequency && point.Input == (UInt16)EndOfMeasurementInfo.EndOfSweep && point.Output == (UInt16)EndOfMeasurementInfo.EndOfSweep)
                return true;

            return false;
        }

        private bool IsEndOfMeasurement(TIGPoint point)
        {
            if (point.Freq == SpecialPointFrequency && point.Input == (UInt16)EndOfMeasurementInfo.EndOfMeasurement && point.Output == (UInt16)EndOfMeasurementInfo.EndOfMeasurement)
                return true;

            return false;
        }

        private bool IsEndOfFreeRunningMeasurement(TIGPoint point)
        {
            // Told apart from a normal end of measurement only by Output: Freq -32767, Input 1 and
            // Output 3 means free running. Input 1 and Output 1 is a plain end of measurement.
            if (point.Freq == SpecialPointFrequency && point.Input == (UInt16)EndOfMeasurementInfo.EndOfMeasurement && point.Output == (UInt16)EndOfMeasurementInfo.EndOfFreeRunning)
                return true;

            return false;
        }

        private bool IsServerError(TIGPoint point)
        {
            // Only Freq and Input are checked here. Output is ignored.
            if (point.Freq == SpecialPointFrequency && point.Input == (UInt16)SpecialPoint.ipt_ServerError)
                return true;

            return false;
        }

        #endregion
    }

    internal enum EndOfMeasurementInfo
    {
        EndOfMeasurement    = 1,
        EndOfSweep          = 2,
        EndOfFreeRunning    = 3,
    }
}
