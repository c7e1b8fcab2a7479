using System;
using System.IO;
using System.Linq;
using System.Xml;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using static BriteMex.Plugin.Rem.Types;
using Gender = IxbeVel.MeasurementMetaData.Interface.Gender;

namespace Rem.Tests
{
    /// <summary>
    /// Job 3: RECD with a coupler, as the RECD screen drives the service interface (489): the coupler
    /// measurement page fills the service's coupler info and asks it to save the coupler curve, the
    /// measurement's stop saves the real-ear response (481 leaves the measured SPL in the live entry;
    /// the stand-in unit connects only with its licence, so that SPL is put there), the applied RECD
    /// is computed from both; the session is saved (075, 399), opened by a new start of the service
    /// (its data handler fetches the session's REM action) and both curves and the applied RECD read back.
    /// </summary>
    [TestFixture]
    public class RecdJobTests
    {
        static readonly DateTime Measured = new DateTime(2026, 12, 14, 9, 30, 0);

        /// <summary>The REM service as the plug-in creates it, with the kernel's answers: editing granted, a command run
        /// on the edited action's data, the session's REM action of the left ear handed over when asked for.</summary>
        static RemServiceInterface Start(IAction session)
        {
            ICloneable edited = null;
            var service = new RemServiceInterface(null, null, delegate(object sender, NotificationEventArgs e)
            {
                var begin = e.Notification as BeginEditingNotification;
                if (begin != null)
                {
                    edited = (ICloneable)begin.Actions[0].MeasurementData;
                    begin.Response(true);
                }
                var command = e.Notification as ICommandNotification;
                if (command != null)
                    command.Invoke(new[] { (ICloneable)edited.Clone() });
                var actions = e.Notification as GetActionListNotification;
                if (actions != null && actions.DataType == DataType.REMLeft && session != null)
                    actions.Response(new[] { session });
            }, null, null, null, null);
            service.RuntimeState.CurrentTestModality = TestModality.Recd;
            return service;
        }

        [Test]
        public void CouplerResponseAndRecdOfOneEarAreSavedAndOpenedAgain()
        {
            var service = Start(null);
            // the RECD button's pink noise comes from the REM sound library shipped with 477 (the installation folder's Pink Noise.mcf)
            Assert.AreEqual("Pink Noise.wav", service.Configuration.RecdMeasurementSettings.RecdButtonConfig[0].McfId);
            service.RecdSoundPresenterId[Ear.Left] = "1"; // the probe's calibration number, read on connecting
            var button = service.Configuration.RecdMeasurementSettings.RecdButtonConfig[0];
            button.Identifier = service.RecdSoundPresenterId; // the probe presents the RECD stimulus (as 486 sets it)

            // the coupler measurement page's result (adapter and earpiece as the service stamps them) and its save request
            var coupler = service.CouplerInfo[EarStates.Left];
            coupler.CouplerAdapter = TCouplerAdapter.caGRASFColoured;
            coupler.Earpiece = TEarpiece.epA10MS77;
            for (int i = 0; i < coupler.CouplerCurve.Length; i++)
                coupler.CouplerCurve[i] = 700 + 10 * i;
            coupler.MeasurementTime = new DateTime(2026, 12, 14, 9, 0, 0);
            service.SaveCouplerCurve(EarStates.Left);

            // the real-ear measurement with the RECD button (third-octave live entry, as Measure sets it up), stopped and saved
            service.Storage.InitLiveStorage(CurveTypes.Resolution.ThirdOctave, CurveTypes.Resolution.TwelfthOctave);
            var live = service.Storage[Ear.Left].Record[TestType.Live][0];
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
                live.Measurement[StorageCurveType.Recd161].cB[CurveTypes.FrequencytoR161(CurveTypes.R21toFrequency(point))] = 800 + 15 * (int)point;
            service.SaveMeasurement(new PlayStateInfo(PlayState.Stop, true, true, button, EarStates.Left,
                service.Configuration.RemMeasurementSettings.FittingDetails.AppliedReur, new AppliedRecdType(TAppliedRecd.MeasuredRECD), new MeasurementProperties(FittingMode.Manual)));

            // saved as a session file and opened again by a new start of the plug-in
            var saved = RemConverters.ToNoah(new BriteMex.Plugin.Rem.Data.StateStore.Action(new ActionData(new ActionId(DataType.REMLeft, Measured), Measured, 200, 8, 9651, 0, Measured, ""),
                service.Storage[Ear.Left].Record));
            NoahAction[] read;
            using (var file = new MemoryStream())
            {
                ActionListSerializer.Serialize(new[] { saved }, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), Measured, file);
                var document = new XmlDocument();
                file.Position = 0;
                document.Load(file);
                file.Position = 0;
                Actors actors;
                DateTime created;
                ActionListSerializer.Deserialize(file, document.OuterXml, out actors, out created, out read);
            }
            var reopened = Start(RemConverters.FromNoah(read.Single()));
            var opened = reopened.Storage[Ear.Left].Record;

