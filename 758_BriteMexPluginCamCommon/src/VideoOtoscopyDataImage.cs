using System;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// One captured still image of one ear: the JPEG bytes, its capture date (the image's id), its
    /// comment and markers (Drawings), and the video device it came from.
    /// </summary>
    [Serializable]
    public sealed class VideoOtoscopyDataImage : ICloneable
    {
        public VideoOtoscopyDataImage()
            : this(null)
        {
        }

        public VideoOtoscopyDataImage(string videoDevice)
        {
            VideoDevice = videoDevice;
        }

        /// <summary>
        /// The capture time; it identifies the image within the data of one ear.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The time markers or comments were last changed.
        /// </summary>
        public DateTime ModifyTime { get; set; }

        public byte[] Image { get; set; }

        public EarStates Side { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The markers in their stored text form (see Marker).
        /// </summary>
        public string Drawings { get; set; }

        public string VideoDevice { get; set; }

        public object Clone()
        {
            var clone = (VideoOtoscopyDataImage) MemberwiseClone();
            clone.Image = Image == null ? null : (byte[]) Image.Clone();
            return clone;
        }

        /// <summary>
        /// Images are the same image when their capture dates are: a copy built from a picture on
        /// screen finds its stored image (delete, change side).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as VideoOtoscopyDataImage;
            return other != null && other.Date == Date;
        }

        public override int GetHashCode()
        {
            return Date.GetHashCode();
        }
    }
}
