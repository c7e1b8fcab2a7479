using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Pediatric Response Data
    /// </summary>
    public class PediatricResponseData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PediatricResponseData()
        {
            SpeechResponses = new List<PediatricSpeechResponse>();
            AudiogramResponses = new List<PediatricAudiogramResponse>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public PediatricResponseData(PediatricResponseData other)
        {
            // Each response is cloned, so editing the copy never changes the source lists.
            this.SpeechResponses = other.SpeechResponses
                .Select(speechResponse => (PediatricSpeechResponse)speechResponse.CloneTyped())
                .ToList();
            this.AudiogramResponses = other.AudiogramResponses
                .Select(audiogramResponse => (PediatricAudiogramResponse)audiogramResponse.CloneTyped())
                .ToList();
        }
        
        /// <summary>
        /// Get the total amount of responses
        /// </summary>
        public int ResponseCount { get { return SpeechResponses.Count + AudiogramResponses.Count; } }

        /// <summary>
        /// Does this container hold any responses
        /// </summary>
        public bool IsEmpty { get { return (SpeechResponses == null || SpeechResponses.Count == 0) && (AudiogramResponses == null || AudiogramResponses.Count == 0); } }

        /// <summary>
        /// Speech responses
        /// </summary>
        public List<PediatricSpeechResponse> SpeechResponses { get; set; }
        
        /// <summary>
        /// Audiogram responses
        /// </summary>
        public List<PediatricAudiogramResponse> AudiogramResponses { get; set; }
        
        /// <summary>
        /// Internal clone
        /// </summary>
        /// <returns></returns>
        public PediatricResponseData CloneTyped()
        {
            return new PediatricResponseData(this);
        }

        /// <summary>
        /// Get clusterized and sorted speech responses
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IEnumerable<PediatricSpeechResponseCluster> GetSortedSpeechResponses(Func<PediatricCondition, bool> filter)
        {
            // Groups responses by exact intensity; 40.0 and 40.5 become two clusters.
            var levelDict = new Dictionary<double, List<PediatricSpeechResponse>>();
            foreach (var speechResponse in this.SpeechResponses)
            {
                // A null filter keeps every response.
                if (filter != null && !filter(speechResponse))
                {
                    continue;
                }

                if (!levelDict.ContainsKey(speechResponse.Intensity_dB))
                {
                    levelDict.Add(speechResponse.Intensity_dB, new List<PediatricSpeechResponse> { speechResponse });
                }
                else
                {
                    levelDict[speechResponse.Intensity_dB].Add(speechResponse);
                }
            }

            // Clusters come out sorted by level, and the query is
            // deferred until enumerated.
            return levelDict.OrderBy(kv => kv.Key).Select(kv => new PediatricSpeechResponseCluster(kv.Key, kv.Value));
        }
        
        /// <summary>
        /// Get clusterized and sorted audiogram responses
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IEnumerable<PediatricAudiogramResponseCluster> GetSortedAudiogramClusters(Func<PediatricCondition, bool> filter)
        {
            // Groups by the pair of frequency and level, so 1000 Hz at 40 dB and 2000 Hz at 40 dB
            // are separate clusters.
            var levelDict = new Dictionary<AudiogramPoint, List<PediatricAudiogramResponse>>();
            foreach (var audiogramResponse in this.AudiogramResponses)
            {
                if (filter != null && !filter(audiogramResponse))
                {
                    continue;
                }

                // The struct key is built from the response's Frequency and Intensity_dB; clusters
                // depend on these staying unchanged.
                var point = new AudiogramPoint() { Frequency = audiogramResponse.Frequency, Level_dB = audiogramResponse.Intensity_dB };
                if (!levelDict.ContainsKey(point))
                {
                    levelDict.Add(point, new List<PediatricAudiogramResponse> { audiogramResponse });
                }
                else
                {
                    levelDict[point].Add(audiogramResponse);
                }
            }

            // Sorted by frequency, then level; the lists are shared with the clusters, not
            // copied.
            return levelDict.OrderBy(kv => kv.Key.Frequency).ThenBy(kv => kv.Key.Level_dB).Select(kv => new PediatricAudiogramResponseCluster(kv.Key, kv.Value));
        }

        /// <summary>
        /// Audiogram cluster point
        /// </summary>
        public struct AudiogramPoint
        {
            /// <summary>
            /// Frequency
            /// </summary>
            public double Frequency { get; set; }

            /// <summary>
            /// Intensity
            /// </summary>
            public double Level_dB { get; set; }

            /// <summary>
            /// Overriden equality operator
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // Equality needs exact double matches on both fields; GetHashCode is not
                // overridden here, so the dictionary uses the default struct hash.
                if (obj is AudiogramPoint)
                {
                    var otherPoint = (AudiogramPoint)obj;

                    return this.Frequency == otherPoint.Frequency && this.Level_dB == otherPoint.Level_dB;
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Speech response cluster with shared level
    /// </summary>
    public class PediatricSpeechResponseCluster : ICloneable
    {
        /// <summary>Constructor</summary>
        /// <param name="copy"></param>
        public PediatricSpeechResponseCluster(PediatricSpeechResponseCluster copy)
        {
            this.Level_dB = copy.Level_dB;
            // A deep copy: the responses are cloned, not shared with the source cluster.
            this.Responses = copy.Responses.Select(r => r.CloneTyped()).ToList();
        }
        
        /// <summary>Constructor</summary>
        /// <param name="level_dB"></param>
        /// <param name="responses"></param>
        public PediatricSpeechResponseCluster(double level_dB, List<PediatricSpeechResponse> responses)
        {
            this.Level_dB = level_dB;
            // The list is stored as given, so later changes to it show through this cluster.
            this.Responses = responses;
        }

        /// <summary>
        /// Responses
        /// </summary>
        public List<PediatricSpeechResponse> Responses { get; private set; }

        /// <summary>
        /// Intensity
        /// </summary>
        public double Level_dB { get; private set; }

        /// <summary>
        /// Check if cluster contains response with id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsId(DateTime id)
        {
            // Linear scan; the Id timestamp is the only identity check used.
            foreach (var r in this.Responses)
            {
                if (r.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new PediatricSpeechResponseCluster(this);
        }
    }

    /// <summary>
    /// Audiogram response cluster with shared intensity and frequency
    /// </summary>
    public class PediatricAudiogramResponseCluster : ICloneable
    {
        /// <summary>Constructor</summary>
        /// <param name="copy"></param>
        public PediatricAudiogramResponseCluster(PediatricAudiogramResponseCluster copy)
        {
            // Rebuilds the point field by field; for a struct this gives the same result as
            // copying it directly.
            this.Point = new PediatricResponseData.AudiogramPoint() { Frequency = copy.Point.Frequency, Level_dB = copy.Point.Level_dB };
            this.Responses = copy.Responses.Select(r => r.CloneTyped()).ToList();
        }

        /// <summary>Constructor</summary>
        /// <param name="point"></param>
        /// <param name="responses"></param>
        public PediatricAudiogramResponseCluster(PediatricResponseData.AudiogramPoint point, List<PediatricAudiogramResponse> responses)
        {
            this.Point = point;
            this.Responses = responses;
        }
        
        /// <summary>
        /// Responses
        /// </summary>
        public List<PediatricAudiogramResponse> Responses { get; private set; }

        /// <summary>
        /// Intensity and Frequency
        /// </summary>
        public PediatricResponseData.AudiogramPoint Point { get; private set; }

        /// <summary>
        /// Check if cluster contains response with id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsId(DateTime id)
        {
            foreach (var r in this.Responses)
            {
                if (r.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new PediatricAudiogramResponseCluster(this);
        }
    }
}
