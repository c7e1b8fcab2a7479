/*
 * Builds pediatric response records from the audiometer's current settings and deletes them by id.
 * Every edit goes to AudKernelAccess.ChangeData with a delegate that applies it to the measurement
 * data. Storing and deleting follow one flow: make the audiogram editable, pass an ICloneable
 * payload, and let the delegate cast destination and source, throwing ArgumentException on any
 * other type. Responses are identified by their creation time, so the newest response has the
 * greatest id. All deletes match on that id.
 */
using System;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Singleton that records the child's responses of the pediatric (VRA) test into the audiogram
    /// held by AudService, and deletes them again. Each change goes through
    /// AudKernelAccess.ChangeData, so it carries an undo description. A response is taken at the
    /// audiometer's present settings: a speech input on the stimulus channel gives a speech
    /// response, any other signal an audiogram (frequency) response.
    /// </summary>
    public class PediatricResponseDataHandler
    {
        private PediatricResponseDataHandler()
        {
            // New instances use stimulus routing; the singleton keeps whatever a caller sets
            // later.
            UseStimulusRouting = true;
        }

        /// <summary>
        /// True: a response is recorded for the ear the stimulus is routed to; false: for the ear
        /// of the masking channel.
        /// </summary>
        public bool UseStimulusRouting { get; set; }

        /// <summary>
        /// Stores a response at the present settings. The key codes of the control panel map to
        /// responses: presented with response is Positive, presented without response is
        /// Negative; DeletePoint removes the latest response.
        /// </summary>
        public void StoreResponse(PediatricResponseType responseType)
        {
            // DeletePoint returns here without storing anything. The two Store codes are turned
            // into Positive or Negative, and every other value, Positive and Negative included, is
            // stored unchanged.
            switch (responseType)
            {
                case PediatricResponseType.DeletePoint:
                    DeleteLatestResponse();
                    return;
                case PediatricResponseType.StorePresentatedResponse:
                    responseType = PediatricResponseType.Positive;
                    break;
                case PediatricResponseType.StorePresentatedNoResponse:
                    responseType = PediatricResponseType.Negative;
                    break;
            }

            IMeasurementSettings measSettings;
            // The settings are read once, at the moment of the call, so the response reflects
            // exactly what the audiometer is presenting now.
            AudService.Instance.Audiometer.GetMeasurementSettings(out measSettings);
            IConfiguration config = AudService.Instance.Configuration;

            Channel stimulusChannel = MeasCondHelper.GetStimulusChannel(measSettings.MeasCond);
            // Whichever channel carries the stimulus, the other is treated as masking. For
            // example, a stimulus on Ch2 makes Ch1 the masking channel and takes the signal from
            // Channel2's pediatric settings.
            bool firstIsStimulus = stimulusChannel == Channel.Ch1;
            Channel maskingChannel = firstIsStimulus ? Channel.Ch2 : Channel.Ch1;
            Signal signal = firstIsStimulus
                ? config.PediatricMeasurementSettings.Channel1.Signal
                : config.PediatricMeasurementSettings.Channel2.Signal;

            ITonePoint point = measSettings.TonePoint;
            double stimulus_dB = (firstIsStimulus ? point.Intensity1 : point.Intensity2).From_dB10_to_double();
            // Masking is recorded as 0.0 when the masking channel is off, so in the stored
            // response an off channel looks like 0 dB masking.
            double masking_dB = measSettings.IsChannelOn(maskingChannel)
                ? (firstIsStimulus ? point.Intensity2 : point.Intensity1).From_dB10_to_double()
                : 0.0;

            PediatricResponseBase response;
            // Mic, SourceA and SourceB count as speech inputs and produce a speech response. Any
            // other signal produces an audiogram response at Freq1.
            if (signal == Signal.Mic || signal == Signal.SourceA || signal == Signal.SourceB)
            {
                response = new PediatricSpeechResponse();
            }
            else
            {
                response = new PediatricAudiogramResponse { Frequency = point.Freq1 };
            }

            response.AidedCondition = config.PediatricMeasurementSettings.AidedCondition;
            // The transducer always comes from the stimulus channel, while the routing channel
            // follows UseStimulusRouting.
            response.Transducer = MeasurementSettingsHelper.GetValueTransducer(measSettings, stimulusChannel);
            response.Routing = MeasurementSettingsHelper.GetValueRouting(measSettings, UseStimulusRouting ? stimulusChannel : maskingChannel);
            response.Signal = signal;
            response.Intensity_dB = stimulus_dB;
            response.Masking_dB = masking_dB;
            response.Response = responseType;
            // The creation time becomes the id that orders responses and that every delete matches
            // on.
            response.Id = DateTime.Now;

            // Called before each ChangeData in this class so the edit can be applied to the
            // audiogram.
            AudService.Instance.TryToMakeAudiogramEditable(true);
            AudKernelAccess.Instance.ChangeData(DataType.Audiogram, (ICloneable)response, Add_Response_To_Destination, ResourceStrings.StorePediatricResponse);
        }

        public void DeleteResponse(PediatricResponseBase response)
        {
            Delete(new[] { response.Id });
        }

        public void DeleteLastResponse(PediatricAudiogramResponseCluster cluster)
        {
            // Sorting by id, reversing and taking one picks the newest response. An empty cluster
            // gives an empty array, which Delete ignores.
            Delete(cluster.Responses.OrderBy(r => r.Id).Select(r => r.Id).Reverse().Take(1).ToArray());
        }

        public void DeleteLastResponse(PediatricSpeechResponseCluster cluster)
        {
            Delete(cluster.Responses.OrderBy(r => r.Id).Select(r => r.Id).Reverse().Take(1).ToArray());
        }

        public void DeleteResponseCluster(PediatricAudiogramResponseCluster cluster)
        {
            // Collects every id in the cluster, so one ChangeData call removes the whole cluster.
            Delete(cluster.Responses.Select(r => r.Id).ToArray());
        }

        public void DeleteResponseCluster(PediatricSpeechResponseCluster cluster)
        {
            Delete(cluster.Responses.Select(r => r.Id).ToArray());
        }

        private void DeleteLatestResponse()
        {
            var audiogram = AudService.Instance.Audiogram;
            if (audiogram == null)
            {
                return;
            }
            var data = audiogram.PediatricResponseData;
            // Audiogram and speech ids are pooled, so DeletePoint removes the newest response of
            // either kind. With an audiogram id t1 and a speech id t2 where t2 > t1, the speech
            // response goes.
            var ids = data.AudiogramResponses.Select(r => r.Id).Concat(data.SpeechResponses.Select(r => r.Id)).ToList();
            if (ids.Count == 0)
            {
                return;
            }
            Delete(new[] { ids.Max() });
        }

        private static void Delete(DateTime[] ids)
        {
            // Returns before touching the audiogram when there is nothing to delete, so neither
            // the editable switch nor ChangeData runs.
            if (ids.Length == 0)
            {
                return;
            }
            AudService.Instance.TryToMakeAudiogramEditable(true);
            AudKernelAccess.Instance.ChangeData(DataType.Audiogram, new ResponseIds(ids), Delete_Responses_From_Destination, ResourceStrings.DeletePediatricResponse);
        }

        /// <summary>
        /// Apply delegate for StoreResponse: a speech response goes into SpeechResponses and an
        /// audiogram response into AudiogramResponses, and any other source throws.
        /// </summary>
        private static void Add_Response_To_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("PediatricResponseDataHandler.Add_Response_To_Destination says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            if (measurementDataSource is PediatricSpeechResponse speechResponse)
            {
                destination.PediatricResponseData.SpeechResponses.Add(speechResponse);
            }
            else if (measurementDataSource is PediatricAudiogramResponse audiogramResponse)
            {
                destination.PediatricResponseData.AudiogramResponses.Add(audiogramResponse);
            }
            else
            {
                throw new ArgumentException("PediatricResponseDataHandler.Add_Response_To_Destination says: I expected a pediatric response source, but I got this: " + measurementDataSource.GetType());
            }
        }

        private static void Delete_Responses_From_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("PediatricResponseDataHandler.Delete_Responses_From_Destination says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            var source = measurementDataSource as ResponseIds;
            if (source == null)
            {
                throw new ArgumentException("PediatricResponseDataHandler.Delete_Responses_From_Destination says: I expected a ResponseIds source, but I got this: " + measurementDataSource.GetType());
            }
            // Both lists are filtered with the same id set, so one call can remove responses of
            // both kinds; ids that match nothing are ignored.
            destination.PediatricResponseData.AudiogramResponses.RemoveAll(r => source.Ids.Contains(r.Id));
            destination.PediatricResponseData.SpeechResponses.RemoveAll(r => source.Ids.Contains(r.Id));
        }

        /// <summary>The ids (creation times) of the responses to delete.</summary>
        private sealed class ResponseIds : ICloneable
        {
            public ResponseIds(DateTime[] ids)
            {
                Ids = ids;
            }

            public DateTime[] Ids { get; private set; }

            public object Clone()
            {
                // The array is cloned so a copy of the payload cannot alter the original's ids.
                // DateTime elements are values, so copying the array is enough.
                return new ResponseIds((DateTime[])Ids.Clone());
            }
        }

        #region Singelton

        private static readonly object dataLock = new object();
        private static PediatricResponseDataHandler instance;
        public static PediatricResponseDataHandler Instance
        {
            get
            {
                // The lock ensures that only one instance is ever created, even when several
                // threads read Instance at the same time.
                lock (dataLock)
                {
                    return instance ?? (instance = new PediatricResponseDataHandler());
                }
            }
        }
        #endregion
    }
}
