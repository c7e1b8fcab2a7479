/*
 * Holds the configuration shared by all users: a shared folder path, a custom report folder path,
 * two flags and a severity overlay. The two path setters replace the legacy path under the common
 * application data folder with the matching path under the default root before storing it. The
 * overlay is read through the explicit interface getter, which fills in six default bands when the
 * overlay is empty, or else fills in missing headlines for the first six bands. SeverityBand
 * stores its color as a string and serializes its headline only when it differs from the default.
 * SeverityOverlay wraps a list of bands and adds an index, a count and a change event.
 */
namespace BriteMex.Kernel.Data.Types
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml.Serialization;

	using BriteMex.Diagnostics;
	using BriteMex.LowLevelUtility;
	using BriteMex.Plugin;
	using BriteMex.Utility;

	using Point = System.Drawing.Point;

	/// <summary>
	/// Type containing information loaded from configuration-file.
	/// For declaration see configuration.xsd in Interfaces
	/// </summary>
	public class TheAllUsersKernelConfiguration : IAllUsersKernelConfiguration
    {
	    /// <summary>
	    /// Relative subfolder that is appended to both the legacy root and the default root, so the
	    /// two report paths can be compared and mapped onto each other.
	    /// </summary>
	    private const string _sharedReportsPath = "Shared\\Reports";

        private string _sharedFolderPath;
        private bool _useSharedPath;
        private SeverityOverlay _severityOverlay;
        /// <summary>
        /// The constructor replaces this empty value with the default reports folder, so a new
        /// instance never exposes the empty string.
        /// </summary>
        private string _customReportFolderPath = string.Empty;
        private bool _useAllUserBackupMeasurementDataFolder;
		/// <summary>
		/// Root that the setters compare against; a value under it is mapped onto the matching path
		/// under DefaultSharedPath.
		/// </summary>
		private readonly string _legacyPath = Path.Combine(InstalledInfo.CommonApplicationData, "Legacy Jaltatec");
		private static readonly string DefaultSharedPath = System.IO.Path.Combine(InstalledInfo.CommonApplicationData, "Jaltatec");

		/// <summary>
		/// The report path is assigned through its setter, so the default goes through the same
		/// legacy check and trace as loaded values. The overlay starts empty and gets its default
		/// bands on the first read through the interface.
		/// </summary>
		public TheAllUsersKernelConfiguration()
        {
            _severityOverlay = new SeverityOverlay();
            CustomReportFolderPath = Path.Combine(DefaultSharedPath, _sharedReportsPath);
        }

		public string SharedFolderPath
        {
            get { return _sharedFolderPath; }
            set
            {
                var backwardCompatibilityPath = Path.Combine(_legacyPath, "Shared");
                // Only an exact string match is remapped, so a value that differs in case or has a
                // trailing separator is stored as given. Example: the legacy root plus "Shared" is
                // stored as DefaultSharedPath plus "Shared".
                if (value == backwardCompatibilityPath)
                {
                    _sharedFolderPath = Path.Combine(DefaultSharedPath, "Shared");
                }
                else
                {
                    _sharedFolderPath = value;
                }
				// The trace records the value that was passed in, before any remapping.
				OdsTrace.Instance.WriteVerbose("Shared folder set to : " + value);
			}
        }

		public string CustomReportFolderPath
        {
            get { return _customReportFolderPath; }
            set
            {
                string backwardCompatibilityPath = Path.Combine(_legacyPath, _sharedReportsPath);
                // Same exact-match remap as SharedFolderPath, applied to the legacy Shared\Reports
                // path.
                if (value == backwardCompatibilityPath)
                {
                    _customReportFolderPath = Path.Combine(DefaultSharedPath, _sharedReportsPath); ;
                }
                else
                {
                    _customReportFolderPath = value;
                }
				// The trace records the stored path, that is the path after any remapping.
				OdsTrace.Instance.WriteVerbose("Custom Report folder set to : " + _customReportFolderPath);
			}
        }

        public bool UseSharedPath
        {
            get { return _useSharedPath; }
            set { _useSharedPath = value; }
        }

        /// <summary>
        /// Only callers that go through the interface get the defaults filled in; the public
        /// SeverityOverlay property returns the overlay unchanged.
        /// </summary>
        ISeverityOverlay IAllUsersKernelConfiguration.SeverityOverlay
        {
            get
            {
                // In the else branch only those of indexes 0 to 5 that exist in the overlay are
                // read, so a non-empty overlay may hold fewer than six bands.
                if (_severityOverlay.SeverityBands.Count == 0)
                {

                    // The six default bands are contiguous: each upper boundary equals the next
                    // lower one, covering -100 to 2000. Their black fill has alpha values from 5
                    // to 80, rising in steps of 15. Headline Y positions come from the
                    // four-argument constructor, for example 30 for the -100 band and 275 for the
                    // 250 band.
                    _severityOverlay.Add(new SeverityBand(-100, 250, System.Drawing.Color.FromArgb(5, 0, 0, 0), StringResource.SeverityNormal));
                    _severityOverlay.Add(new SeverityBand(250, 400, System.Drawing.Color.FromArgb(20, 0, 0, 0), StringResource.SeverityMild));
                    _severityOverlay.Add(new SeverityBand(400, 560, System.Drawing.Color.FromArgb(35, 0, 0, 0), StringResource.SeverityModerate));
                    _severityOverlay.Add(new SeverityBand(560, 700, System.Drawing.Color.FromArgb(50, 0, 0, 0), StringResource.SeverityModerateToSevere));
                    _severityOverlay.Add(new SeverityBand(700, 900, System.Drawing.Color.FromArgb(65, 0, 0, 0), StringResource.SeveritySevere));
                    _severityOverlay.Add(new SeverityBand(900, 2000, System.Drawing.Color.FromArgb(80, 0, 0, 0), StringResource.SeverityProfound));
                }
                else
                {
                    //Assign default names if the first six bands Headline is null (used when started after language switch)
                    if (_severityOverlay.Count > 0 && _severityOverlay[0].Headline == null)
                    {
                        // A null headline is set to the default text here, and the band's default
                        // is updated too. The two then match, so ShouldSerializeHeadline leaves
                        // the headline out when saving.
                        _severityOverlay[0].SetDefaultHeadline(StringResource.SeverityNormal);
                    }

                    if (_severityOverlay.Count > 1 && _severityOverlay[1].Headline == null)
                    {
                        _severityOverlay[1].SetDefaultHeadline(StringResource.SeverityMild);
                    }

                    if (_severityOverlay.Count > 2 && _severityOverlay[2].Headline == null)
                    {
                        _severityOverlay[2].SetDefaultHeadline(StringResource.SeverityModerate);
                    }

                    if (_severityOverlay.Count > 3 && _severityOverlay[3].Headline == null)
                    {
                        _severityOverlay[3].SetDefaultHeadline(StringResource.SeverityModerateToSevere);
                    }

                    if (_severityOverlay.Count > 4 && _severityOverlay[4].Headline == null)
                    {
                        _severityOverlay[4].SetDefaultHeadline(StringResource.SeveritySevere);
                    }

                    if (_severityOverlay.Count > 5 && _severityOverlay[5].Headline == null)
                    {
                        _severityOverlay[5].SetDefaultHeadline(StringResource.SeverityProfound);
                    }
                }

                // Returns the same object held in _severityOverlay, now with its defaults or
                // headlines filled in.
                return SeverityOverlay;
            }
        }

        
        /// <summary>
        /// Returns the overlay as stored, without the default filling; the setter replaces the
        /// whole object.
        /// </summary>
        public SeverityOverlay SeverityOverlay
        {
            get { return _severityOverlay; }
            set { _severityOverlay = value; }
        }

        public bool UseAllUserBackupMeasurementDataFolder
        {
            get { return _useAllUserBackupMeasurementDataFolder; }
            set { _useAllUserBackupMeasurementDataFolder = value; }
        }
    }

	/// <summary>
	/// This class defines the different severity bands, their colors etc.
	/// </summary>
	public class SeverityBand : ISeverityBand
    {
        private int _lowerBoundary;
        private int _upperBoundary;
        /// <summary>
        /// The color is kept as a string and converted with ColorConverter. Only this string form,
        /// through SeverityColor, is serialized, because the Color property is XmlIgnore.
        /// </summary>
        private string _color;
        /// <summary>
        /// Compared with _headline in ShouldSerializeHeadline to decide whether the headline is
        /// written out.
        /// </summary>
        private string _defaultHeadline;
        private string _headline;
        private Point _headlinePosition;

        /// <summary>
        /// Leaves the boundaries at zero, the headline and default headline at null and the
        /// position at (0,0). A band created this way without a headline is later filled in by the
        /// overlay's interface getter.
        /// </summary>
        public SeverityBand()
        {
        }

        /// <summary>
        /// Constructor that use default position for headline
        /// </summary>
        /// <param name="lowerBoundary">The lower boundary.</param>
        /// <param name="upperBoundary">The upper boundary.</param>
        /// <param name="color">the severity overlay color.</param>
        /// <param name="headline">The headline for severity band.</param>
        public SeverityBand(int lowerBoundary, int upperBoundary, System.Drawing.Color color, string headline)
        {
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundary;
            SeverityColor = ColorConverter.FromColor(color);
            Headline = headline;
            // The headline X position is fixed at 126 for every band built by this constructor.
            _headlinePosition.X = 126;
            // For a negative lower boundary Y is fixed at 30; otherwise Y is the lower boundary
            // plus 25, for example 400 gives 425.
            if (lowerBoundary < 0)
            {
                _headlinePosition.Y = 30;
            }
            else
            {
                _headlinePosition.Y = lowerBoundary + 25;
            }
            // The default matches the headline, so a newly built band does not serialize its
            // headline until the headline is changed.
            _defaultHeadline = headline;
        }

        public SeverityBand(int lowerBoundary, int upperBoundary, System.Drawing.Color color, string headline, Point headlinePosition)
        {
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundary;
            SeverityColor = ColorConverter.FromColor(color);
            Headline = headline;
            HeadlinePosition = headlinePosition;
            _defaultHeadline = headline;
        }

        public int LowerBoundary
        {
            get { return _lowerBoundary; }
            set { _lowerBoundary = value; }
        }

        public int UpperBoundary
        {
            get { return _upperBoundary; }
            set { _upperBoundary = value; }
        }


        /// <summary>
        /// This property is read-only and is converted from the stored string on every read.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color Color
        {
            get { return ColorConverter.ToColor(_color); }
        }

        
        public string SeverityColor
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Should the serializer be included the <see cref="Headline"/> property 
        /// </summary>
        /// <returns>True if serialization should be include the <see cref="Headline"/> property</returns>
        public bool ShouldSerializeHeadline()
        {
            // Do not serialize if the actual text are the same as default one
            // Next time application starts the plugins will load the default texts 
            if (_defaultHeadline != _headline)
            {
                // This is also true when only one of the two values is null, so a cleared headline
                // is still written out.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the default text of the headline
        /// </summary>
        /// <param name="defaultHeadline">The actual text</param>
        public void SetDefaultHeadline(string defaultHeadline)
        {
            // The default is always replaced, but the headline is only overwritten when it is null
            // or empty. An edited headline therefore survives, and because it now differs from the
            // new default it is serialized.
            _defaultHeadline = defaultHeadline;
            if (string.IsNullOrEmpty(_headline))
            {
                _headline = defaultHeadline;
            }
        }

        /// <summary>
        /// The text that should be displayed on the left side of the Money Map
        /// </summary>
        public string Headline
        {
            get { return _headline; }
            set { _headline = value; }
        }

		public Point HeadlinePosition
		{
			get { return _headlinePosition; }
			set { _headlinePosition = value; }
		}
	}

	/// <summary>
	/// This class is used to store and configure severity overlays.
	/// </summary>
	public class SeverityOverlay : ISeverityOverlay
    {
        /// <summary>
        /// The setter and the list constructor store the caller's list itself, so later changes to
        /// that list show up here.
        /// </summary>
        private List<SeverityBand> _severityBands = new List<SeverityBand>();

        #region Contructors
        public SeverityOverlay()
        {
        }

        public SeverityOverlay(List<SeverityBand> severityBands)
        {
            SeverityBands = severityBands;
        }
        #endregion

        #region Events
        /// <summary>
        /// The event to use when subscribing to changes for this object.
        /// </summary>
        public event EventHandler SeverityOverlayDataChanged;

        /// <summary>
        /// Called when [SeverityOverlay data changed].
        /// </summary>
        public void OnSeverityOverlayDataChanged()
        {
            // With no subscribers the event is not raised, and a warning trace is written instead.
            if (SeverityOverlayDataChanged != null)
            {
                SeverityOverlayDataChanged(this, new EventArgs());
            }
            else
            {
				OdsTrace.Instance.WriteWarning("No-one is listening for the SeverityOverlay.SeverityOverlayDataChangedEvent...");
			}
        }
        #endregion
	
		/// <summary>
		/// Appends the band as given, without checking its order or overlap with existing bands.
		/// </summary>
		public void Add(SeverityBand severityBand)
        {
            _severityBands.Add(severityBand);
        }

        public List<SeverityBand> SeverityBands
        {
            get { return _severityBands; }
            set { _severityBands = value; }
        }

        public int Count
        {
            get { return _severityBands.Count; }
        }

        /// <summary>
        /// The indexer is read-only and throws for an index outside 0 to Count-1; the interface
        /// getter checks Count before each access.
        /// </summary>
        public ISeverityBand this[int index]
        {
            get { return _severityBands[index]; }
        }
	}
}
