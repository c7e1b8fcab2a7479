/*
 * Holds the settings for the speech view, reached through a singleton base class. They cover tone
 * audiogram and Stenger switches, two norm data curve file names with a ruler switch, a view mode,
 * a score presentation, a PTA/SII switch and a row sorting choice. Each setter goes through
 * SetAndNotify. The nested NormDataFileNameEditor gives both curve properties a file dialog that
 * opens in a NormData folder with a norm data file filter. Several settings are kept out of sight
 * in the property grid through PropertyVisible or PropertyOrder attributes.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Shares its instance handling with other view options through BaseViewOptionsSingleton. The
    /// public parameterless constructor is still there for callers that create an instance
    /// directly.
    /// </summary>
    public class SpeechViewOptions : BaseViewOptionsSingleton<SpeechViewOptions>, ISpeechViewOptions
    {
        public SpeechViewOptions()
        {

        }

        private const bool ShowToneAudiogramDefault = true;
        private bool showToneAudiogram = ShowToneAudiogramDefault;
        /// <summary>
        /// Starts on. PropertyVisible(Invisible) keeps it out of the property grid, so it changes
        /// only through code.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowToneAudiogramDefault)]
        [GlobalizedProperty("ShowToneAudiogram", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [PropertyVisible(typeof(Invisible))]
        public bool ShowToneAudiogram
        {
            get
            {
                return showToneAudiogram;
            }
            set
            {
                SetAndNotify(ref showToneAudiogram, value);
            }
        }

        /// <summary>
        /// Stenger display starts off and can be toggled in the grid.
        /// </summary>
        private const bool ShowStengerDefault = false;
        private bool showStenger = ShowStengerDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowStengerDefault)]
        [GlobalizedProperty("ShowStenger", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool ShowStenger
        {
            get
            {
                return showStenger;
            }
            set
            {
                SetAndNotify(ref showStenger, value);
            }
        }

        /// <summary>
        /// Holds a file name chosen through NormDataFileNameEditor. It starts empty, has no
        /// DefaultValue, and the setter does not check that the file exists.
        /// </summary>
        string _normDataCurve1 = string.Empty;
        /// <summary>
        /// Orders 1, 2 and 3 place ShowNormDataRuler between the two curve file names.
        /// </summary>
        [PropertyOrder(1)]
        [Editor(typeof(NormDataFileNameEditor), typeof(UITypeEditor))]
        [GlobalizedProperty("NormDataCurve1", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string NormDataCurve1
        {
            get { return _normDataCurve1; }
            set { SetAndNotify(ref _normDataCurve1, value); }
        }

        string _normDataCurve2 = string.Empty;
        [PropertyOrder(3)]
        [Editor(typeof(NormDataFileNameEditor), typeof(UITypeEditor))]
        [GlobalizedProperty("NormDataCurve2", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string NormDataCurve2
        {
            get { return _normDataCurve2; }
            set { SetAndNotify(ref _normDataCurve2, value); }
        }

        /// <summary>
        /// Defaults to GraphView. It uses PropertyOrderAttribute.Hidden, as RowSorting does.
        /// </summary>
        private const MeasurementViewMode SpeechViewModeDefault = MeasurementViewMode.GraphView;
        MeasurementViewMode _speechViewMode = SpeechViewModeDefault;
        [DefaultValue(SpeechViewModeDefault)]
        [PropertyOrder(PropertyOrderAttribute.Hidden)]
        [GlobalizedProperty("SpeechViewMode", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public MeasurementViewMode SpeechViewMode
        {
            get { return _speechViewMode; }
            set { SetAndNotify(ref _speechViewMode, value); }
        }

        /// <summary>
        /// Scores are shown as percentages unless this is changed.
        /// </summary>
        private const ScorePresentation ScorePresentationDefault = ScorePresentation.Percentage;
        ScorePresentation _scorePresentation = ScorePresentationDefault;
        [DefaultValue(ScorePresentationDefault)]
        [GlobalizedProperty("ScorePresentation", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public ScorePresentation ScorePresentation
        {
            get { return _scorePresentation; }
            set { SetAndNotify(ref _scorePresentation, value); }
        }

        private const bool ShowNormDataRulerDefault = false;
        private bool showNormDataRuler = ShowNormDataRulerDefault;
        [PropertyOrder(2)]
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowNormDataRulerDefault)]
        [GlobalizedProperty("ShowNormDataRuler", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public bool ShowNormDataRuler
        {
            get
            {
                return showNormDataRuler;
            }
            set
            {
                SetAndNotify(ref showNormDataRuler, value);
            }
        }

        /// <summary>
        /// Subfolder name, beside the assembly, where the norm data dialog starts.
        /// </summary>
        const string NormDataSubPath = "NormData";

        /// <summary>
        /// Nested and public so the Editor attributes on NormDataCurve1 and NormDataCurve2 can name
        /// it.
        /// </summary>
        public class NormDataFileNameEditor : FileNameEditor
        {
            protected override void InitializeDialog(OpenFileDialog openFileDialog)
            {
                // The base call runs first because it sets up the dialog, and the filter and
                // folder set afterwards override its choices.
                base.InitializeDialog(openFileDialog);
                openFileDialog.Filter = StringResource.NormDataFileFilter;

                // The dialog starts in %APP_DIRECTORY%/NormData
                string directory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // GetExecutingAssembly is the assembly that holds this editor, so the folder is
                // NormData next to that assembly.
                directory = Path.Combine(directory, NormDataSubPath);
                openFileDialog.InitialDirectory = directory;
            }
        }

        /// <summary>
        /// Starts on and is hidden from the grid by PropertyVisible(Invisible).
        /// </summary>
        private const bool ShowPtaSiiDefault = true;
        private bool showPtaAndSii = ShowPtaSiiDefault;
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(ShowPtaSiiDefault)]
        [GlobalizedProperty("ShowPTA_SII_Speech", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [PropertyVisible(typeof(Invisible))]
        public bool ShowPTA_SII
        {
            get
            {
                return showPtaAndSii;
            }
            set
            {
                SetAndNotify(ref showPtaAndSii, value);
            }
        }

        /// <summary>
        /// Rows keep their stored order by default. Like SpeechViewMode, this setting uses the
        /// Hidden order value.
        /// </summary>
        private const SortingOptions RowSortingDefault = SortingOptions.StoredOrder;
        SortingOptions _rowSorting = RowSortingDefault;
        [DefaultValue(RowSortingDefault)]
        [PropertyOrder(PropertyOrderAttribute.Hidden)]
        [GlobalizedProperty("RowSorting", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public SortingOptions RowSorting
        {
            get { return _rowSorting; }
            set { SetAndNotify(ref _rowSorting, value); }
        }
    }
}
