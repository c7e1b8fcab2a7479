/*
 * View options for the Rem tool and the colors its curves are drawn with. RemView keeps each
 * option in a field, and most setters go through SetAndNotify with a ViewOptionsNotificationID, so
 * listeners learn which option changed; StassSampleWindow assigns directly instead.
 * ColorCollection holds a current and a default color for each curve type, writes only changed
 * colors, and maps a test type and curve index to a Color. RemView subscribes to its
 * ColorCollection in the constructor and re-raises any color change as a CurveColor notification.
 * For this reason the collection and both window appearances are updated in place and never
 * replaced.
 */
using System;
using System.Drawing;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [System.Xml.Serialization.XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class RemView : RemBaseOptions<ViewOptionsNotificationID>, ICloneable
    {
        /// <summary>
        /// Owned for the whole life of the view. The constructor's event subscription is attached
        /// to this instance, so swapping in another collection would detach it.
        /// </summary>
        private ColorCollection curveColors = new ColorCollection();
        private bool showRecordedCurves = true;
        private bool broadbandCorrection = true;
        private CurveStyle curveStyle = CurveStyle.Smooth;
        private StassAveragingInterval stassSampleWindow = StassAveragingInterval.Normal;
        /// <summary>
        /// The monaural and binaural windows each get their own appearance, both starting from the
        /// same 200 by 400 default.
        /// </summary>
        private OnTopModeAppearance monauralAppearance = new OnTopModeAppearance();
        private OnTopModeAppearance binauralAppearance = new OnTopModeAppearance();


        /// <summary>
        /// This static property indicates if the application is running in "readonly" mode. This is the mode where 
        /// several "tools" like Rem can be started in editor mode simultaneously. If the content is changed in one
        /// of the programs it is reflected in the other programs.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        internal static ReadOnly ReadOnly;

        [System.ComponentModel.DefaultValue(showRecordedCurvesDefault)]
        [System.ComponentModel.TypeConverter(typeof (OnOffConverter))]
        [GlobalizedProperty("ShowRecordedCurves", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public bool ShowRecordedCurves
        {
            get { return showRecordedCurves; }
            set
            {
                // SetAndNotify receives the field by ref so it can store the value and raise
                // ShowRecordedCurves in one call.
                SetAndNotify(ref showRecordedCurves, value, ViewOptionsNotificationID.ShowRecordedCurves);
            }
        }

        /// <summary>
        /// Must match the field initializer above. XmlSerializer leaves out a value equal to its
        /// DefaultValue, and the field initializer is what restores that value on load.
        /// </summary>
        private const bool showRecordedCurvesDefault = true;

        /// <summary>
        /// Excluded from XML and hidden from the grid, so it starts true on every load regardless
        /// of what was set before saving.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false), System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.DefaultValue(broadbandCorrectionDefault)]
        [System.ComponentModel.TypeConverter(typeof (OnOffConverter))]
        [GlobalizedProperty("BroadbandCorrection", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public bool BroadbandCorrection
        {
            get { return broadbandCorrection; }
            set
            {
                SetAndNotify(ref broadbandCorrection, value, ViewOptionsNotificationID.BroadbandCorrection);
            }
        }

        private const bool broadbandCorrectionDefault = true;


        [System.ComponentModel.DefaultValue(curveStyleDefault)]
        [GlobalizedProperty("CurveStyle", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public CurveStyle CurveStyle
        {
            get { return curveStyle; }
            set
            {
                SetAndNotify(ref curveStyle, value, ViewOptionsNotificationID.CurveStyle);
            }
        }

        private const CurveStyle curveStyleDefault = CurveStyle.Smooth;

        [System.ComponentModel.DefaultValue(stassSampleWindowDefault)]
        [GlobalizedProperty("StassSampleWindow", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public StassAveragingInterval StassSampleWindow
        {
            get { return stassSampleWindow; }
            // A plain assignment: unlike its neighbours, this raises no notification, so listeners
            // learn of a change only when they next read the property.
            set { stassSampleWindow = value; }
        }

        private const StassAveragingInterval stassSampleWindowDefault = StassAveragingInterval.Normal;

        [System.ComponentModel.Browsable(false), System.Xml.Serialization.XmlIgnore]
        public int StassAveragingSampleWindow
        {
            // Exposes the enum's underlying integer, so the window length is whatever number each
            // StassAveragingInterval member is declared with.
            get { return (int)stassSampleWindow; }
        }

        [System.ComponentModel.DefaultValue(dualGraphViewDefault)]
        [GlobalizedProperty("DualGraphView", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        public DualGraphView DualGraphView
        {
            get { return dualGraphView; }
            set
            {
                // Raises DualGraphView. The backing field starts at None, matching the attribute.
                SetAndNotify(ref dualGraphView, value, ViewOptionsNotificationID.DualGraphView);
            }
        }

        private const DualGraphView dualGraphViewDefault = DualGraphView.None;
        /// <summary>
        /// Declared after the property but initialized before the constructor body runs, like every
        /// field initializer.
        /// </summary>
        private DualGraphView dualGraphView = dualGraphViewDefault;


        /// <summary>
        /// Exists only at runtime: XmlIgnore keeps it out of saved files, so each load starts at
        /// FittingMode.None.
        /// </summary>
        [System.ComponentModel.DefaultValue(fittingModeDefault)]
        [System.ComponentModel.BrowsableAttribute(false), System.Xml.Serialization.XmlIgnore]
        public FittingMode FittingMode
        {
            get { return fittingMode; }
            set
            {
                SetAndNotify(ref fittingMode, value, ViewOptionsNotificationID.FittingMode);
            }
        }

        private const FittingMode fittingModeDefault = FittingMode.None;
        private FittingMode fittingMode = fittingModeDefault;

        [System.ComponentModel.Browsable(false)]
        public OnTopModeAppearance MonauralAppearance
        {
            get { return monauralAppearance; }
            // Goes through OnTopModeAppearance.Initialize, which hands the incoming window
            // appearance to the existing one's Initialize, so the instance held here is never
            // replaced.
            set { monauralAppearance.Initialize(value); }
        }

        [System.ComponentModel.Browsable(false)]
        public OnTopModeAppearance BinauralAppearance
        {
            get { return binauralAppearance; }
            set { binauralAppearance.Initialize(value); }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsLiveVideoOtoscopyActive
        {
            get { return isLiveVideoOtoscopyActive; }
            set {
                // Has no DefaultValue attribute, so XmlSerializer writes it on every save even
                // when it is false.
                SetAndNotify(ref isLiveVideoOtoscopyActive, value, ViewOptionsNotificationID.LiveVideoOtoscopyActive);
            }
        }

        private const bool isLiveVideoOtoscopyActiveDefault = false;
        private bool isLiveVideoOtoscopyActive;


        /// <summary>
        /// The reug curve auto-filled in fft session.
        /// A reference to this curve has to be saved here to be able to fill the associated reur left or 
        /// reur right curve Target values
        /// </summary>
        [System.ComponentModel.Browsable(false), System.Xml.Serialization.XmlIgnore]
        public Curve UsedReugCurveLeft { get; set; }

        /// <summary>
        /// Right-ear counterpart of UsedReugCurveLeft. Both hold runtime references only and are
        /// null until code assigns them.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.Xml.Serialization.XmlIgnore]
        public Curve UsedReugCurveRight { get; set; }


        /// <summary>
        /// Indicate if the Reug graph should be shown in the ParkingSensor dialog. 
        /// </summary>
        [System.ComponentModel.DefaultValue(showReugGraphOnParkingSensorDialogDefault)]
        [System.ComponentModel.TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ShowReugGraphOnParkingSensorDialog", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ParkingSensor")]
        public bool ShowReugGraphOnParkingSensorDialog
        {
            get
            {
                return showReugGraphOnParkingSensorDialog;
            }
            set
            {
                SetAndNotify(ref showReugGraphOnParkingSensorDialog, value, ViewOptionsNotificationID.ShowReugGraphOnParkingSensorDialog);
            }
        }

        private const bool showReugGraphOnParkingSensorDialogDefault = false;
        /// <summary>
        /// Left at the bool default of false, which equals
        /// showReugGraphOnParkingSensorDialogDefault, so an omitted XML element loads as the
        /// declared default.
        /// </summary>
        private bool showReugGraphOnParkingSensorDialog;


        public RemView()
            : base(ViewOptionsNotificationID.Unspecified)
        {
            // Subscribed once here. CurveColors only ever calls Initialize on this same instance,
            // so the handler stays attached for the view's lifetime.
            curveColors.OptionsChangedId += curveColors_OptionsChangedId;
        }


        private void curveColors_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            // Every change inside the collection becomes one CurveColor notification carrying the
            // whole collection; the ID in the incoming event is not forwarded.
            Notify(ViewOptionsNotificationID.CurveColor, curveColors);
        }


        [GlobalizedProperty("CurveColors", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public ColorCollection CurveColors
        {
            get { return curveColors; }
            set { curveColors.Initialize(value); }
        }


        /// <summary>
        /// Get an independent deep copy of this object
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return Clone<RemView>(this);
        }
    }


    /// <summary>
    /// Holds nine colors, each kept as a current value and a separate default built from the same
    /// Color. Each ShouldSerialize method lets XmlSerializer omit a color that is still at its
    /// default.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof (ExpandableObjectConverter<ColorCollection, ViewOptionsNotificationID>))]
    public class ColorCollection : RemExpandableOption<ViewOptionsNotificationID>
    {
        /// <summary>
        /// The default and current values are distinct objects, so the ShouldSerialize checks below
        /// return false only if SerializableColor.Equals compares color values rather than
        /// references.
        /// </summary>
        private SerializableColor reurDefault = new SerializableColor(Color.Black);
        private SerializableColor reur = new SerializableColor(Color.Black);
        private SerializableColor reorDefault = new SerializableColor(Color.FromArgb(212, 58, 142));
        private SerializableColor reor = new SerializableColor(Color.FromArgb(212, 58, 142));
        private SerializableColor recdDefault = new SerializableColor(Color.FromArgb(255,128,0));
        private SerializableColor recd = new SerializableColor(Color.FromArgb(255,128,0));

        private SerializableColor curve1Default = new SerializableColor(Color.FromArgb(115, 76, 158));
        private SerializableColor curve1 = new SerializableColor(Color.FromArgb(115, 76, 158));
        private SerializableColor curve2Default = new SerializableColor(Color.FromArgb(212, 90, 41));
        private SerializableColor curve2 = new SerializableColor(Color.FromArgb(212, 90, 41));
        private SerializableColor curve3Default = new SerializableColor(Color.FromArgb(93, 170, 184));
        private SerializableColor curve3 = new SerializableColor(Color.FromArgb(93, 170, 184));
        private SerializableColor curve4Default = new SerializableColor(Color.FromArgb(51, 138, 62));
        private SerializableColor curve4 = new SerializableColor(Color.FromArgb(51, 138, 62));
        private SerializableColor curve5Default = new SerializableColor(Color.FromArgb(222, 157, 192));
        private SerializableColor curve5 = new SerializableColor(Color.FromArgb(222, 157, 192));
        private SerializableColor curve6Default = new SerializableColor(Color.FromArgb(230, 210, 7));
        private SerializableColor curve6 = new SerializableColor(Color.FromArgb(230, 210, 7));


        /// <summary>
        /// Passes Unspecified to the base, the same starting ID that RemView uses.
        /// </summary>
        public ColorCollection() : base(ViewOptionsNotificationID.Unspecified)
        {
        }


        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Reur", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor ReurColor
        {
            get { return reur; }
            set { SetAndNotify(ref reur, value); }
        }

        public bool ShouldSerializeReurColor()
        {
            // True means the element is written. For example, after ReurColor is set to a
            // non-black color, Equals fails against reurDefault and the color is saved; setting it
            // back to black omits it again.
            return !(reur.Equals(reurDefault));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Reor", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor ReorColor
        {
            get { return reor; }
            set { SetAndNotify(ref reor, value); }
        }

        public bool ShouldSerializeReorColor()
        {
            return !(reor.Equals(reorDefault));
        }

        [System.ComponentModel.Editor(typeof(SerializableColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Recd", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor RecdColor
        {
            get { return recd; }
            set { SetAndNotify(ref recd, value); }
        }

        public bool ShouldSerializeRecdColor()
        {
            return !(recd.Equals(recdDefault));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve1", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve1Color
        {
            get { return curve1; }
            set { SetAndNotify(ref curve1, value); }
        }

        public bool ShouldSerializeCurve1Color()
        {
            return !(curve1.Equals(curve1Default));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve2", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve2Color
        {
            get { return curve2; }
            set { SetAndNotify(ref curve2, value); }
        }

        public bool ShouldSerializeCurve2Color()
        {
            return !(curve2.Equals(curve2Default));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve3", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve3Color
        {
            get { return curve3; }
            set { SetAndNotify(ref curve3, value); }
        }

        public bool ShouldSerializeCurve3Color()
        {
            return !(curve3.Equals(curve3Default));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve4", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve4Color
        {
            get { return curve4; }
            set { SetAndNotify(ref curve4, value); }
        }

        public bool ShouldSerializeCurve4Color()
        {
            return !(curve4.Equals(curve4Default));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve5", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve5Color
        {
            get { return curve5; }
            set { SetAndNotify(ref curve5, value); }
        }

        public bool ShouldSerializeCurve5Color()
        {
            return !(curve5.Equals(curve5Default));
        }

        [System.ComponentModel.Editor(typeof (SerializableColorEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("Curve6", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve6Color
        {
            get { return curve6; }
            set { SetAndNotify(ref curve6, value); }
        }

        public bool ShouldSerializeCurve6Color()
        {
            return !(curve6.Equals(curve6Default));
        }


        public Color GetColor(TestType testType, int curveIndex)
        {
            // The three fixed test types ignore curveIndex, so Unaided with index 9 still returns
            // ReurColor. Any other test type picks a color by index; for example, index 2 gives
            // Curve3Color.
            switch (testType)
            {
                // Returning a SerializableColor where a Color is expected relies on an implicit
                // conversion defined on that type.
                case TestType.Unaided: return ReurColor;
                case TestType.Occluded: return ReorColor;
                case TestType.RECD: return RecdColor;
                default:
                    switch (curveIndex)
                    {
                        case 0: return Curve1Color;
                        case 1: return Curve2Color;
                        case 2: return Curve3Color;
                        case 3: return Curve4Color;
                        case 4: return Curve5Color;
                        case 5: return Curve6Color;
                        // Reached only for a test type other than the three above combined with an
                        // index outside 0 to 5, such as -1 or 6.
                        default: throw new ArgumentOutOfRangeException("testType of CurveIndex out of range");
                    }
            }
        }


        public override object Clone()
        {
            return Clone<ColorCollection>(this);
        }
    }
}
