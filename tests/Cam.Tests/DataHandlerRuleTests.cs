/*
 * Tests that drive the plug-in's singleton `DataHandler` against a fake kernel that answers the
 * notifications `CamPlugin` raises through `SendNotification`. Each test creates a `CamPlugin`,
 * attaches a handler, calls the data handler, and detaches the handler in `finally`. Detaching
 * matters because `DataHandler.Instance` outlives a single test, so a handler left attached would
 * answer notifications in later tests. The first test also ends editing on both ears in `finally`,
 * so the next test does not start in an editing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Cam.Tests
{
    /// <summary>
    /// Storing a captured picture through the plug-in's data handler, with the kernel answering
    /// the plug-in's notifications as it does (or not answering, which counts as write protected).
    /// </summary>
    [TestFixture]
    public class DataHandlerRuleTests
    {
        /// <summary>
        /// The kernel's side of the notifications: the data is editable, editing is granted, and
        /// a change is applied to the kernel's copy of the action.
        /// </summary>
        sealed class Kernel
        {
            /// <summary>
            /// The kernel's copy of each action, keyed by data type. An entry is created only when
            /// a command for that type arrives, so a missing key proves no change was sent for that
            /// ear.
            /// </summary>
            internal readonly Dictionary<DataType, VideoOtoscopyData> Stored = new Dictionary<DataType, VideoOtoscopyData>();

            /// <summary>
            /// Answers every notification type it recognises and ignores the rest. A command is
            /// applied to the object in `Stored`, so the tests read the result there and not from
            /// the plug-in.
            /// </summary>
            internal void Answer(object sender, NotificationEventArgs e)
            {
                var info = e.Notification as GetActionInfoNotification;
                if (info != null)
                    info.Response(true, true);
                var beginEditing = e.Notification as BeginEditingNotification;
                if (beginEditing != null)
                    beginEditing.Response(true);
                var endEditing = e.Notification as EndEditingNotification;
                if (endEditing != null)
                    endEditing.Response(true);
                var command = e.Notification as ICommandNotification;
                if (command != null)
                {
                    // `Single` throws unless the command names exactly one data type, which keeps
                    // each change tied to one ear's action.
                    DataType dataType = command.GetDataTypeList().Single();
                    if (!Stored.ContainsKey(dataType))
                        Stored[dataType] = new VideoOtoscopyData(0, DateTime.MinValue);
                    // On the first command for a type, a blank `VideoOtoscopyData` with time
                    // `DateTime.MinValue` is stored. The command then receives that same object,
                    // so its changes stay in `Stored` for later commands and assertions.
                    command.Invoke(new ICloneable[] {Stored[dataType]});
                }
            }
        }

        static VideoOtoscopyDataImage Picture(EarStates side)
        {
            // A small byte array is enough as image content; only `Side` and the missing `Date`
            // are checked.
            return new VideoOtoscopyDataImage("OTOcam 300") {Image = new byte[] {0xFF, 0xD8, 0xFF, 0xD9}, Side = side};
        }

        [Test]
        public void ACapturedPictureIsStoredInTheActionOfItsEar()
        {
            var plugin = new CamPlugin();
            var kernel = new Kernel();
            plugin.SendNotification += kernel.Answer;
            try
            {
                DataHandler.Instance.CreateNewAction(EarStates.LR);

                // The store succeeds only because `Kernel.Answer` grants action info, begin
                // editing and end editing. The change then arrives as one command for the right
                // ear's data type.
                Assert.AreEqual(Result.Ok, DataHandler.Instance.StoreImageOrChange(Picture(EarStates.Right), "Take picture"));

                VideoOtoscopyDataImage stored = kernel.Stored[DataType.VideoOtoscopy_R].VideoOtoscopyDataImages.Single();
                Assert.AreEqual(EarStates.Right, stored.Side);
                Assert.AreNotEqual(default(DateTime), stored.Date, "an undated picture gets the time it is stored");
                Assert.IsFalse(kernel.Stored.ContainsKey(DataType.VideoOtoscopy_L));
                // Editing stays on after the store, which is why `finally` has to call
                // `EditingEnded`.
                Assert.IsTrue(DataHandler.Instance.IsEditing(EarStates.R));
                Assert.AreEqual(1, DataHandler.Instance.QueryImages(image => image.Side == EarStates.Right).Count());
            }
            finally
            {
                plugin.SendNotification -= kernel.Answer;
                // Both ear types are released because the action was created for `LR`, whatever
                // the test stored.
                DataHandler.Instance.EditingEnded(new[] {DataType.VideoOtoscopy_L, DataType.VideoOtoscopy_R});
            }
        }

        [Test]
        public void WithoutTheKernelsAnswerTheDataIsWriteProtectedAndNothingIsStored()
        {
            // The plug-in gets no handler, so no notification is answered. The data handler reads
            // that as write-protected data.
            new CamPlugin();
            int warnings = 0;
            System.Action warn = () => warnings++;
            DataHandler.Instance.UserTryingToEditOldData += warn;
            try
            {
                // `Cancel` is returned and, as the asserts below check, `UserTryingToEditOldData`
                // fires exactly once and editing does not start.
                Assert.AreEqual(Result.Cancel, DataHandler.Instance.StoreImageOrChange(Picture(EarStates.Left), "Take picture"));
            }
            finally
            {
                DataHandler.Instance.UserTryingToEditOldData -= warn;
            }

            Assert.AreEqual(1, warnings);
            Assert.IsFalse(DataHandler.Instance.IsEditing(EarStates.L));
        }

        /// <summary>
        /// Answers only the action-list request for `UniversalFileExtension`, with one action of
        /// the old-data module whose measurement data is null. All other notifications go
        /// unanswered.
        /// </summary>
        static void AnswerWithAnOldSessionWithoutData(object sender, NotificationEventArgs e)
        {
            var list = e.Notification as GetActionListNotification;
            if (list == null || list.DataType != DataType.UniversalFileExtension)
                return;
            var time = new DateTime(2009, 3, 2, 9, 0, 0);
            var actionData = new ActionData(new ActionId(DataType.UniversalFileExtension, time), time, 0, 0, BriteMex.Data.VideoOtoscopy_0.OldOTOcamData.OldOTOcamDataModuleShortId, 0, time, "", null);
            list.Response(new IAction[] {new BriteMex.Plugin.Action(actionData, null)});
        }

        [Test]
        public void AnOldSessionWithoutDataCountsAsNoSession()
        {
            var plugin = new CamPlugin();
            plugin.SendNotification += AnswerWithAnOldSessionWithoutData;
            try
            {
                // `GetActionsFromKernel` returns false here, so an old-module action without data
                // does not count as a session.
                Assert.IsFalse(DataHandler.Instance.GetActionsFromKernel());
            }
            finally
            {
                plugin.SendNotification -= AnswerWithAnOldSessionWithoutData;
            }
        }
    }
}
