using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// What an audio CD in a drive holds.
    /// </summary>
    public interface ICdContent
    {
        int TrackCount { get; }

        /// <summary>
        /// Identifies the disc, e.g. to keep per-disc settings under its id.
        /// </summary>
        string DiscId { get; }

        /// <summary>The audio track at this position (0 for the first audio track).</summary>
        CdTrack this[int index] { get; }
    }

    /// <summary>
    /// One audio track of a disc: its name (if known), its playing time and its track number on
    /// the disc (data tracks count too).
    /// </summary>
    public class CdTrack
    {
        public CdTrack(string name, TimeSpan length, int trackIndex)
        {
            Name = name;
            Length = length;
            TrackIndex = trackIndex;
        }

        public string Name { get; private set; }

        /// <summary>The name under which the REM free-style menu (497) lists the track.</summary>
        public string Title { get { return Name; } }

        public TimeSpan Length { get; private set; }

        public int TrackIndex { get; private set; }
    }

    /// <summary>
    /// The audio tracks of a disc, in their order on the disc.
    /// </summary>
    public class CdContent : ICdContent
    {
        private readonly List<CdTrack> tracks = new List<CdTrack>();

        public void Add(CdTrack track)
        {
            tracks.Add(track);
        }

        public int TrackCount
        {
            get { return tracks.Count; }
        }

        /// <summary>
        /// The same for the same tracks: their count and the track numbers and lengths in seconds.
        /// </summary>
        public string DiscId
        {
            get { return string.Join("-", new[] { tracks.Count.ToString() }.Concat(tracks.Select(track => track.TrackIndex + ":" + (int)track.Length.TotalSeconds))); }
        }

        public CdTrack this[int index]
        {
            get { return tracks[index]; }
        }
    }
}
