/*
 * Builds JPEG metadata with EXIF tags and saves an Image's bitmap with it to a file the user
 * chooses. The tags hold the capture and modify times, the image size, a fixed software string and
 * the video device. ExportToFile checks the source, and ExportToFile_Worker asks for a file name.
 * It then re-creates the frame with the metadata from GetJpgExifFrom and writes it with a JPEG
 * encoder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    public class JpgExif : BitmapMetadata
    {
        enum TagId
        {
            ImageWidth       = 0x0100,
            ImageHeight      = 0x0101,
            Make             = 0x010f,
            Model            = 0x0110,
            Software         = 0x0131,
            ModifyDate       = 0x0132,
            DateTimeOriginal = 0x9003,
            DateTimeDigitized= 0x9004,
        }

        public JpgExif(): base("jpg") { }

        static string Id2QueryString(TagId id)
        {
            // Builds a WIC metadata query path; for example, DateTimeOriginal (0x9003) becomes
            // /app1/ifd/exif:{uint=36867}.
            return "/app1/ifd/exif:{uint=" + (int)id + "}";
        }

        void SetExifQuery(TagId id, object o)
        {
            SetQuery(Id2QueryString(id), o);
        }

        void SetExifQuery(TagId id, DateTime d)
        {
            var text = GetExifStringFrom(d);

            SetQuery(Id2QueryString(id), text);
        }

        object GetExifQuery(TagId id)
        {
            return GetQuery(Id2QueryString(id));
        }

        internal static JpgExif GetJpgExifFrom(Image image, PictureState pictureState, DateTime modifyTime)
        {
            var exif = new JpgExif();

            // Original and digitized times both come from the picture state's Id, and only
            // ModifyDate uses modifyTime. Because these values are already strings, the object
            // overload stores them unchanged.
            var dateString      = GetExifStringFrom(pictureState.Id);
            var modifyDateString= GetExifStringFrom(modifyTime);
            exif.SetExifQuery(TagId.DateTimeOriginal,  dateString);
            exif.SetExifQuery(TagId.DateTimeDigitized, dateString);
            exif.SetExifQuery(TagId.ModifyDate , modifyDateString);

            // Source.Width and Height are doubles in device-independent units and are stored as
            // such.
            exif.SetExifQuery(TagId.ImageWidth , image.Source.Width);
            exif.SetExifQuery(TagId.ImageHeight, image.Source.Height);
            exif.SetExifQuery(TagId.Software, "Contoso Audiology - Otoscopy Workbench - Video Otoscopy module");
            // The model tag is written only when a video device is recorded.
            if (pictureState.VideoDevice != null) { exif.SetExifQuery(TagId.Model, pictureState.VideoDevice); }

            return exif;
        }

        static string GetExifStringFrom(DateTime dateTime)
        {
            var culture = CultureInfo.InvariantCulture;
            // The quoted colons and space keep the output independent of culture separators, and
            // HH gives a 24-hour clock.
            return dateTime.ToString("yyyy':'MM':'dd' 'HH':'mm':'ss", culture);
        }

        internal static void ExportToFile(Image image, PictureState pictureState, DateTime modifyTime)
        {
            // Both guards log through WriteErrorAndFail and write no file.
            if (image.Source == null)
            {
                OdsTrace.Instance.WriteErrorAndFail("JpegExif.ExportToFileMarkers says: image.Source is null!");
                return;
            }
            if (!(image.Source is BitmapSource))
            {
                OdsTrace.Instance.WriteErrorAndFail("JpgExif.ExportToFileMarkers says: image.Source is not a BitmapSource!");
                return;
            }

            ExportToFile_Worker(image, pictureState, modifyTime);
        }

        static void ExportToFile_Worker(Image image, PictureState pictureState, DateTime modifyTime)
        {
            var fileName = StringUtil.GetFileName(".jpg", StringResources.JpegDescription + "|*.jpg");

            // A null file name ends the export with nothing written.
            if (fileName == null) { return; }

            var frame = BitmapFrame.Create((BitmapSource)image.Source);
            var exif  = GetJpgExifFrom(image, pictureState, modifyTime);

            BitmapEncoder encoder = new JpegBitmapEncoder();
            // The new frame keeps the source's thumbnail and color contexts but carries the EXIF
            // block as its metadata.
            encoder.Frames.Add(BitmapFrame.Create(frame, frame.Thumbnail, exif, frame.ColorContexts));

            // FileMode.Create overwrites any existing file with the same name.
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
