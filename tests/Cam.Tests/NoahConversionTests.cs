/*
 * Tests `CamPlugin.ToNoah` and `CamPlugin.FromNoah`, the conversion between a plug-in action
 * holding `VideoOtoscopyData` and the `NoahAction` form the kernel stores. One picture with a
 * comment, a marker and a side is converted out and back, and each field is compared. The same
 * stored record is then given to a separate report parser to check that it reads the marker the
 * same way. A second test shows that `ToNoah` refuses an action whose data type is not video
 * otoscopy, even when the data object is.
 */
using System;
using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Action = BriteMex.Plugin.Action;
using NoahVideoOtoscopy = BriteMex.Data.VideoOtoscopy_0_0.VideoOtoscopy;
using NoahVideoOtoscopyXml = BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopy;

namespace Cam.Tests
{
    /// <summary>
    /// The plug-in's conversion of a video otoscopy action to the Noah form the kernel stores, and back.
    /// </summary>
    [TestFixture]
    public class NoahConversionTests
    {
        [Test]
        public void APictureWithCommentAndMarkersGoesToNoahAndBackAndToTheReportReader()
        {
            var plugin = new CamPlugin();
            var actionTime = new DateTime(2020, 5, 4, 10, 30, 0);
            var captured = new DateTime(2020, 5, 4, 10, 31, 7);
            var data = new VideoOtoscopyData(9651, actionTime);
            data.VideoOtoscopyDataImages.Add(new VideoOtoscopyDataImage("OTOcam 300")
                {
                    Date = captured,
                    Image = new byte[] {0xFF, 0xD8, 0x01, 0x02, 0xFF, 0xD9},
                    Comment = "Perforation anterior-inferior",
                    Drawings = Marker.GetDrawingsFrom(new[] {new Marker(1, new System.Windows.Point(320.5, 200), MarkerSize.Medium, 'A')}),
                    Side = EarStates.Left
                });
            // The action's data type, here the left-ear video otoscopy type, is what `ToNoah`
            // checks; the `VideoOtoscopyData` object alone does not decide it.
            var actionData = new ActionData(new ActionId(DataType.VideoOtoscopy_L, actionTime), actionTime, 0, 0, 9651, 6, DateTime.Now, "", null);

            NoahAction noahAction = plugin.ToNoah(new Action(actionData, data));

            Assert.AreEqual(DataType.VideoOtoscopy_L, noahAction.ActionData.ActionId.DataType);
            Assert.AreEqual(actionTime, noahAction.ActionData.ActionId.DateTime);
            // `PublicData` holds the converted record, which the report parser below reads.
            Assert.IsInstanceOf<NoahVideoOtoscopy>(noahAction.PublicData);

            // `FromNoah` rebuilds the plug-in's data from the stored record alone. Every assert
            // below checks a field that must survive the conversion.
            var back = (VideoOtoscopyData) plugin.FromNoah(noahAction).MeasurementData;

            Assert.AreEqual(actionTime, back.DateTime);
            var image = back.VideoOtoscopyDataImages.Single();
            Assert.AreEqual(captured, image.Date);
            Assert.AreEqual(EarStates.Left, image.Side);
            Assert.AreEqual("Perforation anterior-inferior", image.Comment);
            CollectionAssert.AreEqual(data.VideoOtoscopyDataImages[0].Image, image.Image);
            // Markers travel inside `Drawings`: `GetDrawingsFrom` packs them and `GetMarkersFrom`
            // unpacks them, so the centre and letter must come back unchanged.
            var marker = Marker.GetMarkersFrom(image.Drawings).Single();
            Assert.AreEqual(new System.Windows.Point(320.5, 200), marker.Center);
            Assert.AreEqual('A', marker.Letter);

            // The video-otoscopy report reader (371) reads the same Noah record's markers.
            var reportImage = new IxbeVel.VideoOtoscopy.PrineDex.VideoOtoscopyParser((NoahVideoOtoscopyXml) (NoahVideoOtoscopy) noahAction.PublicData)
                .ParseVideoOtoscopyTest().Images.Single();
            // The parser has its own marker type and its own `MarkerSize` enum. The marker's first
            // constructor argument comes back as `Id`, and `Medium` must map to that enum's
            // `Medium`.
            var reportMarker = reportImage.Markers.Single();
            Assert.AreEqual(1, reportMarker.Id);
            Assert.AreEqual('A', reportMarker.Letter);
            Assert.AreEqual(320.5, reportMarker.ClickPoint.X);
            Assert.AreEqual(IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.MarkerSize.Medium, reportMarker.MarkerSize);
        }

        [Test]
        public void OnlyVideoOtoscopyActionsGoToNoah()
        {
            var plugin = new CamPlugin();
            var actionData = new ActionData(new ActionId(DataType.Audiogram, DateTime.Now), DateTime.Now, 0, 0, 9651, 6, DateTime.Now, "", null);
            // An `Audiogram` action with video otoscopy data gives null, not an exception, so
            // callers must check the result.
            Assert.IsNull(plugin.ToNoah(new Action(actionData, new VideoOtoscopyData(9651, DateTime.Now))));
        }
    }
}
