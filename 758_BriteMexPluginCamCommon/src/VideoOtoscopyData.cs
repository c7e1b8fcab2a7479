using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// The video otoscopy measurement of one ear: its images, the action's time and module, and
    /// whether the kernel has granted editing of it.
    /// </summary>
    [Serializable]
    public sealed class VideoOtoscopyData : IPluginMeasurementData
    {
        private List<VideoOtoscopyDataImage> videoOtoscopyDataImages = new List<VideoOtoscopyDataImage>();

        public VideoOtoscopyData(int moduleId, DateTime dateTime)
        {
            ModuleId = moduleId;
            DateTime = dateTime;
        }

        public int ModuleId { get; set; }

        /// <summary>
        /// The time of the action the data belongs to.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Set while the kernel allows this data to be edited; it is the handler's state and is
        /// not taken over by InitializeFrom.
        /// </summary>
        public bool EditAllowed { get; set; }

        public List<VideoOtoscopyDataImage> VideoOtoscopyDataImages
        {
            get { return videoOtoscopyDataImages; }
            set { videoOtoscopyDataImages = value ?? new List<VideoOtoscopyDataImage>(); }
        }

        public bool IsEmpty
        {
            get { return videoOtoscopyDataImages.Count == 0; }
        }

        /// <summary>
        /// An image whose date is already stored replaces that image; any other is added.
        /// </summary>
        public void AddOrUpdateImage(VideoOtoscopyDataImage image)
        {
            int index = videoOtoscopyDataImages.FindIndex(stored => stored.Date == image.Date);
            if (index < 0)
                videoOtoscopyDataImages.Add(image);
            else
                videoOtoscopyDataImages[index] = image;
        }

        /// <summary>
        /// Takes over the time, module and copies of the images of source. A null source leaves
        /// the data as it is.
        /// </summary>
        public void InitializeFrom(VideoOtoscopyData source)
        {
            if (source == null || ReferenceEquals(source, this))
                return;
            ModuleId = source.ModuleId;
            DateTime = source.DateTime;
            videoOtoscopyDataImages = source.videoOtoscopyDataImages
                                            .Select(image => (VideoOtoscopyDataImage) image.Clone())
                                            .ToList();
        }

        public object Clone()
        {
            var clone = new VideoOtoscopyData(ModuleId, DateTime) {EditAllowed = EditAllowed};
            clone.videoOtoscopyDataImages = videoOtoscopyDataImages
                                                .Select(image => (VideoOtoscopyDataImage) image.Clone())
                                                .ToList();
            return clone;
        }

        /// <summary>
        /// The video otoscopy data an action carries, itself or wrapped in a PluginMeasurementData;
        /// null for anything else.
        /// </summary>
        public static VideoOtoscopyData FromPluginMeasurementData(IPluginMeasurementData measurementData)
        {
            var videoOtoscopyData = measurementData as VideoOtoscopyData;
            if (videoOtoscopyData != null)
                return videoOtoscopyData;
            var wrapped = measurementData as PluginMeasurementData;
            return wrapped == null ? null : wrapped.Cloneable as VideoOtoscopyData;
        }
    }
}
