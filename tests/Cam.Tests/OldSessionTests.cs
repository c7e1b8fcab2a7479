/*
 * Tests reading a session of the old camera software through `CamPlugin.FromNoah`: an action of
 * the old-data module whose `OldOTOcamData` points at a folder of picture files. The test writes
 * two bitmaps with a white frame into a fresh temporary folder, converts the action, and checks
 * the resulting `VideoOtoscopyData`. The folder is deleted in `finally` even when an assert fails.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using BriteMex.Data.VideoOtoscopy_0;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam;
using BriteMex.Plugin.Cam.Common;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Cam.Tests
{
    /// <summary>
    /// A session of the old camera software (VideoOtoscopy_0: the folder of its pictures) read through
    /// the plug-in: the blank border the old software saved is cut away.
    /// </summary>
    [TestFixture]
    public class OldSessionTests
    {
        /// <summary>
        /// Saved as BMP so the pixels read back exactly. The 10-pixel white frame on every side is
        /// what the reader must cut away: 60 − 2 × 10 = 40.
        /// </summary>
        static void SavePicture(string file)
        {
            // 60x60 white with a dark 40x40 picture from (10, 10).
            using (var bitmap = new Bitmap(60, 60))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.FillRectangle(Brushes.DarkRed, 10, 10, 40, 40);
                }
                bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        [Test]
        public void AnOldSessionsPicturesAreReadWithoutTheirBlankBorder()
        {
            // A random 8-character suffix keeps runs from sharing a folder.
            string folder = Path.Combine(Path.GetTempPath(), "CamTests" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            try
            {
                // The file names end in L and R. The sides come back as Left then Right, in file
                // order.
                SavePicture(Path.Combine(folder, "001L.bmp"));
                SavePicture(Path.Combine(folder, "002R.bmp"));
                var time = new DateTime(2009, 3, 2, 9, 0, 0);
                var actionData = new ActionData(new ActionId(DataType.UniversalFileExtension, time), time, 0, 0, OldOTOcamData.OldOTOcamDataModuleShortId, 0, time, "", null);

                // The session takes the action's time as its `DateTime`, as the next assert
                // checks.
                IAction action = new CamPlugin().FromNoah(new NoahAction(actionData, new OldOTOcamData {Path = folder}));

                var data = (VideoOtoscopyData) action.MeasurementData;
                Assert.AreEqual(time, data.DateTime);
                CollectionAssert.AreEqual(new[] {EarStates.Left, EarStates.Right}, data.VideoOtoscopyDataImages.Select(image => image.Side));
                using (var picture = Image.FromStream(new MemoryStream(data.VideoOtoscopyDataImages[0].Image)))
                {
                    // 40 × 40 is the dark square alone, so the white frame has been removed on
                    // every side.
                    Assert.AreEqual(new Size(40, 40), picture.Size);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
