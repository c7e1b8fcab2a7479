/*
 * NUnit tests that build a fresh VsmServiceInterface per test and check the runtime state events,
 * audiogram edits across test modalities, speech banana and letter access, and, when run
 * explicitly, a COM connection. Event handlers copy the latest event values into fields so the
 * tests can compare them right after a setter returns.
 */
#region

using System;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.VsmTypes;
using NUnit.Framework;

#endregion

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// Unit tests for device suite
    /// </summary>
    [TestFixture]
    public class ServiceUnitTest
    {
        /// <summary>
        /// Signalled only by the connection handler when the state becomes Connected;
        /// DeviceConnection resets it before connecting.
        /// </summary>
        private readonly ManualResetEvent OnConnectedReceived = new ManualResetEvent(false);
        /// <summary>
        /// Starts at values that differ from those the test sets, so an assertion fails when the
        /// change event is not raised.
        /// </summary>
        private TestModality testModality = TestModality.Audiogram;
        private EarStates earSelection = EarStates.esNone;

        [Test]
        public void TestRuntimeState()
        {
            var service = new VsmServiceInterface();
            var runtimeState = service.RuntimeState;
            // Assertions on the fields right after each setter show that the change events are
            // raised synchronously inside the setter.
            runtimeState.EarSelectionChanged += EarSelectionChangedHandler;
            runtimeState.TestModalityChanged += XTestModalityChangedHandler;
            Assert.IsNotNull(runtimeState);
            // A new service starts in Idle.
            Assert.AreEqual(TestModality.Idle, runtimeState.CurrentTestModality);
            runtimeState.CurrentTestModality = TestModality.SupraThreshold;
            Assert.AreEqual(TestModality.SupraThreshold, testModality);
            Assert.AreEqual(TestModality.SupraThreshold, runtimeState.CurrentTestModality);
            runtimeState.CurrentTestModality = TestModality.SpeechAudiogram;
            Assert.AreEqual(TestModality.SpeechAudiogram, testModality);
            Assert.AreEqual(TestModality.SpeechAudiogram, runtimeState.CurrentTestModality);
            runtimeState.CurrentEarSelection = EarStates.esRight;
            Assert.AreEqual(EarStates.esRight, earSelection);
            Assert.AreEqual(EarStates.esRight, runtimeState.CurrentEarSelection);
            runtimeState.CurrentEarSelection = EarStates.esLeft;
            Assert.AreEqual(EarStates.esLeft, earSelection);
            Assert.AreEqual(EarStates.esLeft, runtimeState.CurrentEarSelection);            
            // Restores a neutral modality; the test makes no assertion on it.
            runtimeState.CurrentTestModality = TestModality.NormalTest;
        }

        private void XTestModalityChangedHandler(object sender, TestModalityEventArgs e)
        {
            testModality = e.CurrentTestModality;
        }

        private void EarSelectionChangedHandler(object sender, EarSelectionEventArgs e)
        {
            earSelection = e.EarSelection;
        }

        /// <summary>
        /// Test the access to the audiogram for all test modalities
        /// </summary>
        [Test]
        public void TestAudiogram()
        {
            VsmServiceInterface service = new VsmServiceInterface();
            IAudiogramData audiogramData = service.AudiogramData;
            IToneAudiogramCurve audiogram = audiogramData[TestModality.Audiogram][EarStates.esLeft][AudiogramCurveType.Physical];
            Assert.IsNotNull(audiogram);
            // The default left physical curve holds two points; inserting 8000 Hz at level 600
            // makes three.
            Assert.AreEqual(2, audiogram.Count);
            IMeasure measure = service;
            Assert.IsNotNull(measure);

            service.RuntimeState.CurrentTestModality = TestModality.Audiogram;
            measure.ChangeAudiogram(EarStates.esLeft, AudiogramCurveType.Physical, 8000, 600, AudiogramCurveOperation.Insert);
            Assert.AreEqual(3, audiogram.Count);
            IToneAudiogramCurve speechAudiogram = audiogramData[TestModality.SpeechAudiogram][EarStates.esLeft][AudiogramCurveType.Physical];
            // The speech audiogram curve also reports three points, so the test expects both
            // modalities to share the same curve data.
            Assert.AreEqual(3, speechAudiogram.Count);

            var runtime = service.RuntimeState;
            runtime.CurrentTestModality = TestModality.SpeechAudiogram;
            // The test expects this delete to remove the 8000 Hz point even with level 1000000, so
            // the point is matched without that level.
            measure.ChangeAudiogram(EarStates.esLeft, AudiogramCurveType.Physical, 8000, 1000000, AudiogramCurveOperation.Delete);
            Assert.AreEqual(2, speechAudiogram.Count);

            bool exceptionOnEar = false;
            bool exceptionOnModality = false;
            // NormalTest must reject the edit with UnsupportedTestModalityException, not with an
            // ear error.
            runtime.CurrentTestModality = TestModality.NormalTest;
            try
            {
                measure.ChangeAudiogram(EarStates.esLeft, AudiogramCurveType.Physical, 8000, 1000000, AudiogramCurveOperation.Delete);
            }
            catch (UnsupportedEarStateException)
            {
                exceptionOnEar = true;
            }
            catch (UnsupportedTestModalityException)
            {
                exceptionOnModality = true;
            }
            Assert.IsFalse(exceptionOnEar);
            // If no exception is thrown, both flags stay false and this assertion fails; any other
            // exception type fails the test on its own.
            Assert.IsTrue(exceptionOnModality);

            exceptionOnEar = false;
            exceptionOnModality = false;
            // NlTest accepts the modality but must reject esBoth with
            // UnsupportedEarStateException.
            runtime.CurrentTestModality = TestModality.NlTest;
            try
            {
                measure.ChangeAudiogram(EarStates.esBoth, AudiogramCurveType.Physical, 250, 1000000, AudiogramCurveOperation.Delete);
            }
            catch (UnsupportedEarStateException)
            {
                exceptionOnEar = true;
            }
            catch (UnsupportedTestModalityException)
            {
                exceptionOnModality = true;
            }
            Assert.IsTrue(exceptionOnEar);
            Assert.IsFalse(exceptionOnModality);            
        }

        /// <summary>
        /// Test various functions that needs a device.
        /// </summary>
        [Test]
        [Explicit("Needs Device")]
        public void DeviceConnection()
        {
            // Needs real hardware, which is why the test is Explicit; it expects the device on
            // COM7.
            VsmServiceInterface service = new VsmServiceInterface();
            const string com = "COM7";
            service.RuntimeState.ConnectionStateChanged += RuntimeState_ConnectionStateChanged;

            OnConnectedReceived.Reset();
            try
            {
                service.Connect(ConnectAction.ConnectOverCOM, null);
                // Waits at most 7000 ms for the Connected state; the false argument keeps the
                // synchronization context unchanged during the wait.
                if (!OnConnectedReceived.WaitOne(7000, false))
                {
                    OdsTrace.Instance.WriteInfo("Device not found - Skip Device tests");
                    Assert.Fail();
                }
                // After connecting, DeviceInfo must report the expected port before the test
                // disconnects over COM.
                Assert.AreEqual(com, service.DeviceInfo.ComPort);
                service.Connect(ConnectAction.DisconnectOverCOM, null);
            }
            catch
            {
                OdsTrace.Instance.WriteError(string.Format("Failed during connection to device. Port = {0}", com));
            }
            // Runs after both success and a logged failure, so the service is always disposed.
            service.Dispose();
        }

        /// <summary>
        /// Test Speech banana curves
        /// </summary>
        [Test]
        public void TestSpeechBanana()
        {
            VsmServiceInterface service = new VsmServiceInterface();
            service.RuntimeState.CurrentTestModality = TestModality.Audiogram;
            // Passes when the normal and the pathologic banana can be fetched without an
            // exception; the returned curves are not checked.
            service.GetSpeechBanana(true, EarStates.esLeft);
            service.GetSpeechBanana(false, EarStates.esLeft);
        }

        /// <summary>
        /// Test Speech letters
        /// </summary>
        [Test]
        public void TestSpeechLetters()
        {
            // The nested initializer sets CurrentTestModality on the RuntimeState the service
            // already holds; it does not assign a new RuntimeState.
            VsmServiceInterface service = new VsmServiceInterface {RuntimeState = {CurrentTestModality = TestModality.NormalTest}};
            service.GetSpeechLetters(true, EarStates.esLeft);
            service.GetSpeechLetters(false, EarStates.esLeft);
        }

        /// <summary>
        /// Every other connection state is ignored, so only Connected releases the wait in
        /// DeviceConnection.
        /// </summary>
        private void RuntimeState_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            if (e.ConnectionState == ConnectionState.Connected)
            {
                OnConnectedReceived.Set();
            }
        }
    }
}
