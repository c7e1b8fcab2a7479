using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic.Configuration;
using NoahVideoOtoscopy = BriteMex.Data.VideoOtoscopy_0_0.VideoOtoscopy;
using NoahVideoOtoscopyImage = BriteMex.Data.VideoOtoscopy_0_0.VideoOtoscopyImage;

namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// Converts the video otoscopy data to and from its Noah form (VideoOtoscopy_0_0), and reads
    /// the pictures of a session of the old camera software (VideoOtoscopy_0) from its folder.
    /// </summary>
    public static class VideoOtoscopyDataConverter
    {
        private static readonly string[] OldPictureExtensions = {".jpg", ".jpeg", ".bmp", ".png"};

        /// <summary>
        /// The Noah form holds one ear per action, so the side of every image is the action's ear.
        /// </summary>
        public static VideoOtoscopyData FromNoah(ActionData actionData, NoahVideoOtoscopy videoOtoscopy)
        {
            EarStates side = actionData.ActionId.DataType == DataType.VideoOTOSkopie_Links ? EarStates.Left : EarStates.Right;
            var videoOtoscopyData = new VideoOtoscopyData(actionData.ModuleId, actionData.ActionId.DateTime);
            for (int i = 0; i < videoOtoscopy.Images.Count; i++)
            {
                NoahVideoOtoscopyImage noahImage = videoOtoscopy.Images[i];
                videoOtoscopyData.VideoOtoscopyDataImages.Add(new VideoOtoscopyDataImage
                    {
                        Date = noahImage.Date,
                        Image = noahImage.Image.ToArray(),
                        Comment = noahImage.Comment,
                        Drawings = noahImage.Drawings,
                        Side = side
                    });
            }
            return videoOtoscopyData;
        }

        public static NoahVideoOtoscopy ToNoah(VideoOtoscopyData videoOtoscopyData)
        {
            var videoOtoscopy = new NoahVideoOtoscopy();
            foreach (VideoOtoscopyDataImage image in videoOtoscopyData.VideoOtoscopyDataImages)
            {
                var noahImage = new NoahVideoOtoscopyImage
                    {
                        Comment = image.Comment,
                        Drawings = image.Drawings,
                        Date = image.Date
                    };
                noahImage.Image.FromArray(image.Image ?? new byte[0]);
                videoOtoscopy.Images.Add(noahImage);
            }
            return videoOtoscopy;
        }

        /// <summary>
        /// The pictures of an old session, read from its folder (a relative path lies under the
        /// configured ImagePathToV3). The old software saved them with a blank border, which is
        /// cut away as measured on the first picture. A picture's ear is the last letter of its
        /// file name (L or R); its date the file's time. A missing folder gives empty data.
        /// </summary>
        public static VideoOtoscopyData CreateFrom(string path, DateTime dateTime)
        {
            var videoOtoscopyData = new VideoOtoscopyData(OldOTOcamModuleId, dateTime);
            string folder = string.IsNullOrEmpty(path) ? path : Path.Combine(Config.Instance.PluginConfiguration.ImagePathToV3, path.Trim());
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                OdsTrace.Instance.WriteWarning("VideoOtoscopyDataConverter.CreateFrom says: no session folder " + folder);
                return videoOtoscopyData;
            }

            OldPictureSize oldPictureSize = null;
            var dates = new HashSet<DateTime>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                if (!OldPictureExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
                    continue;
                EarStates side = GetSideFromFileName(file);
                if (side == EarStates.Undefined)
                {
                    OdsTrace.Instance.WriteWarning("VideoOtoscopyDataConverter.CreateFrom says: no ear in the name of " + file);
                    continue;
                }

                byte[] bytes;
                using (var bitmap = new Bitmap(file))
                {
                    if (oldPictureSize == null)
                        oldPictureSize = BitmapAnalyzer.GetOldPictureSize(bitmap);
                    using (Image clipped = BitmapAnalyzer.GetImageWithoutBlanks(bitmap, oldPictureSize))
                    using (var stream = new MemoryStream())
                    {
                        clipped.Save(stream, ImageFormat.Jpeg);
                        bytes = stream.ToArray();
                    }
                }

                // The date is the image's id, so two files of the same time are told apart.
                DateTime date = File.GetLastWriteTime(file);
                while (!dates.Add(date))
                    date = date.AddMilliseconds(1);

                videoOtoscopyData.VideoOtoscopyDataImages.Add(new VideoOtoscopyDataImage
                    {
                        Date = date,
                        Image = bytes,
                        Side = side
                    });
            }
            return videoOtoscopyData;
        }

        private const int OldOTOcamModuleId = BriteMex.Data.VideoOtoscopy_0.OldOTOcamData.OldOTOcamDataModuleShortId;

        private static EarStates GetSideFromFileName(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file).ToUpperInvariant();
            if (name.EndsWith("L"))
                return EarStates.Left;
            if (name.EndsWith("R"))
                return EarStates.Right;
            return EarStates.Undefined;
        }
    }
}