            int f1000 = (int)CurveTypes.FrequencytoR161(1000), f4000 = (int)CurveTypes.FrequencytoR161(4000);
            Assert.AreEqual(700 + 10 * (int)CurveTypes.R21.f1000_Hz, opened[TestType.Recd][1].Measurement[StorageCurveType.MeasuredEnteredRecd].cB[f1000]);
            Assert.AreEqual(800 + 15 * (int)CurveTypes.R21.f4000_Hz, opened[TestType.Recd][0].Measurement[StorageCurveType.MeasuredEnteredRecd].cB[f4000]);
            Assert.AreEqual(TCouplerAdapter.caGRASFColoured, opened.CouplerCurveCouplerAdapter);
            // the applied RECD: real ear minus coupler
            Assert.AreEqual(TAppliedRecd.MeasuredRECD, opened.AppliedRecd.AppliedRecd);
            Assert.AreEqual(100 + 5 * (int)CurveTypes.R21.f1000_Hz, opened.AppliedRecdCurve.cB[f1000]);
        }

        // An insertion gain's fitting is given the RECD's coupler and earpiece only once the ear holds
        // both RECD curves (coupler and real ear); a coupler curve alone leaves it as it was, on either ear.
        [Test]
        public void ACouplerCurveAloneLeavesTheRightEarsFittingCouplerAsItWas()
        {
            var service = Start(null);
            service.RecdSoundPresenterId[Ear.Right] = "1";
            service.Configuration.RecdMeasurementSettings.RecdButtonConfig[0].Identifier = service.RecdSoundPresenterId;
            var fitting = new BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsNalNl2();
            var reig = new Storage.RecordEntry(0, CurveTypes.Resolution.R161, CurveTypes.Resolution.R161, Measured);
            reig.FittingDetails = fitting;
            service.Storage[Ear.Right].Record[TestType.Reig][0] = reig;

            var coupler = service.CouplerInfo[EarStates.Right];
            coupler.CouplerAdapter = TCouplerAdapter.HA2;
            coupler.Earpiece = TEarpiece.Standard;
            for (int i = 0; i < coupler.CouplerCurve.Length; i++)
                coupler.CouplerCurve[i] = 700 + 10 * i;
            coupler.MeasurementTime = new DateTime(2026, 12, 14, 9, 0, 0);
            service.SaveCouplerCurve(EarStates.Right);

            Assert.AreEqual(1, service.Storage[Ear.Right].Record[TestType.Recd].Count);
            Assert.AreEqual(NalNl2Coupler.HA1, fitting.NalNl2Coupler);
        }

        // The harmless mistake the code checks for, a missing audiogram: the aided threshold the REM
        // graphs (494) draw with the target is the session's audiogram minus the insertion-gain
        // target (484 AidedThreshold); with no audiogram the check answers no curve, so none is drawn.
        [Test]
        public void WithoutAnAudiogramTheTargetsAidedThresholdIsNotDrawn()
        {
            var record = new Storage.RecordEntry(0, CurveTypes.Resolution.R161, CurveTypes.Resolution.R161, Measured);
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
                record.Measurement[StorageCurveType.InsertionGain].cB[8 * (int)point] = 200;
            var audiogram = new AudiogramCurveSet();
            Func<Curve> aidedThreshold = () => AidedThreshold.GetCurve(audiogram, GraphType.HL, record, new FittingDetailsSettings(), null,
                StorageCurveType.InsertionGain, Ear.Left, new Curve(CurveTypes.Resolution.R21));

            Assert.IsNull(aidedThreshold());

            audiogram[AudiogramCurveType.HL].SetPoint(1000, 500);
            Assert.AreEqual(300, aidedThreshold().cB[(int)CurveTypes.R21.f1000_Hz]);
        }
    }
}
