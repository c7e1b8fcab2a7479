/*
 * Provides NUnit round-trip tests that fill an AudioMeasurement, convert it with
 * AudService.ToNoah, convert it back with FromNoah, and check that the two match. Fixture setup
 * resets the AudService singleton and Synchronizer. It also hooks NotificationEngine so that
 * global-value queries get a hidden form for synchronization and a standalone flag of true. One
 * test rebuilds PublicData from its XML before reading it back, and the other reads the object
 * directly. The comparison first aligns fields that are expected to differ, then delegates to
 * GenericCompare.
 */
using System;


using BriteMex.Plugin.Aud.Logic;

using NUnit.Framework;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin;
using BCE_ActionData = IxbeVel.MeasurementMetaData.Interface.ActionData;
using System.Windows.Forms;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Immittance.Utility;

namespace BriteMex.Plugin.Aud.Logic.TestFixtures
{
    [TestFixture]
    public class AudioSessionTest
    {
        private AudService _service;

        /// <summary>
        /// Runs once for the whole fixture, so every test shares this _service and the notification
        /// hook.
        /// </summary>
        [TestFixtureSetUp]
        public void Setup()
        {
            AudService.ClearInstance();
            _service = AudService.Instance;
            Synchronizer.Nullify();

            // The handler is removed in FixtureTearDown, so the static engine does not keep
            // calling into this fixture after it ends.
            NotificationEngine.Instance.NotifyKernel += NotificationEngine_NotifyKernel;

            // Showing and then hiding the form creates its window handle, which a form needs
            // before it can marshal calls. Minimized and off the taskbar, it stays out of sight.
            _syncForm = new Form();
            _syncForm.WindowState = FormWindowState.Minimized;
            _syncForm.ShowInTaskbar = false;
            _syncForm.Show();
            _syncForm.Hide();
        }

        [TestFixtureTearDown]
        public void FixtureTearDown()
        {
            NotificationEngine.Instance.NotifyKernel -= NotificationEngine_NotifyKernel;
            if (_syncForm != null)
            {
                _syncForm.Dispose();
            }
            _syncForm = null;
        }

        [TearDown]
        public void Teardown()
        {
            _service.Dispose();
        }

        private Form _syncForm;
        /// <summary>
        /// Answers only GetGlobalValueNotification; any other notification, or any other key, is
        /// left untouched.
        /// </summary>
        private void NotificationEngine_NotifyKernel(object sender, NotificationEventArgs e)
        {

            GetGlobalValueNotification notif = e.Notification as GetGlobalValueNotification;

            if (notif == null) return;

            if (notif.Key == GlobalValue.FormForSynchronize)
            {
                notif.Value = _syncForm;
            }
            else if (notif.Key == GlobalValue.IsStandalone)
            {
                notif.Value = true;
            }
        }

        [Test]
        public void ToFromNoah()
        {
            // The stub resolver must be set before the measurement and the conversions resolve
            // their dependencies.
            DiContainerClass.SetResolver(new DiResolverStub());

            DeviceInfo dInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            ToneAudiogramSortedList tonalAudiograms = new ToneAudiogramSortedList()
                                                    {
                                                    };
            SpeechMeasurementAll speechMeasurements = new SpeechMeasurementAll(dInfo);

            AudioMeasurement audioMeasurement = new AudioMeasurement(CreateActionData(), dInfo, tonalAudiograms, speechMeasurements, null);
                                      
            DataFiller filler = new DataFiller();
            // DataFiller populates the empty audiograms and speech data so that the round trip has
            // content to compare.
            filler.FillMeasurement(audioMeasurement);

            BCE_ActionData ad = CreateActionData();
            NoahAction noahAction = _service.ToNoah(new Action(ad, audioMeasurement, 200));

            Assert.IsNotNull(noahAction);

            // Replaces the in-memory session object with an XmlMeasurementData built from its
            // XmlData, so FromNoah must parse the XML form. The cast throws if ToNoah returns any
            // other PublicData type.
            noahAction.PublicData = new IxbeVel.XmlActionSerializer.Interface.XmlMeasurementData(((BriteMex.Data.Audiogram.Aud200_13.TAudioSession)noahAction.PublicData).XmlData);

            AudioMeasurement result = (AudioMeasurement)_service.FromNoah(noahAction).MeasurementData;

            Assert.IsTrue(GenericCompareIgnoreSomeData(audioMeasurement, result));
        }

