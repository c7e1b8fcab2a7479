using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Logic.ActionHandler;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.VideoOtoscopy.PrineDex.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using MarkerSize = BriteMex.Plugin.Cam.Common.MarkerSize;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class VideoOtoscopyReportingTests
    {
        /// <summary>
        /// A picture of the left ear taken with the camera plug-in (758 data, a lettered circle marker
        /// in its drawings) reaches the report's video-otoscopy store (038, DI scan) when the store asks
        /// the kernel for its data: the picture, its comment and the marker as the report model holds it.
        /// </summary>
        [Test]
        public void ACameraPictureOfTheSessionReachesTheReportsVideoOtoscopyStore()
        {
            var measured = new DateTime(2022, 5, 6, 10, 40, 0);
            var data = new VideoOtoscopyData(9651, measured);
            data.AddOrUpdateImage(new VideoOtoscopyDataImage
            {
                Date = measured, Image = new byte[] { 1, 2, 3 }, Comment = "wax",
                Drawings = Marker.GetDrawingsFrom(new[] { new Marker(1, new Point(10, 20), MarkerSize.Big, 'A') }),
            });
            var action = new BriteMex.Plugin.Action(new ActionData(new ActionId(DataType.VideoOtoscopy_L, measured), measured, 0, 0, 9651, 6, measured, string.Empty), data);

            using (var camera = new CamPlugin())
            using (var session = new ModuleSession("IxbeVel.VideoOtoscopy.ExternalReportingDataProvider.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var consumers = session.Container.Resolve<IExternalDataConsumers>();
                // The kernel answers a consumer's request with the session's actions, each with the plug-in that
                // owns it, published as 401 NotificationEngine.UpdateExternalDataConsumers publishes them (398).
                consumers.RequestDataUpdate += (sender, e) => consumers.UpdateData(new[] { Handler.GetPublishedAction(new ActionWithOwner(action, camera)) });

                VideoOtoscopyTest restored = null;
                session.Container.Resolve<IMessenger>().Register<DataUpdatedInDataStorageCommand<VideoOtoscopyLId, DateTime, VideoOtoscopyTest>>(this, c => restored = c.DataSet);
                var storage = session.Container.Resolve<IVideoOtoscopyDataStorage<VideoOtoscopyLId>>();
                var descriptor = storage.GetDescriptors().Single();
                storage.Restore(descriptor.Value);

                Assert.AreEqual(measured, descriptor.Key);
                var image = restored.Images.Single();
                Assert.AreEqual("wax", image.Comment);
                Assert.AreEqual(new byte[] { 1, 2, 3 }, image.Image);
                var marker = image.Markers.Single();
                Assert.AreEqual('A', marker.Letter);
                Assert.AreEqual(new[] { 10.0, 20.0 }, new[] { marker.ClickPoint.X, marker.ClickPoint.Y });
                Assert.AreEqual(MarkerType.Circle, marker.MarkerType);
            }
        }
    }
}
