namespace BriteMex.SoundCardIO
{
    using System;

    #region WAVFileExceptions

    /// <summary>
    /// Represents the exception which can be occured in instance method of 
    /// WAVFile class.
    /// </summary>
    internal class WAVFileException : Exception
    {
        /// <summary>
        /// Represents the name of method which throws an exception.
        /// </summary>
        private string mThrowingMethodName;

        /// <summary>
        /// Constructs an instance of WAVFileException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        public WAVFileException(string pErrorMessage,
                                string pThrowingMethodName) : base(pErrorMessage)
        {
            // Stored as given, without a null check, so ThrowingMethodName may be null or empty
            // when a caller passes no method name.
            mThrowingMethodName = pThrowingMethodName;
        }

        /// <summary>
        /// Represents read-only property to enquire the name of a method which
        /// causing the exception.
        /// </summary>
        public string ThrowingMethodName
        {
            // Only the constructor sets this value, so it stays fixed for the life of the
            // exception and can be read safely by any handler.
            get { return mThrowingMethodName; }
        }
    }

    /// <summary>
    /// Represents the exception which can be occured while merging audio in
    /// WAVFile class.
    /// </summary>
    internal class WAVFileAudioMergeException : WAVFileException
    {
        /// <summary>
        /// Constructs an instance of WAVFileAudioMergeException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        public WAVFileAudioMergeException(string pErrorMessage,
                                          string pThrowingMethodName) : 
            base(pErrorMessage, pThrowingMethodName)
        {
        }
    }

    /// <summary>
    /// Represents the exception which can be occured while reading in
    /// WAVFile class.
    /// </summary>
    internal class WAVFileReadException : WAVFileException
    {
        /// <summary>
        /// Constructs an instance of WAVFileReadException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        public WAVFileReadException(string pErrorMessage,
                                    string pThrowingMethodName) : 
            base(pErrorMessage, pThrowingMethodName)
        {
        }
    }
    
    /// <summary>
    /// Represents the exception which can be occured while writing in
    /// WAVFile class.
    /// </summary>
    internal class WAVFileWriteException : WAVFileException
    {
        /// <summary>
        /// Constructs an instance of WAVFileWriteException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        public WAVFileWriteException(string pErrorMessage,
                                     string pThrowingMethodName) : 
            base(pErrorMessage, pThrowingMethodName)
        {
        }
    }
    
    /// <summary>
    /// Represents the exception which can be occured on file input/output in
    /// WAVFile class.
    /// </summary>
    internal class WAVFileIOException : WAVFileException
    {
        /// <summary>
        /// Constructs an instance of WAVFileIOException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        public WAVFileIOException(string pErrorMessage,
                                  string pThrowingMethodName) : 
            base(pErrorMessage, pThrowingMethodName)
        {
        }
    }
    
    #endregion

    #region WAVFileBitsPerSampleException

    /// <summary>
    /// Represents the exception which can be occured in WAVFile class when the
    /// number of bits per one sample is invalid.
    /// </summary>
    internal class WAVFileBitsPerSampleException : WAVFileException
    {
        /// <summary>
        /// Represents the invalid number of bits per sample value which causes
        /// the exception.
        /// </summary>
        private short mBitsPerSample;

        /// <summary>
        /// Constructs an instance of WAVFileBitsPerSampleException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        /// <param name="pBitsPerSample">
        /// A short value which represents the invalid number of bits per sample 
        /// value.
        /// </param>
        public WAVFileBitsPerSampleException(string pErrorMessage,
                                             string pThrowingMethodName,
                                             short pBitsPerSample) : 
            base(pErrorMessage, pThrowingMethodName)
        {
            // Keeps the rejected value exactly as passed, so handlers can report which bit depth
            // was refused without parsing the message text.
            mBitsPerSample = pBitsPerSample;
        }

        /// <summary>
        /// Represents read-only property to enquire the number of bits per 
        /// sample which causing the exception.
        /// </summary>
        public short BitsPerSample
        {
            // Returns the bit depth that caused the failure, not a corrected or default value.
            get { return mBitsPerSample; }
        }
    }

    #endregion

    #region WAVFileSampleRateException

    /// <summary>
    /// Represents the exception which can be occured in WAVFile class when the
    /// sampling rate is invalid.
    /// </summary>
    internal class WAVFileSampleRateException : WAVFileException
    {
        /// <summary>
        /// Represents the invalid sample rate value which causes the exception.
        /// </summary>
        private int mSampleRate;

        /// <summary>
        /// Constructs an instance of WAVFileSampleRateException.
        /// </summary>
        /// <param name="pErrorMessage">
        /// A string which represents the error messasge.
        /// </param>
        /// <param name="pThrowingMethodName">
        /// A string which represents the name of a method which throws an 
        /// exception.
        /// </param>
        /// <param name="pSampleRate">
        /// An integer which represents the invalid sampling rate value.
        /// </param>
        public WAVFileSampleRateException(string pErrorMessage,
                                          string pThrowingMethodName,
                                          int pSampleRate) : 
            base(pErrorMessage, pThrowingMethodName)
        {
            // Keeps the rejected rate exactly as passed, including zero or negative values, so a
            // handler can log the offending input.
            mSampleRate = pSampleRate;
        }

        /// <summary>
        /// Represents read-only property to enquire the number of sampling 
        /// rate which causing the exception.
        /// </summary>
        public int SampleRate
        {
            // Returns the sampling rate that caused the failure, not the rate finally in use.
            get { return mSampleRate; }
        }
    }

    #endregion
}
