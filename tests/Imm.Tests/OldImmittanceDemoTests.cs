using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance;
using BriteMex.Plugin.Immittance.Data.DeviceControl;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin.Immittance.Logic;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// Job 3, the old OTOflex immittance plug-in on its demo port: the device selected, its test results
    /// (a tympanogram and a reflex threshold of the left ear) fetched with the screen's Get Test Results
    /// command, stored in the session through the logic (452), then printed by the print objects (454) as
    /// the kernel's report asks them for values. The kernel's side answers the logic's notifications as it
    /// does: the data is editable, editing is granted, a command is applied to its copy of the action.
    /// </summary>
    [TestFixture]
    public class OldImmittanceDemoTests
    {
        sealed class Kernel
        {
            internal readonly Dictionary<DataType, ICloneable> Stored = new Dictionary<DataType, ICloneable>();

            internal void Answer(object sender, BriteMex.Plugin.EventArgs<NotificationEngine.NotificationEx> e)
            {
                var notification = e.Value.Notification;
                var info = notification as GetActionInfoNotification;
                if (info != null)
                    info.Response(true, true);
                var beginEditing = notification as BeginEditingNotification;
                if (beginEditing != null)
                    beginEditing.Response(true);
                var command = notification as ICommandNotification;
                if (command != null)
                {
                    var data = new ICloneable[1];
                    command.Invoke(data);
                    Stored[command.GetDataTypeList().Single()] = data[0];
                }
            }
        }

        [Test]
        public void TheDemoDevicesTympAndReflexAreStoredAndPrinted()
        {
            // The plug-in's logic and native site as its Init joins them (its ActiveX views cannot be made
            // here); its notifications, which the plug-in hands on to the kernel as they are, answered.
            var kernel = new Kernel();
            NotificationEngine.Instance.NotifyKernel += kernel.Answer;
            try
            {
                var service = Service.Instance();
                var facade = FrameWorkFacadeAdapter.Instance();
                facade.Initialize(0, ImpLogicFactory.Instance().ImpLogicIUnknown, IntPtr.Zero, IntPtr.Zero);
                // The kernel tells the loaded plug-in the session's actors (ActorsChanged).
                service.Actors = new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown));
                // The Tymp test modality shown (the plug-in active), connect pressed, the demo device selected.
                service.ActivePlugin = true;
                service.ConnectionState = ConnectionStates.Connected;
                var controller = new DeviceController();
                controller.Select(controller.SelectedDevice);
                Assert.AreEqual("DEMO", controller.SelectedDevice.ComPort);
                facade.SetActiveEar(MSSCommon.TEarSelection.TE_LEFT);

                new GetTestResults(null).Execute();

                var stored = (BriteMex.Data.Impedance100_2_XPort.TImpedanceSession)kernel.Stored[DataType.ImpedanceLeft];
                Assert.AreEqual(1, stored.TympTest.Count);
                Assert.AreEqual(1, stored.ReflexTest.Count);
                // The report asks the plug-in for its actions (GetActionsForPrinting) and the print objects'
                // value provider for each key, loading it by name as the kernel's report does.
                var actions = service.GetActionsForPrint();
                var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Immittance.UI.PrintObjects.dll"));
                var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Immittance.UI.PrintObjects.KeyValueProvider");
                provider.Data = actions;
                Func<string, string> value = key => provider.GetValue(new[,] { { "Key", key } });

                Assert.AreEqual("226", value("TY_ProbeTone1Left"));
                StringAssert.IsMatch(@"^-?\d+$", value("TY_Tpp1Left"));
                StringAssert.IsMatch(@"^\d+[.,]\d\d$", value("TY_Ecv1Left"));
                Assert.AreEqual("85", value("RT_Ipsi1000Left"));
                Assert.AreEqual("", value("TY_Tpp1Right"));
            }
            finally
            {
                NotificationEngine.Instance.NotifyKernel -= kernel.Answer;
                Service.Dispose();
            }
        }

        /// <summary>
        /// The related audiogram as the plug-in's native site gets it (SetRelatedAudiogram converts it
        /// to a local record) is read back from that record as the same audiogram.
        /// </summary>
        [Test]
        public void TheRelatedAudiogramsRecordIsReadBackAsTheAudiogram()
        {
            var day = new DateTime(2026, 3, 2);
            var audiogram = new BriteMex.Data.Audiogram.Aud200_2.TAudioSession { SimpleWeber = BriteMex.Data.Audiogram.Aud200_2.WeberResult.BothLeft };
            var record = new BriteMex.Plugin.Immittance.Data.LocalModuleServerAction();
            BriteMex.Plugin.Immittance.Data.AudiogramAction.ConvertActionFromManaged2UnManaged(
                new BriteMex.Plugin.Immittance.Data.AudiogramAction(new ActionData(new ActionId(DataType.AudiogramAction200, day), day, 200, 2, 9651, 0, day, ""), audiogram), record);

            var action = BriteMex.Plugin.Immittance.Data.AudiogramAction.ConvertActionFromUnManaged2Managed(record);

            Assert.IsInstanceOf<BriteMex.Plugin.Immittance.Data.AudiogramAction>(action);
            var read = (BriteMex.Data.Audiogram.Aud200_2.TAudioSession)((PluginMeasurementData)action.MeasurementData).Cloneable;
            Assert.AreEqual(BriteMex.Data.Audiogram.Aud200_2.WeberResult.BothLeft, read.SimpleWeber);
        }

        /// <summary>
        /// A report with both ears' tymps measured on different days: once both ears' values have
        /// been printed, each ear's date key gives that ear's date and the combined key the earlier.
        /// </summary>
        [Test]
        public void TheDateKeysGiveEachEarsOwnDateAndTheEarlierForBothEars()
        {
            var left = new DateTime(2026, 3, 2);
            var right = new DateTime(2026, 5, 7);
            Func<DataType, DateTime, IAction> action = (type, day) =>
            {
                var session = new BriteMex.Data.Impedance100_2_XPort.TImpedanceSession();
                session.TympTest[0].MeasCond.ProbeFreq = 226;
                session.TympTest[0].MeasInfo.TestID = 1;
                session.TympTest[0].MeasInfo.TimeStamp.DateAndTime = day;
                return new BriteMex.Plugin.Immittance.Data.ImpedanceAction(new ActionData(new ActionId(type, day), day, 100, 2, 0, 0, day, ""), session);
            };
            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Immittance.UI.PrintObjects.dll"));
            var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Immittance.UI.PrintObjects.KeyValueProvider");
            provider.Data = new[] { action(DataType.ImpedanceLeft, left), action(DataType.ImpedanceRight, right) };
            Func<string, string> value = key => provider.GetValue(new[,] { { "Key", key } });

            value("TY_ProbeTone1Left");
            value("TY_ProbeTone1Right");

            Assert.AreEqual(left.ToShortDateString(), value("TY_ActionDateLeft"));
            Assert.AreEqual(right.ToShortDateString(), value("TY_ActionDateRight"));
            Assert.AreEqual(left.ToShortDateString(), value("TY_ActionDate"));
        }
    }
}
