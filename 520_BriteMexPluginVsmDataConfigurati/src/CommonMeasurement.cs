namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Design;
    using System.IO;
	using System.Windows.Forms;	using System.Xml.Serialization;
    using BriteMex.SoundUtility;
    using BriteMex.Utility;
    using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

	/// <summary>
    /// Abstract class used for common Measurements options usch as "HisMeasurement" and "HlsMeasurement"
	/// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class CommonMeasurement : FftSetup, ICommonMeasurement
    {
        #region Events

        public delegate void OutputDestinationChangedEventHandler(object sender, OutputDestinationEventArgs e);

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event OutputDestinationChangedEventHandler OutputDestinationChanged;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event StringEventHandler FileSelectionChanged;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event SoundSourceSelectionChangedEventHandler SoundSourceSelectionChanged;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event IntEventHandler CdTrackIndexChanged;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event EventHandler CdContentChanged;

        #endregion

        #region Instance fields

        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate"), SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private static ReadOnlyConfiguration readOnlyConfiguration = null;		
		private string fileSelection = string.Empty;
		[CLSCompliant(false)]
        protected internal SoundSource soundSourceSelection = SoundSource.Music;
        private int cdTrackIndex = 0;
        private int cdReferenceId = 0;
        internal OutputSelection outputDestination = OutputSelection.Local;
        private GetCdContentDelegate getCdContentMethod;

        #endregion

        #region Constructors

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public CommonMeasurement()
		{			
		}

		#endregion
        #region Private methods

        /// <summary>
        /// Picks the sound used when no file is selected. It tries the type-specific file from the
        /// language settings first, then the first .mcf file in the default sound folder. Returns
        /// null when neither exists or no configuration is set.
        /// </summary>
        private string FindDefaultSound()
        {
            if (readOnlyConfiguration == null)
            {
                return null;
            }

            string fullName = null;
            string dll = InstalledInfo.BaseDirectory;

            string defPath = null;
            // If a type matches more than one check, the last match wins.
            if (this is HlsMeasurement)
            {
                defPath = readOnlyConfiguration.LanguageSpecific.DefaultSoundHearingLoss;
            }
            if (this is HisMeasurement)
            {
                defPath = readOnlyConfiguration.LanguageSpecific.DefaultSoundHearingInstrument;
            }
            if (this is SpeechMappingMeasurement)
            {
                defPath = readOnlyConfiguration.LanguageSpecific.DefaultSoundSpeechMapping;
            }
            if (defPath != null)
            {
                // Relative paths are resolved against the install directory.
                if (!System.IO.Path.IsPathRooted(defPath))
                {
                    fullName = System.IO.Path.Combine(dll, defPath);
                }
                else
                {
                    fullName = defPath;
                }
                if (System.IO.File.Exists(fullName))
                {
                    return fullName;
                }
            }

            string defaultSoundPath = null;
            string fullPath = null;
            if (readOnlyConfiguration != null)
            {
                defaultSoundPath = readOnlyConfiguration.LanguageSpecific.DefaultSoundPath;
                if (!System.IO.Path.IsPathRooted(defaultSoundPath))
                {
                    fullPath = System.IO.Path.Combine(dll, defaultSoundPath);
                }
                else
                {
                    fullPath = defaultSoundPath;
                }
                if (fullPath != null && System.IO.Directory.Exists(fullPath))
                {
                    // Uses whichever file GetFiles lists first, and that order is not fixed.
                    var files = System.IO.Directory.GetFiles(fullPath, "*.mcf");
                    if (files.Length > 0)
                    {
                        return files[0];
                    }
                }
            }
            return null;
        }

        #endregion

		/// <summary>
		/// Initializes the object's properties with another MeasurementOptions object.
		/// </summary>		
		protected void Initialize(CommonMeasurement initialObject)
		{
            // Copies the source's raw fields, not its getters, so the source's default-sound
            // lookup and CD check are not applied. The values go through this object's setters,
            // which raise change events. Sound source and output destination are not copied.
            base.Initialize(initialObject);
            FileSelection = initialObject.fileSelection;
            CdTrackIndex = initialObject.cdTrackIndex;
            // Copying the reference id keeps the copied index when the same CD is read later; with
            // another id the CdTrackIndex getter resets the index to 0.
            CdReferenceId = initialObject.cdReferenceId;
        } 

        #region Properties

        /// <summary>
        /// The ReadOnly Configuration information
        /// </summary>
        /// <value>An object containing Configuration information</value>
        /// <remarks>This will NOT be serialized, serialization will be taken care of in MeasurementRoot.Xml</remarks>
        [XmlIgnore]
        [Browsable(false)]
        internal static ReadOnlyConfiguration ReadOnlyConfiguration
        {
            // Static, so one configuration is shared by every measurement object.
            get
            {
                return readOnlyConfiguration;
            }

            set
            {
                readOnlyConfiguration = value;
            }
        }

		/// <summary>
		/// Holds the sound source selection used in serializing.
		/// </summary>
		/// <value>
		/// Holds the sound source selection.
		/// </value>
		/// <remarks>
		/// Id31 does not want this property to appear in the property browser.
		/// </remarks>
		[Browsable(false)]
		[DefaultValue(SoundSource.Music)]
        public SoundSource SerializedSoundSourceSelection
        {
            // Bypasses the change events and the output rule, so loading from XML raises nothing.
            get { return soundSourceSelection; }
            set { soundSourceSelection = value; }
        }

		/// <summary>
		/// Retrieves only SoundSource that are supported.
		/// </summary>
		/// <value>Returns the SoundSource currently set.</value>
		[XmlIgnore]
		[DefaultValue(SoundSource.Music)]
		[GlobalizedProperty("SoundSourceSelection", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category="SoundSelection")]
		virtual public SoundSource SoundSourceSelection
		{
			get { return this.soundSourceSelection; }
			set 
			{
				// If a handler throws, the previous source is restored and the exception passes
				// on.
				SoundSource oldVal = this.soundSourceSelection;
				try
				{
					if (this.soundSourceSelection != value)
					{
                        this.soundSourceSelection = value;
                        // Handlers get the specific event first, then the general Changed event.
                        OnSoundSourceSelectionChanged(value);
                        OnSettingsChanged();
					}
				}
				catch 
				{
					this.soundSourceSelection = oldVal;
					throw;
				}
			}
		}

        protected void OnSoundSourceSelectionChanged(SoundSource value)
        {
            if (SoundSourceSelectionChanged != null)
            {
                SoundSourceSelectionChanged(this, new SoundSourceSelectionEventArgs(value));
            }
        }

        /// <summary>
        /// Returns the filename and directory of the soundfile that has been specified.
        /// </summary>
        /// <value>Returns the selected soundfile, or String.Empty.</value>	
        [Editor(typeof(SoundFileNameEditor), typeof(UITypeEditor))]
        [GlobalizedProperty("FileSelection", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "SoundSelection")]
        [XmlIgnore]
        public string FileSelection
        {
            get
            {
                // An empty or null selection is never returned as such. The default sound is
                // looked up on every read and may be null.
                if (fileSelection == null || fileSelection == string.Empty)
                {
                    return FindDefaultSound();
                }
                else
                {
                    return fileSelection;
                }
            }
            set
            {
                // only try to full qualify if non-empty
                if (value != null && value != string.Empty && !Path.IsPathRooted(value))
                {
                    // Relative names are resolved against the install directory and normalized,
                    // e.g. "Sounds\a.mcf" becomes a full path under BaseDirectory.
                    value = System.IO.Path.Combine(InstalledInfo.BaseDirectory, value);
                    value = Path.GetFullPath(value);
                }

                // Only existing files, or an empty name that clears the selection, are stored; a
                // changed value raises FileSelectionChanged and then Changed.
                if (File.Exists(value))
                {
                    if (fileSelection != value)
                    {
                        this.fileSelection = value;
                        if (FileSelectionChanged != null)
                        {
                            this.FileSelectionChanged(this, new StringEventArgs(value));
                        }
                        OnSettingsChanged();
                    }
                    return;
                }
                else
                {
                    // Dont give dialog when clearing it, thats the official way to clear
                    // the filename.
                    if (value != String.Empty)
                    {
                        try
                        {
                            // Opening and reading the whole file tells a missing path apart from
                            // other read failures.
                            using (StreamReader sr = new StreamReader(value))
                            {
                                // dont use the result, we are only verifiing if it
                                // exists, and if it is permitted to read from it
                                sr.ReadToEnd();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A missing file or folder shows a warning and keeps the old
                            // selection; any other failure goes to the caller.
                            if (ex is FileNotFoundException
                                || ex is DirectoryNotFoundException)
                            {
                                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(
                                    OdsResourceManager.Instance.GetString("strFileSelectionException") + "\r\n" +
                                    ex.Message, MessageBoxButtons.OK);
                            }
                            else
                                throw ex;
                        }
                    }
                    else if (fileSelection != value)
                    {
                        this.fileSelection = value;
                        if (FileSelectionChanged != null)
                        {
                            this.FileSelectionChanged(this, new StringEventArgs(value));
                        }
                        OnSettingsChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Holds the persisted file selection.
        /// </summary>
        /// <value>The full directory and filename that are to be used for serializing the file property. </value>
        /// <remarks>
        /// Id31 does not want this property to appear in the property browser.
        /// </remarks>
        [Browsable(false)]
        public string PersistedFileSelection
        {
            // Raw stored path for serialization, with no path resolving, existence check or
            // events.
            get { return this.fileSelection; }
            set { this.fileSelection = value; }
        }



        /// <summary>
        /// Holds the currently selected track number.
        /// </summary>
        /// <value>
        /// Holds the currently selected trac number.
        /// </value>
        [XmlIgnore]
        [GlobalizedProperty("CdTrackSelection", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "SoundSelection")]
        public int CdTrackSelection
        {
            get
            {
                // One-based view of the zero-based index; track 3 in the grid is index 2.
                return CdTrackIndex + 1;
            }

            set
            {
                // Only the lower bound is checked here; the track count is checked when the index
                // is read.
                if (value < 1)
                {
                    Configuration.ThrowRangeException("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                                        "CdTrackSelection",
                                        value,
                                        1,
                                        OdsResourceManager.Instance.GetString("StrNumberOfTracks"));
                }
                CdTrackIndex = value - 1;
            }
        }

        /// <summary>
        /// Holds the currently selected track.
        /// </summary>
        /// <value>
        /// Holds the currently selected track.
        /// </value>
        [XmlIgnore]
        [Browsable(false)]
        public int CdTrackIndex
        {
            get
            {
                // Reading has side effects, because the CD content is fetched on every read.
                if (GetCdContentMethod != null)
                {
                    ICdContent newCdTOCContent = GetCdContentMethod();
                    // The content's hash code identifies the disc. A different one means a new CD,
                    // so the selection restarts at the first track and both events fire.
                    if (newCdTOCContent != null && newCdTOCContent.GetHashCode() != cdReferenceId)
                    {
                        // Reset Track selection
                        this.cdTrackIndex = 0;

                        // Save the hashcode of the content
                        this.cdReferenceId = newCdTOCContent.GetHashCode();

                        if (this.CdContentChanged != null)
                        {
                            this.CdContentChanged(this, EventArgs.Empty);
                        }

                        if (CdTrackIndexChanged != null)
                        {
                            CdTrackIndexChanged(this, new IntEventArgs(cdTrackIndex));
                        }
                    }

                    // Check that the track selection match the new tracklist.
                    if (newCdTOCContent != null && this.cdTrackIndex >= newCdTOCContent.TrackCount)
                    {
                        this.cdTrackIndex = 0;
                    }
                }
                return this.cdTrackIndex;
            }
            set
            {
                if (value < 0)
                {
                    Configuration.ThrowRangeException("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                                        "CdTrackSelection",
                                        value,
                                        0,
                                        OdsResourceManager.Instance.GetString("StrNumberOfTracksMinusOne"));
                }
                // The event and Changed fire before the field is stored, so a handler reading the
                // index still gets the old one.
                if (this.cdTrackIndex != value)
                {
                    if (this.CdTrackIndexChanged != null)
                    {
                        this.CdTrackIndexChanged(this, new IntEventArgs(value));
                    }
                    this.OnSettingsChanged();
                    this.cdTrackIndex = value;
                }
            }
        }

        /// <summary>
        /// Holds the selected CD audio track for serialization.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public int PersistedTrackIndex
        {
            // Raw index for serialization, with no range check, events or CD check.
            get { return this.cdTrackIndex; }
            set { this.cdTrackIndex = value; }
        }

        /// <summary>
        /// Gets or sets the cd reference id.
        /// </summary>
        /// <value>Reference Id to identify a unique Cd Toc.</value>
        [Browsable(false)]
        public int CdReferenceId
        {
            get
            {
                return this.cdReferenceId;
            }
            set
            {
                this.cdReferenceId = value;
            }
        }



        /// <summary>
        /// Retrieves only <see cref="OutputSelection"/> that are supported.
        /// </summary>
        /// <value>Returns the <see cref="OutputSelection"/> currently set.</value>
        virtual public OutputSelection OutputDestination
        {
            get
            {
                return outputDestination;
            }
            set
            {
                if (outputDestination != value)
                {
                    // The new value is stored before handlers run, so they read it. If one throws,
                    // the old value is restored and the exception rethrown.
                    OutputSelection oldVal = outputDestination;
                    this.outputDestination = value;

                    try
                    {
                        if (OutputDestinationChanged != null)
                            OutputDestinationChanged(this, new OutputDestinationEventArgs(value));
                        OnSettingsChanged();
                    }
                    catch
                    {
                        outputDestination = oldVal;
                        throw;
                    }
                    // Local output does not keep the Ccggss source; it is switched to Music, which
                    // raises the sound source events as well.
                    if (this.outputDestination == OutputSelection.Local && this.SoundSourceSelection == SoundSource.Ccggss)
                    {
                        this.SoundSourceSelection = SoundSource.Music;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets a method used to retrieve the ICDCONTENT from the CD Audio source.
        /// </summary>
        /// <value>A method that takes no arguments and returns an ICDCONTENT object.</value>
        [Browsable(false)]
        [XmlIgnore]
        public GetCdContentDelegate GetCdContentMethod
        {
            // When null, CdTrackIndex skips the CD check and returns the stored index.
            get
            {
                return this.getCdContentMethod;
            }
            set
            {
                this.getCdContentMethod = value;
            }
        }
        #endregion
    }
}
