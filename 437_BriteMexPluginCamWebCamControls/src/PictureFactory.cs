/*
 * Converts between stored VideoOtoscopyDataImage records, which hold JPEG bytes, side, dates,
 * drawings and a comment, and WPF Image and PictureControlSmall objects. Reading a record decodes
 * its bytes, parses its drawings into markers and wraps both in a new control with a PictureState.
 * Writing a record encodes an Image back to JPEG. The byte helpers with markers build a new,
 * temporary control for each call only to render it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BriteMex.Plugin.Cam.Common;

namespace BriteMex.Plugin.Cam.WebCamControls
{

    public static class PictureFactory
    {
        public static VideoOtoscopyDataImage CreateVideoOtoscopyDataImageFrom(Image image, EarStates side, 
                string videoDevice = null, DateTime modifyTime = new DateTime())
        {
            // Date is taken from the clock at call time, not from the image. When modifyTime is
            // left out it is default(DateTime).
            var picture = new VideoOtoscopyDataImage(videoDevice)
                              {
                                  Date = DateTime.Now, 
                                  Image = GetBytesFromImage(image), 
                                  Side = side,
                                  ModifyTime = modifyTime
                              };
            return picture;
        }

        private static PictureControlSmall CreatePictureControlFrom(Image image, List<Marker> markers, 
                                                                    EarStates earSide, DateTime dateTime, 
                                                                    string comments = null, string videoDevice = null, 
                                                                    DateTime modifyTime = new DateTime())
        {
            var pictureControl = new PictureControlSmall {Picture = image};

            // The control is passed into the PictureState constructor and then given that state,
            // which fills its labels and starts tracking the info symbol.
            pictureControl.PictureState = new PictureState(pictureControl, earSide, dateTime, markers, videoDevice, modifyTime)
                                                      {
                                                          Comments = comments
                                                      };
            return pictureControl;
        }

        internal static PictureControlSmall CreatePictureControlFrom(VideoOtoscopyDataImage voDataImage)
        {
            Image image = GetImageFromBytes(voDataImage.Image);
            List<Marker> markers = Marker.GetMarkersFrom(voDataImage.Drawings);
            return CreatePictureControlFrom(
                image, markers, voDataImage.Side, voDataImage.Date, voDataImage.Comment, voDataImage.VideoDevice, voDataImage.ModifyTime);
        }

        internal static byte[] GetBytesFromImage(Image image)
        {
            // Requires image.Source to be a BitmapSource. Each call encodes as JPEG again, so
            // repeated round trips lose quality.
            var frame = BitmapFrame.Create((BitmapSource) image.Source);

            BitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(frame);
            byte[] bytes;

            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                bytes = memoryStream.ToArray();
            }

            return bytes;
        }

        public static byte[] GetBytesWithMarkersFrom(VideoOtoscopyDataImage voDataImage)
        {
            // Builds a control that is not placed in any window, purely to render the markers onto
            // the image bytes.
            return GetBytesFromImage(CreatePictureControlFrom(voDataImage).GetImageWithMarkers());
        }

        public static byte[] GetBytesWithMarkersAndTimestampFrom(VideoOtoscopyDataImage voDataImage)
        {
            return GetBytesFromImage(CreatePictureControlFrom(voDataImage).GetImageWithMarkersAndTimestamp());
        }

        internal static Image GetImageFromBytes(byte[] bytes)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The MemoryStream is not disposed, so it stays readable by the BitmapImage, which
            // under its default cache option may read the stream after EndInit.
            bitmapImage.StreamSource = new MemoryStream(bytes);
            bitmapImage.EndInit();

            return new Image {Source = bitmapImage};
        }
    }
   
}
