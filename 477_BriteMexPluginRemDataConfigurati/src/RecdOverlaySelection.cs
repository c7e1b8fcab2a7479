namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using ComponentType = System.ComponentModel;
    using GlobalizedPropertyAttribute = BriteMex.Utility.GlobalizedPropertyAttribute;
    using MediaConfiguration = IxbeVel.MediaConfiguration;
    using Utility = BriteMex.Utility;
    using XmlSerialization = System.Xml.Serialization;
    using Vsm = BriteMex.Plugin.Shared.Vsm;

    #region Plugin.Rem.Data.Configuration2

    /// <summary>
    /// Overlay selection class for recorded (fitting) view (ICloneable).
    /// </summary>
    /// <remarks>
    /// During a measurement, the default selections of all items are set to true.
    /// </remarks>
    public class RecdOverlaySelection : RemExpandableOption<Overlay>, IRecdOverlaySelection, IRemOverlaySelection, BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection
    {
        /******************************************************
         * private field declaration.
         ******************************************************/
        private bool fittingRulePredictedRecd;
        private bool customAverageRecd;
        private bool couplerResponse;

        /// <summary>
        /// Initializes a new instance of the RecdOverlaySelection class.
        /// </summary>
        public RecdOverlaySelection()
            : base(Overlay.All)
        {
        }

        /******************************************************
         * public Get / Set declaration.
         ******************************************************/

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the average recd curve.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.OnOffConverter))]
        [ComponentType.DefaultValue(false)]
        [GlobalizedProperty("AverageRecd", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public bool FittingRulePredictedRecd
        {
            get
            {
                return this.fittingRulePredictedRecd;
            }

            set
            {
                // This raises the AverageRecd overlay notification, although the property is named
                // FittingRulePredictedRecd. Listeners must use the Overlay id, not the property
                // name.
                this.SetAndNotify<bool>(ref this.fittingRulePredictedRecd, value, Overlay.AverageRecd);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the entered recd curve.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.OnOffConverter))]
        [ComponentType.DefaultValue(false)]
        [GlobalizedProperty("EnteredRecd", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public bool CustomAverageRecd
        {
            get
            {
                return this.customAverageRecd;
            }

            set
            {
                // This raises the EnteredRecd overlay notification for the CustomAverageRecd
                // property.
                this.SetAndNotify<bool>(ref this.customAverageRecd, value, Overlay.EnteredRecd);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the coupler response will be displayed.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.OnOffConverter))]
        [ComponentType.DefaultValue(false)]
        [Utility.PropertyVisible(typeof(Invisible))]
        [GlobalizedProperty("CouplerResponse", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public bool CouplerResponse
        {
            get
            {
                return this.couplerResponse;
            }

            set
            {
                // This raises the CouplerResponse overlay notification.
                this.SetAndNotify<bool>(ref this.couplerResponse, value, Overlay.CouplerResponse);
            }
        }

        /// <summary>
        /// Sets all.
        /// </summary>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        public void SetAll(bool newValue)
        {
            // The backing fields are written directly, so no Overlay notification is raised for
            // this bulk change. CouplerResponse is not touched here.
            this.fittingRulePredictedRecd = newValue;
            this.customAverageRecd = newValue;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        [XmlSerialization.XmlIgnore]
        [ComponentType.Browsable(false)]
        public OverlaySelectionBase.EnabledDictionary Enabled
        {
            get
            {
                // A new dictionary is built on every read, so changing it does not change the
                // selection. Recorded is always listed as enabled, while the two recd overlays
                // follow their flags.
                OverlaySelectionBase.EnabledDictionary enabled = new OverlaySelectionBase.EnabledDictionary();
                enabled.Add(Rem.Types.Overlays.Recorded, true);
                enabled.Add(Rem.Types.Overlays.AverageRecd, this.fittingRulePredictedRecd);
                enabled.Add(Rem.Types.Overlays.EnteredRecd, this.customAverageRecd);
                return enabled;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // The copy goes through the base Clone helper, typed to this class.
            return this.Clone<RecdOverlaySelection>(this);
        }

        #region disable inheritance
        /// <summary>
        /// Pictures
        /// </summary>
        /// <value>true draws pictures</value>
        /// <returns>true if draws pictures</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.Pictures
        {
            // These members are implemented explicitly, so they are reachable only through the
            // interface. The getter always returns false and the setter discards its value, so
            // these overlays can never be switched on for this view. The same holds for every
            // member in this region.
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Severity
        /// </summary>
        /// <value>true draws Severity</value>
        /// <returns>true if draws Severity</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.Severity
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// UnheardArea
        /// </summary>
        /// <value>true draws Deadreagion</value>
        /// <returns>true if draws Deadreagion</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.UnheardArea
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Speech banana
        /// </summary>
        /// <value>true draws speech banana</value>
        /// <returns>true if draws speech banana</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.SpeechBanana
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Speech Letters
        /// </summary>
        /// <value>true draws Speech Letters</value>
        /// <returns>true if draws Speech Letters</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.SpeechLetters
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Normal Audiogram
        /// </summary>
        /// <value>true draws normal Audiogram</value>
        /// <returns>true if draws normal Audiogram</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.NormalAudiogram
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Personal Speech Banana
        /// </summary>
        /// <value>true draws personal Speech banana</value>
        /// <returns>true if draws personal Speech banana</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.PersonalSpeechBanana
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// VisibleSpeech
        /// </summary>
        /// <value>true draws VisibleSpeech</value>
        /// <returns>true if draws VisibleSpeech</returns>
        bool BriteMex.Plugin.Shared.Vsm.Types.IOverlaySelection.VisibleSpeech
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// percentile curve
        /// </summary>
        /// <value>true draws percentile curve</value>
        /// <return>true if draws percentile curve</return>
        bool IRemOverlaySelection.Percentile
        {
            // This is the same fixed false for the IRemOverlaySelection members in the rest of
            // this region, whose setters also discard their values.
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// target curve
        /// </summary>
        /// <value>true draws target curve</value>
        /// <returns>true draws target curve</returns>
        bool IRemOverlaySelection.TargetCurve
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// preview Target curve 1
        /// </summary>
        /// <value>true to show previewTargetCurve</value>
        /// <returns>true if showing PreviewTargetCurve</returns>
        bool IRemOverlaySelection.PreviewTargetCurve1
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// preview Target curve 2
        /// </summary>
        /// <value>true to show previewTargetCurve2</value>
        /// <returns>true if showing PreviewTargetCurve2</returns>
        bool IRemOverlaySelection.PreviewTargetCurve2
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// preview Target curve 3
        /// </summary>
        /// <value>true to show previewTargetCurve3</value>
        /// <returns>true if showing PreviewTargetCurve3</returns>
        bool IRemOverlaySelection.PreviewTargetCurve3
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// preview Target curve 4
        /// </summary>
        /// <value>true to show previewTargetCurve4</value>
        /// <returns>true if showing PreviewTargetCurve4</returns>
        bool IRemOverlaySelection.PreviewTargetCurve4
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// preview Target curve 5
        /// </summary>
        /// <value>true to show previewTargetCurve5</value>
        /// <returns>true if showing PreviewTargetCurve5</returns>
        bool IRemOverlaySelection.PreviewTargetCurve5
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Target aided audiogram
        /// </summary>
        /// <value>true draws target aided audiogram</value>
        /// <returns>true if draws target aided audiogram</returns>
        bool IRemOverlaySelection.TargetAidedAudiogram
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// peak Curve
        /// </summary>
        /// <value>true draws peak handling curve</value>
        /// <returns>true draws peak handling curve</returns>
        bool IRemOverlaySelection.PeakCurve
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// reference Curve
        /// </summary>
        /// <value>true draws reference handling curve</value>
        /// <returns>true draws reference handling curve</returns>
        bool IRemOverlaySelection.ReferenceCurve
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Referenced audiogram
        /// </summary>
        /// <value>true draws the referenced audiogram</value>
        /// <returns>true draws the referenced audiogram</returns>
        bool IRemOverlaySelection.ReferencedAudiogram
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        ///  Used REUG
        /// </summary>
        /// <value>true to show used REUG in direct Audio Input Measurment</value>
        /// <returns>true to show used REUG in direct Audio Input Measurment</returns>
        bool IRemOverlaySelection.UsedReug
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        ///  Measured REOR or REOG
        /// </summary>
        /// <value>true to show measured REOR or REOG</value>
        /// <returns>true draws the measured REOR or REOG</returns>
        bool IRemOverlaySelection.MeasuredReorReog
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        ///  Measured REUR or REUG
        /// </summary>
        /// <value>we need the measured REUR or REUG</value>
        /// <returns>true draws the measured REUR or REUG</returns>
        bool IRemOverlaySelection.MeasuredReurReug
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        ///  Compression ratio subview
        /// </summary>
        /// <value>true to show the compression ratio subview</value>
        /// <returns>true if shows compression ratio subview</returns>
        bool IRemOverlaySelection.CompressionRatio
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        ///  show hides the tinnitus
        /// </summary>
        bool IRemOverlaySelection.Tinnitus
        {
            get // ##GetterRequired
            {
                return false;
            }

            set // ##SetterRequired
            {
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Options for storing up to five Stimulus and their settings.
    /// </summary>
    [ComponentType.TypeConverter(typeof(Utility.ExpandableObjectConverter<Favorites, MeasurementSettingsNotificationID>))]
    public class Favorites : RemExpandableOption<MeasurementSettingsNotificationID>
    {
        /// <summary>
        /// number of favorites
        /// </summary>
        public static int favoriteCount = 5;
        /// <summary>
        /// This field is static and shared by every Favorites instance. Setting it changes how the
        /// Favorite getters and setters behave on all of them at once.
        /// </summary>
        private static MediaConfiguration.MediaConfigurationCache mediaConfigurationCache = null;

        private MediaConfiguration.Sounds sounds = null;

        /// <summary>
        /// default favorite 1 value
        /// </summary>
        private const string defaultFavorite1 = "Rainbow passage.mp3";

        /// <summary>
        /// favorite 1 value
        /// </summary>
        private string favorite1;
        #region stimulus handling

        /// <summary>
        /// default favorite 2 value
        /// </summary>
        private const string defaultFavorite2 = "ISTS_16bit_60sec.wav";

        /// <summary>
        /// favorite 2 value
        /// </summary>
        private string favorite2;

        /// <summary>
        /// default favorite 3 value
        /// </summary>
        private const string defaultFavorite3 = "Babble.wav";

        /// <summary>
        /// favorite 3 value
        /// </summary>
        private string favorite3;

        /// <summary>
        /// default favorite 4 value
        /// </summary>
        private const string defaultFavorite4 = "music_jazz.mp3";

        /// <summary>
        /// favorite 4 value
        /// </summary>
        private string favorite4;

        /// <summary>
        /// default favorite 5 value
        /// </summary>
        private const string defaultFavorite5 = "06_keys.mp3";

        /// <summary>
        /// favorite 5 value
        /// </summary>
        private string favorite5;

        /// <summary>
        /// Initializes a new instance of the Favorites class.
        /// </summary>
        public Favorites()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Favorites class.
        /// </summary>
        /// <param name="useDefault">if set to <c>true</c> use default favorites.</param>
        public Favorites(bool useDefault)
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
            // Every slot is filled with its default file name. The parameterless constructor
            // leaves the slots null instead, and the getters fill them in on first read.
            this.favorite1 = defaultFavorite1;
            this.favorite2 = defaultFavorite2;
            this.favorite3 = defaultFavorite3;
            this.favorite4 = defaultFavorite4;
            this.favorite5 = defaultFavorite5;
        }
        /// <summary>
        /// Gets or sets the media configuration cache.
        /// </summary>
        /// <value>The media configuration cache.</value>
        public static IxbeVel.MediaConfiguration.MediaConfigurationCache MediaConfigurationCache
        {
            get
            {
                return mediaConfigurationCache;
            }

            set
            {
                // Assigning a new cache does not rebuild Sounds lists that were already built.
                // Those lists keep the Sound objects taken from the previous cache.
                mediaConfigurationCache = value;
            }
        }
        /// <summary>
        /// Gets or sets the Stimuli favorites.
        /// </summary>
        /// <remarks>Order of the favorites must be maintained. Favorite index has a hard association to its favorite slot!</remarks>
        [XmlSerialization.XmlIgnore]
        [ComponentType.Browsable(false)]
        public IxbeVel.MediaConfiguration.Sounds Sounds
        {
            get
            {
                // The list is built lazily, and only once a cache exists. Without a cache, and
                // with no list assigned, this returns null. The order of insertion is the slot
                // order: index 0 is Favorite1 and index 4 is Favorite5. The setters write back to
                // these same indices.
                if (this.sounds == null && mediaConfigurationCache != null)
                {
                    this.sounds = new IxbeVel.MediaConfiguration.Sounds();
                    // The list is built through the public getters, so any null or empty slot is
                    // first replaced by its default.
                    this.sounds.Add(mediaConfigurationCache.GetSound(this.Favorite1));
                    this.sounds.Add(mediaConfigurationCache.GetSound(this.Favorite2));
                    this.sounds.Add(mediaConfigurationCache.GetSound(this.Favorite3));
                    this.sounds.Add(mediaConfigurationCache.GetSound(this.Favorite4));
                    this.sounds.Add(mediaConfigurationCache.GetSound(this.Favorite5));
                }

                return this.sounds;
            }

            set
            {
                // An assigned list is used as is, without checking that it has five entries in
                // slot order.
                this.sounds = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IxbeVel.MediaConfiguration.Sound"/> at the specified index.
        /// (Helper member for code sake, not to be used for saving data)
        /// </summary>
        /// <value><see cref="IxbeVel.MediaConfiguration.Sound"/> at the specified index.</value>
        [XmlSerialization.XmlIgnore]
        [ComponentType.Browsable(false)]
        public IxbeVel.MediaConfiguration.Sound this[int index]
        {
            get 
            {
                // The index goes through Sounds, so it follows the same slot order, with 0 as
                // Favorite1 through 4 as Favorite5.
                return this.Sounds[index];           
            }
        }

        /// <summary>
        /// Gets or sets the stimulus favorite 1.
        /// </summary>
        /// <returns>The mcfId of stimlus favorite 1. </returns>
        [GlobalizedProperty("Favorite1", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Favorite")]
        [ComponentType.TypeConverter(typeof(SoundTitleFreeStyleFavoritComboboxConverter))]
        [ComponentType.DefaultValue(Favorites.defaultFavorite1)]
        public string Favorite1
        {
            get
            {
                // A null or empty slot, for example one read from XML without a value, is replaced
                // by the default and stored, so this getter never returns null or empty.
                if (string.IsNullOrEmpty(this.favorite1))
                {
                    this.favorite1 = defaultFavorite1;
                }

                // When a cache is present, the value returned is the McfId the cache resolves for
                // the stored string, not the stored string itself. Without a cache, the stored
                // string, such as a file name, is returned unchanged.
                if (Favorites.MediaConfigurationCache != null)
                {
                    return Favorites.MediaConfigurationCache.GetSound(this.favorite1).McfId;
                }

                return this.favorite1;
            }

            set
            {
                // The check compares against the stored string, not against what the getter
                // returns. When nothing changed, no notification is raised and the cached Sound is
                // not looked up again.
                if (value != this.favorite1)
                {
                    // The Sounds list is patched only if it has already been built. Otherwise the
                    // next read of Sounds builds it from the new value.
                    if ((mediaConfigurationCache != null) && (this.sounds != null))
                    {
                        // Slot 1 is index 0 of the Sounds list.
                        this.sounds[0] = mediaConfigurationCache.GetSound(value);
                    }

                    // This overload passes no notification id, unlike the view options, which pass
                    // an explicit id.
                    this.SetAndNotify<string>(ref this.favorite1, value);
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the stimulus favorite 2.
        /// </summary>
        /// <value>The favorite 2 value.</value>
        /// <returns>The mcfId of stimlus favorite 2. </returns>
        [GlobalizedProperty("Favorite2", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Favorite")]
        [ComponentType.TypeConverter(typeof(SoundTitleFreeStyleFavoritComboboxConverter))]
        [ComponentType.DefaultValue(Favorites.defaultFavorite2)]
        public string Favorite2
        {
            get
            {
                // A null or empty slot 2 falls back to its default and is stored, the same as
                // Favorite1.
                if (string.IsNullOrEmpty(this.favorite2))
                {
                    this.favorite2 = defaultFavorite2;
                }

                // When a cache is present, this returns the cache's McfId for the stored string.
                if (Favorites.MediaConfigurationCache != null)
                {
                    return Favorites.MediaConfigurationCache.GetSound(this.favorite2).McfId;
                }

                return this.favorite2;
            }

            set
            {
                if (value != this.favorite2)
                {
                    // Slot 2 is index 1, and the list is patched only when it has already been
                    // built.
                    if ((mediaConfigurationCache != null) && (this.sounds != null))
                    {
                        this.sounds[1] = mediaConfigurationCache.GetSound(value);
                    }

                    this.SetAndNotify<string>(ref this.favorite2, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the stimulus favorite 3.
        /// </summary>
        /// <value>The favorite 3 value.</value>
        /// <returns>The mcfId of stimlus favorite 3. </returns>
        [GlobalizedProperty("Favorite3", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Favorite")]
        [ComponentType.TypeConverter(typeof(SoundTitleFreeStyleFavoritComboboxConverter))]
        [ComponentType.DefaultValue(Favorites.defaultFavorite3)]
        public string Favorite3
        {
            get
            {
                // A null or empty slot 3 falls back to its default and is stored.
                if (string.IsNullOrEmpty(this.favorite3))
                {
                    this.favorite3 = defaultFavorite3;
                }

                // When a cache is present, this returns the cache's McfId for the stored string.
                if (Favorites.MediaConfigurationCache != null)
                {
                    return Favorites.MediaConfigurationCache.GetSound(this.favorite3).McfId;
                }

                return this.favorite3;
            }

            set
            {
                if (value != this.favorite3)
                {
                    // Slot 3 is index 2, and the list is patched only when it has already been
                    // built.
                    if ((mediaConfigurationCache != null) && (this.sounds != null))
                    {
                        this.sounds[2] = mediaConfigurationCache.GetSound(value);
                    }

                    this.SetAndNotify<string>(ref this.favorite3, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the stimulus favorite 4.
        /// </summary>
        /// <value>The favorite 4 value.</value>
        /// <returns>The mcfId of stimlus favorite 4. </returns>
        [GlobalizedProperty("Favorite4", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Favorite")]
        [ComponentType.TypeConverter(typeof(SoundTitleFreeStyleFavoritComboboxConverter))]
        [ComponentType.DefaultValue(Favorites.defaultFavorite4)]
        public string Favorite4
        {
            get
            {
                // A null or empty slot 4 falls back to its default and is stored.
                if (string.IsNullOrEmpty(this.favorite4))
                {
                    this.favorite4 = defaultFavorite4;
                }

                // When a cache is present, this returns the cache's McfId for the stored string.
                if (Favorites.MediaConfigurationCache != null)
                {
                    return Favorites.MediaConfigurationCache.GetSound(this.favorite4).McfId;
                }

                return this.favorite4;
            }

            set
            {
                if (value != this.favorite4)
                {
                    // Slot 4 is index 3, and the list is patched only when it has already been
                    // built.
                    if ((mediaConfigurationCache != null) && (this.sounds != null))
                    {
                        this.sounds[3] = mediaConfigurationCache.GetSound(value);
                    }

                    this.SetAndNotify<string>(ref this.favorite4, value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the stimulus favorite 5.
        /// </summary>
        /// <value>The favorite 5 value.</value>
        /// <returns>The mcfId of stimlus favorite 5. </returns>
        [GlobalizedProperty("Favorite5", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Favorite")]
        [ComponentType.TypeConverter(typeof(SoundTitleFreeStyleFavoritComboboxConverter))]
        [ComponentType.DefaultValue(Favorites.defaultFavorite5)]
        public string Favorite5
        {
            get
            {
                // A null or empty slot 5 falls back to its default and is stored.
                if (string.IsNullOrEmpty(this.favorite5))
                {
                    this.favorite5 = defaultFavorite5;
                }

                // When a cache is present, this returns the cache's McfId for the stored string.
                if (Favorites.MediaConfigurationCache != null)
                {
                    return Favorites.MediaConfigurationCache.GetSound(this.favorite5).McfId;
                }

                return this.favorite5;
            }

            set
            {
                if (value != this.favorite5)
                {
                    // Slot 5 is index 4, the last of the five slots, and the list is patched only
                    // when it has already been built.
                    if ((mediaConfigurationCache != null) && (this.sounds != null))
                    {
                        this.sounds[4] = mediaConfigurationCache.GetSound(value);
                    }

                    this.SetAndNotify<string>(ref this.favorite5, value);
                }
            }
        }

        #region ICloneable
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The copy is made by the base Clone helper, so the copy rules, including whether the
            // Sounds list and the favourite strings are shared, are those of that helper.
            return this.Clone<Favorites>(this);
        }
        #endregion
    }

    /// <summary>
    /// Options for single measurement.
    /// </summary>
    /// <remarks>
    /// When ThreeWay option is added, the relavant options should be in RemThreeWayMeasurement.
    /// </remarks>
    [XmlSerialization.XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [Serializable]
    public class FreeStyleMeasurement : CommonMeasurement, ICloneable
    {
        /// <summary>
        /// default value of the loop signal setting is supposed to be: off
        /// </summary>
        private const bool loopSignalDefault = false;

        /// <summary>
        /// loop signal flag.
        /// </summary>
        private bool loopSignal;

        /// <summary>
        /// free style measurement buttons.
        /// </summary>
        private FreeStyleButtonCollection freeStyle = new FreeStyleButtonCollection();

        /// <summary>
        /// The stimulus favorites.
        /// </summary>
        private Favorites favorites = new Favorites();

        /// <summary>
        /// default value of the curve resolution setting is supposed to be: dense
        /// </summary>
        private const CurveResolution curveResolutionDefault = CurveResolution.Show24PointsPerOctave;

        /// <summary>
        /// curve resolution.
        /// </summary>
        private CurveResolution curveResolution = CurveResolution.Show24PointsPerOctave;

        /******************************************************
         * constructor declaration.
         ******************************************************/

        /// <summary>
        /// Initializes a new instance of the FreeStyleMeasurement class.
        /// </summary>
        public FreeStyleMeasurement()
        {
        }

        /******************************************************
         * public Get / Set declaration.
         ******************************************************/

        /// <summary>
        /// Gets or sets a value indicating whether or not the noise stimulus will be looped.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.YesNoConverter))]
        [ComponentType.DefaultValue(false)]
        [GlobalizedProperty("LoopSignal", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public bool LoopSignal
        {
            get
            {
                return this.loopSignal;
            }

            set
            {
                // This raises a LoopSignal notification through SetAndNotify when the value is
                // set.
                this.SetAndNotify<bool>(ref this.loopSignal, value, MeasurementSettingsNotificationID.LoopSignal);
            }
        }

        /// <summary>
        /// Gets or sets free style stimulus buttons configuration.
        /// </summary>
        [GlobalizedProperty("FreeStyleButtonConfig", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public FreeStyleButtonCollection FreeStyleButtonConfig
        {
            get
            {
                return this.freeStyle;
            }

            set
            {
                // This is a plain assignment with no notification, so listeners are not told when
                // the whole button collection is replaced.
                this.freeStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the stimulus favorites.
        /// </summary>
        [GlobalizedProperty("Favorites", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public Favorites Favorites
        {
            get
            {
                return this.favorites;
            }

            set
            {
                // This is a plain assignment with no notification, and it replaces the reference.
                // Code that held the old Favorites keeps the old instance.
                this.favorites = value;
            }
        }

        /// <summary>
        /// Gets or sets curve resolution.
        /// </summary>
        [ComponentType.DefaultValue(CurveResolution.Show24PointsPerOctave)]
        [GlobalizedProperty("CurveResolution", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "CurveSettings")]
        public CurveResolution CurveResolution
        {
            get
            {
                return this.curveResolution;
            }

            set
            {
                // This raises a CurveResolution notification. The default of 24 points per octave
                // matches the field initialiser and the DefaultValue attribute, so a default value
                // is not written to XML.
                this.SetAndNotify<CurveResolution>(ref this.curveResolution, value, MeasurementSettingsNotificationID.CurveResolution);
            }
        }

        #region ICloneable
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return this.Clone<FreeStyleMeasurement>(this);
        }
        #endregion
    }

    /// <summary>
    /// Options for Freestyle view.
    /// </summary>
    [XmlSerialization.XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [Serializable]
    public class FreeStyleView : CommonView, ICloneable
    {
        /// <summary>
        /// default value of view mode of single view
        /// </summary>
        private const Rem.Types.ViewMode viewModeDefaultValue = Rem.Types.ViewMode.Gain;

        /// <summary>
        /// Simple is paired with the Gain default for viewMode, which is the only combination in
        /// which UseFrequencyWeighting passes the stored weighting through.
        /// </summary>
        private const Vsm.Types.GraphType viewModeScaleDefaultValue = Vsm.Types.GraphType.Simple;

        /// <summary>
        /// default value of frequency weighting.
        /// </summary>
        private const Rem.Types.FrequencyWeighting frequencyWeightingDefaultValue = Rem.Types.FrequencyWeighting.None;

        /// <summary>
        /// frequency weighting.
        /// </summary>
        private Rem.Types.FrequencyWeighting frequencyWeighting;

        /// <summary>
        /// DeltaView flag.
        /// </summary>
        private bool deltaView;

        /// <summary>
        /// number of curves
        /// </summary>
        private const int numberOfCurves = 6;

        #region GraphLocation

        /// <summary>
        /// primary graphs
        /// </summary>
        private Rem.Types.GraphLocation primaryGraphs;
        #endregion

        /// <summary>
        /// current overlay selection.
        /// </summary>
        private FreeStyleOverlaySelection currentOverlaySelection = new FreeStyleOverlaySelection();

        /// <summary>
        /// compression ratio resolution.
        /// </summary>
        private CompressionRatioResolution compressionRatioResolution = CompressionRatioResolution.OneOctave;

        /// <summary>
        /// Visibility of curves (Freestyle Only)
        /// </summary>
        private Visibility curveVisibility = new Visibility(numberOfCurves);

        /******************************************************
         * constructor declaration.
         ******************************************************/

        /// <summary>
        /// Initializes a new instance of the FreeStyleView class.
        /// </summary>
        public FreeStyleView()
        {
            // The backing fields are written directly, so building the object raises no change
            // notification. The values match the DefaultValue attributes on ViewMode and
            // ViewModeScale, so the property grid shows them as unchanged and XmlSerializer leaves
            // them out of the saved file.
            this.viewMode = viewModeDefaultValue;
            this.viewModeScale = viewModeScaleDefaultValue;
        }

        /******************************************************
         * public Get / Set declaration.
         ******************************************************/

        /// <summary>
        /// Gets or sets a value indicating which view mode will be selected in the single measurement view.
        /// </summary>
        /// <returns>view mode only the frequency, gain, or SPL.</returns>
        [ComponentType.Browsable(true)]
        [ComponentType.DefaultValue(viewModeDefaultValue)]
        [GlobalizedProperty("ViewModeFreeStyle", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        [ComponentType.TypeConverter(typeof(Rem.Types.FreeStyleViewModeConverter))]
        public override Rem.Types.ViewMode ViewMode
        {
            get
            {
                return base.ViewMode;
            }

            set
            {
                // Values outside FreeStyleViewModes are dropped without an exception, so the
                // previous mode stays. A property grid edit or an XML load with an unsupported
                // mode leaves the constructor default, Gain, in place.
                if (Rem.Types.FreeStyleViewModes.Contains(value))
                {
                    base.ViewMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets where the OD gain mode will be displayed.
        /// </summary>
        [ComponentType.Browsable(true)]
        [ComponentType.DefaultValue(viewModeScaleDefaultValue)]
        [GlobalizedProperty("ViewModeScaleFreeStyle", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        [ComponentType.TypeConverter(typeof(Vsm.Types.GraphTypeConverter))]
        public override Vsm.Types.GraphType ViewModeScale
        {
            // same as base
            get
            {
                return base.ViewModeScale;
            }

            set
            {
                base.ViewModeScale = value;
            }
        }

        /// <summary>
        /// Gets or sets frequency weighting.
        /// </summary>
        [ComponentType.Browsable(true)]
        [ComponentType.DefaultValue(frequencyWeightingDefaultValue)]
        [GlobalizedProperty("FrequencyWeightingFreeStyle", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        [ComponentType.TypeConverter(typeof(Rem.Types.FrequencyWeightingConverter))]
        public Rem.Types.FrequencyWeighting FrequencyWeighting
        {
            get
            {
                return this.frequencyWeighting;
            }

            set
            {
                // This raises a FrequencyWeighting notification even when the current mode makes
                // UseFrequencyWeighting return None.
                this.SetAndNotify<Rem.Types.FrequencyWeighting>(ref this.frequencyWeighting, value, ViewOptionsNotificationID.FrequencyWeighting);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not to use frequency weighting.
        /// This is a convenient property because the view mode doesn't allow frequency weighting.
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        public Rem.Types.FrequencyWeighting UseFrequencyWeighting
        {
            get
            {
                // The stored weighting applies only in Gain mode on the Simple graph type. In
                // every other combination this returns None, but the stored value is kept. For
                // example, with weighting W saved, Gain plus Simple gives W, SPL gives None, and
                // switching back to Gain plus Simple gives W again.
                if (this.viewMode == Rem.Types.ViewMode.Gain && this.viewModeScale == Vsm.Types.GraphType.Simple)
                {
                    return this.frequencyWeighting;
                }
                else
                {
                    // The stored frequencyWeighting field is not cleared here, so the user's
                    // choice survives a change of view mode.
                    return Rem.Types.FrequencyWeighting.None;
                }
            }
        }

        /// <summary>
        /// Gets or sets current overlay selection options.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.ExpandableObjectConverter<FreeStyleOverlaySelection, Overlay>))]
        [GlobalizedProperty("FreeStyleOverlaySelection", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public FreeStyleOverlaySelection FreeStyleOverlaySelection
        {
            get
            {
                return this.currentOverlaySelection;
            }

            set
            {
                // The incoming object is copied into the existing instance instead of replacing
                // the reference. Anyone holding the object from CurrentOverlaySelection or from
                // this getter keeps seeing the current selection.
                this.currentOverlaySelection.Initialize(value);
            }
        }

        /// <summary>
        /// Gets overlay selection item for the current scheme, view mode and graph location.
        /// </summary>
        public override OverlaySelectionBase CurrentOverlaySelection
        {
            get
            {
                // This is the same instance as FreeStyleOverlaySelection, exposed through the base
                // type for code that works on any view.
                return this.currentOverlaySelection;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether or not to use the delta view.
        /// </summary>
        [ComponentType.TypeConverter(typeof(Utility.OnOffConverter))]
        [GlobalizedProperty("DeltaView", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        [ComponentType.DefaultValue(false)]
        public override bool DeltaView
        {
            get
            {
                return this.deltaView;
            }

            set
            {
                // This raises a DeltaView notification through SetAndNotify, the same as the other
                // view options.
                this.SetAndNotify<bool>(ref this.deltaView, value, ViewOptionsNotificationID.DeltaView);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the view mode is graph view mode.
        /// </summary>
        [XmlSerialization.XmlIgnore]
        [ComponentType.Browsable(false)]
        public override bool OnTargetView
        {
            get  
            {
                // The free style view never reports a target view, and the setter discards
                // whatever it is given.
                return false;
            }

            set // ##SetterRequired
            {
            }
        }

        /// <summary>
        /// Gets or sets compression ratio resolution.
        /// </summary>
        [GlobalizedProperty("CompressionRatioResolution", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        [ComponentType.DefaultValue(CompressionRatioResolution.OneOctave)]
        public CompressionRatioResolution CompressionRatioResolution
        {
            get
            {
                return this.compressionRatioResolution;
            }

            set
            {
                // This raises a CompressionRatioResolution notification through SetAndNotify.
                this.SetAndNotify<CompressionRatioResolution>(ref this.compressionRatioResolution, value, ViewOptionsNotificationID.CompressionRatioResolution);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of each curve.
        /// </summary>
        /// <remarks>
        /// The user can select which curves should be visible
        /// </remarks>
        [XmlSerialization.XmlIgnore]
        public override Visibility CurveVisibility
        {
            get 
            {
                // The property is marked XmlIgnore, so curve visibility is not saved. Each new
                // instance starts with a Visibility sized for numberOfCurves, which is six.
                return curveVisibility;
            }

            set 
            {
                this.curveVisibility = value;
            }
        }

        #region GraphLocation

        /// <summary>
        /// Gets or sets a value indicating whether the view will be in primary graph location
        /// or in secondary graph location.
        /// The setter has to be public because it is in OptionBase.
        /// </summary>
        /// <returns>graph location between primary or secondary.</returns>
        [XmlSerialization.XmlIgnore]
        [ComponentType.Browsable(false)]
        public Rem.Types.GraphLocation PrimaryGraphs
        {
            get
            {
                return this.primaryGraphs;
            }

            set
            {
                // The property is marked XmlIgnore, so the graph location is held for the session
                // only. Changes still raise PrimaryGraphs notifications.
                SetAndNotify<Rem.Types.GraphLocation>(ref this.primaryGraphs, value, ViewOptionsNotificationID.PrimaryGraphs);
            }
        }

        #endregion

        #region ICloneable
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return this.Clone<FreeStyleView>(this);
        }
        #endregion
    }

    /// <summary>
    /// Overlay selection class for free style (ICloneable).
    /// </summary>
    /// <remarks>
    /// Although this class is derrived from OverlaySelectionBase class, freestyle option used
    /// to have its own class before by implementing it from scratch.
    /// It was changed since VSM option overhauling.
    /// </remarks>
    public class FreeStyleOverlaySelection : OverlaySelectionBase
    {
        /******************************************************
         * constructor declaration
         ******************************************************/

        /// <summary>
        /// Initializes a new instance of the FreeStyleOverlaySelection class.
        /// </summary>
        public FreeStyleOverlaySelection()
        {
            // The values are set through the properties so the starting state matches their
            // DefaultValue(true) attributes. The property grid then shows them as unchanged, and
            // XmlSerializer leaves them out of the saved file.
            this.SpeechBanana = true;
            this.UnheardArea = true;
        }

        /******************************************************
         * public get / set declaration
         ******************************************************/

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the pictures. (Freestyle default = false
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool Pictures
        {
            get
            {
                // These overrides only pass through to the base. They exist to attach the
                // freestyle DefaultValue and visibility attributes, which decide what the property
                // grid shows as changed and what is written to XML.
                return base.Pictures;
            }

            set
            {
                base.Pictures = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the severity. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool Severity
        {
            get
            {
                return base.Severity;
            }

            set
            {
                base.Severity = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the unheard area. (Freestyle default = true)
        /// </summary>
        [ComponentType.DefaultValue(true)]
        public override bool UnheardArea
        {
            get
            {
                return base.UnheardArea;
            }

            set
            {
                base.UnheardArea = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the speech banana. (Freestyle default = true)
        /// </summary>
        [ComponentType.DefaultValue(true)]
        public override bool SpeechBanana
        {
            get
            {
                return base.SpeechBanana;
            }

            set
            {
                base.SpeechBanana = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the speech letters. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool SpeechLetters
        {
            get
            {
                return base.SpeechLetters;
            }

            set
            {
                base.SpeechLetters = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the target curve. (Freestyle default = false)
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        [ComponentType.DefaultValue(false)]
        public override bool TargetCurve
        {
            get
            {
                // The Browsable(false) and XmlIgnore attributes keep this overlay out of the grid
                // and out of the saved file for free style. It can still be set in code, but that
                // setting is not saved.
                return base.TargetCurve;
            }

            set
            {
                base.TargetCurve = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the target aided audiogram. (Freestyle default = false) 
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        [ComponentType.DefaultValue(false)]
        public override bool TargetAidedAudiogram
        {
            get
            {
                // This is hidden and not saved, the same as TargetCurve.
                return base.TargetAidedAudiogram;
            }

            set
            {
                base.TargetAidedAudiogram = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the peak curve. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool PeakCurve
        {
            get
            {
                return base.PeakCurve;
            }

            set
            {
                base.PeakCurve = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the reference curve. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool ReferenceCurve
        {
            get
            {
                return base.ReferenceCurve;
            }

            set
            {
                base.ReferenceCurve = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the referenced audiogram. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool ReferencedAudiogram
        {
            get
            {
                return base.ReferencedAudiogram;
            }

            set
            {
                base.ReferencedAudiogram = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the REUG in the direct audio input measurement. (Freestyle default = false)
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        [ComponentType.DefaultValue(false)]
        public override bool UsedReug
        {
            get
            {
                // This is hidden and not saved in free style.
                return base.UsedReug;
            }

            set
            {
                base.UsedReug = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the measured REOR or REOG. (Freestyle default = false)
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        [ComponentType.DefaultValue(false)]
        public override bool MeasuredReorReog
        {
            get
            {
                // This is hidden and not saved in free style.
                return base.MeasuredReorReog;
            }

            set
            {
                base.MeasuredReorReog = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the measured REUR or REUG. (Freestyle default = false)
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        [ComponentType.DefaultValue(false)]
        public override bool MeasuredReurReug
        {
            get
            {
                // This is hidden and not saved in free style.
                return base.MeasuredReurReug;
            }

            set
            {
                base.MeasuredReurReug = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the normal audiogram
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        public override bool NormalAudiogram
        {
            get
            {
                // This has no DefaultValue and is marked XmlIgnore, so its value comes from the
                // base and is never saved here.
                return base.NormalAudiogram;
            }

            set
            {
               base.NormalAudiogram = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the personal speech banana. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool PersonalSpeechBanana
        {
            get
            {
                return base.PersonalSpeechBanana;
            }

            set
            {
                base.PersonalSpeechBanana = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the Visible Speech.
        /// </summary>
        [ComponentType.Browsable(false)]
        [XmlSerialization.XmlIgnore]
        public override bool VisibleSpeech
        {
            get
            {
                // This is hidden and not saved, and its value comes from the base.
                return base.VisibleSpeech;
            }

            set
            {
                base.VisibleSpeech = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the percentile. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool Percentile
        {
            get
            {
                return base.Percentile;
            }

            set
            {
                base.Percentile = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the Compression ratio. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool CompressionRatio
        {
            get
            {
                return base.CompressionRatio;
            }

            set
            {
                base.CompressionRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to display the Tinnitus. (Freestyle default = false)
        /// </summary>
        [ComponentType.DefaultValue(false)]
        public override bool Tinnitus
        {
            get
            {
                return base.Tinnitus;
            }

            set
            {
                base.Tinnitus = value;
            }
        }
    }
}