        [Test]
        public void ToFromNoahWithoutConversionToXml()
        {
            DiContainerClass.SetResolver(new DiResolverStub());

            DeviceInfo dInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            ToneAudiogramSortedList tonalAudiograms = new ToneAudiogramSortedList()
            {
            };
            SpeechMeasurementAll speechMeasurements = new SpeechMeasurementAll(dInfo);

            AudioMeasurement audioMeasurement = new AudioMeasurement(CreateActionData(), dInfo, tonalAudiograms, speechMeasurements, null);

            DataFiller filler = new DataFiller();
            filler.FillMeasurement(audioMeasurement);

            BCE_ActionData ad = CreateActionData();
            NoahAction noahAction = _service.ToNoah(new Action(ad, audioMeasurement, 200));

            Assert.IsNotNull(noahAction);

            AudioMeasurement result = (AudioMeasurement)_service.FromNoah(noahAction).MeasurementData;

            Assert.IsTrue(GenericCompareIgnoreSomeData(audioMeasurement, result));
        }

        private static BCE_ActionData CreateActionData()
        {
            // DateTime.Now is read on each call, so the two ActionData objects built per test
            // carry slightly different times. The one-second tolerance in the comparison absorbs
            // that difference.
            return new BCE_ActionData(
                new ActionId(DataType.AudioGram),
                DateTime.Now,
                200,
                3,
                9651,
                1,
                DateTime.Now,
                "Test",
                new Actions()
                );
        }

        /// <summary>
        /// Mutates both arguments before comparing. Fields that the round trip does not preserve
        /// are copied across: ActionDate and FormatExt from a to b, and MachineName, the ABLB and
        /// MLD TestMode and TransDescr, and each point's MaskingWarning from b to a. The point loop
        /// assumes b has at least as many audiograms and points as a; otherwise it throws an index
        /// error.
        /// </summary>
        private bool GenericCompareIgnoreSomeData(AudioMeasurement a, AudioMeasurement b)
        {
            b.ActionDate = a.ActionDate;
            b.ActionData.FormatExt = a.ActionData.FormatExt;
            a.MachineName = b.MachineName;
            a.ABLBAudiogram.MeasCond.TestMode = b.ABLBAudiogram.MeasCond.TestMode;
            a.ABLBAudiogram.MeasCond.TransDescr = b.ABLBAudiogram.MeasCond.TransDescr;
            a.MLDAudiogram.MeasCond.TestMode = b.MLDAudiogram.MeasCond.TestMode;
            a.MLDAudiogram.MeasCond.TransDescr = b.MLDAudiogram.MeasCond.TransDescr;
            for (int i = 0; i < a.Tone.AudiogramList.Count; i++)
            {
                for (int j = 0; j < a.Tone.AudiogramList[i].Curve.Count; j++) 
                {
                    ((TonePoint)a.Tone.AudiogramList[i].Curve[j]).MaskingWarning = b.Tone.AudiogramList[i].Curve[j].MaskingWarning;
                }
            }
            // Times on b that are at most one second after a's are snapped to a's value; any other
            // difference still fails the comparison.
            b.AudiometricProperty.DateTestPerformed = GetFirstIfInRangeof1Sec(a.AudiometricProperty.DateTestPerformed, b.AudiometricProperty.DateTestPerformed);
            b.ActionData.ActionGroup = GetFirstIfInRangeof1Sec(a.ActionData.ActionGroup, b.ActionData.ActionGroup);
            b.ActionData.LastModifiedDate = GetFirstIfInRangeof1Sec(a.ActionData.LastModifiedDate, b.ActionData.LastModifiedDate);

            {
                return GenericCompare.Compare(a, b);
            }
        }

        /// <summary>
        /// Tolerance is one-sided and inclusive. For example, b = a + 0.8 s returns a, while b = a
        /// − 0.1 s or b = a + 1.2 s returns b unchanged.
        /// </summary>
        private DateTime GetFirstIfInRangeof1Sec(DateTime a, DateTime b)
        {
            DateTime t = a;
            t = t.AddSeconds(1);
            if (b >= a && b <= t) return a;
            return b;
        }
    }
}
