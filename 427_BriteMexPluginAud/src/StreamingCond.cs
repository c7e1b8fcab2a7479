using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Class that represent a streaming conditions.
    /// </summary>
    public sealed class StreamingCond : IStreamingCond, IDeltaStreamingCond
    {
        private const char cdDriveDefault = 'D';
        private const int cdTrackIndexDefault = 0;
        private const bool cdIsPresentedDefault = false;

        /// <summary>
        /// These fields are nullable so that a delta instance can mark a field as unchanged with
        /// null.
        /// </summary>
        private Char? cdDrive;
        private Int32? cdTrackIndex;
        private Boolean? cdIsPresented;

        /// <summary>
        /// Initializes an instace of the StreamingCond
        /// </summary>
        public StreamingCond()
        {
            Initialize();
        }

        /// <summary>
        /// Constructor for Deltahandler to be able to
        /// differentiate between Initialize not to initialize 
        /// defaultvalues (for deltacalculations).
        /// </summary>
        /// <param name="initialize">Represent whether to initialize or not.</param>
        public StreamingCond(Boolean initialize)
        {
            // Passing false leaves all fields null for use as a delta target; the IStreamingCond
            // getters then throw.
            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Initializes values to default values for instance
        /// of StreamingCond.
        /// </summary>
        private void Initialize()
        {
            cdDrive = cdDriveDefault;
            cdTrackIndex = cdTrackIndexDefault;
            cdIsPresented = cdIsPresentedDefault;
        }
        /// <summary>
        /// Instantiation of class which represent streamingconditions.
        /// </summary>
        /// <param name="iStreamingCond">Interface containing data</param>
        public StreamingCond(IStreamingCond iStreamingCond)
        {
            // Copies values through the interface, so the source must have every field set.
            cdDrive = iStreamingCond.CdDrive;
            cdTrackIndex = iStreamingCond.CdTrackIndex;
            cdIsPresented = iStreamingCond.CdIsPresented;
        }

        /// <summary>
        /// Represents value for cdDrive
        /// </summary>
        public Char? CdDrive
        {
            get { return cdDrive; }
            set { cdDrive = value; }

        }

        /// <summary>
        /// Represents value for cdTrackIndex
        /// </summary>
        public Int32? CdTrackIndex
        {
            get { return cdTrackIndex; }
            set { cdTrackIndex = value; }

        }

        /// <summary>
        /// Represents value for cdIsPresented
        /// </summary>
        public Boolean? CdIsPresented
        {
            get { return cdIsPresented; }
            set { cdIsPresented = value; }
        }

        /// <summary>
        /// The interface exposes non-nullable values and throws if a field is still null.
        /// </summary>
        Char IStreamingCond.CdDrive { get { return cdDrive.Value; } }
        Int32 IStreamingCond.CdTrackIndex { get { return cdTrackIndex.Value; } }
        Boolean IStreamingCond.CdIsPresented { get { return cdIsPresented.Value; } }
        
        /// <summary>
        /// The delta methods hand off to DeltaHandler, using the same null-means-unchanged
        /// convention as the nullable fields.
        /// </summary>
        public static StreamingCond CreateMergedStreamingCond(StreamingCond orgStreamingCond, StreamingCond deltaStreamingCond)
        {
            return DeltaHandler.CreateMergedObject(orgStreamingCond, deltaStreamingCond);
        }

        public static void MergeDeltaStreamingCond(StreamingCond newStreamingCond, StreamingCond orgStreamingCond, StreamingCond deltaStreamingCond)
        {

            DeltaHandler.MergeDeltaObject(newStreamingCond, orgStreamingCond, deltaStreamingCond);
        }

        public static StreamingCond CreateDeltaStreamingCond(StreamingCond newStreamingCond, StreamingCond oldStreamingCond)
        {
            return DeltaHandler.CreateDeltaObject(newStreamingCond, oldStreamingCond);
        }

        public static void ExtractDeltaStreamingCond(StreamingCond deltaStreamingCond, StreamingCond newStreamingCond, StreamingCond oldStreamingCond)
        {
            DeltaHandler.ExtractDeltaObject(deltaStreamingCond, newStreamingCond, oldStreamingCond);
        }
    }
}
