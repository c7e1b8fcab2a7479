/*
 * Models the display options of a graph view: graph type, view mode and two sets of eight on/off
 * overlay flags. CommonView keeps a default OverlaySelection supplied by the derived class and a
 * current one that starts as a copy of it. Each flag change in the default is mirrored into the
 * current selection, and each flag change in the current selection raises CommonView.Changed, so
 * editing a default flag both updates what is shown and reports a change. OverlaySelection raises
 * OverlaySelectionChanged, carrying an OverlayEventArgs, only when a flag's value actually
 * changes.
 */
namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Xml.Serialization;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.BestPractices", "CA1019:DefineAccessorsForAttributeArguments")]
	[TypeConverter(typeof(OverlaySelectionConverter))]
    public abstract class CommonView : GlobalizedObject
    {
        #region Events
        /// <summary>
        /// Raised by the ViewMode setter after Changed, on every assignment.
        /// </summary>
        public event ViewModeChangedEventHandler ViewModeChanged;
        /// <summary>
        /// Raised on every GraphType or ViewMode assignment, on each flag change in the current
        /// overlay selection, and by Initialize.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Fields

        private GraphType graphType;
        private ViewMode viewMode = ViewMode.View;

        #region Internal Fields
        /// <summary>
        /// Created once by DerivedOverlaySelection and never replaced, so the subscription made in
        /// the constructor stays attached; the DefaultOverlaySelection setter copies into it
        /// instead.
        /// </summary>
        [CLSCompliant(false)]
        protected internal readonly OverlaySelection defaultOverlaySelection;
        /// <summary>
        /// Owned by this view and only changed flag by flag, so its handler stays attached for the
        /// object's life.
        /// </summary>
        private readonly OverlaySelection currentOverlaySelection;
        #endregion

        #endregion

        #region Constructors
        protected CommonView()
        {
            // Calls the abstract factory from the base constructor, before the derived constructor
            // body has run; an override can rely on field initializers but not on state set in its
            // own constructor.
            defaultOverlaySelection = DerivedOverlaySelection();
            currentOverlaySelection = new OverlaySelection();
            // The initial copy happens before either handler is attached, so construction raises
            // no Changed and no mirroring.
            SetOverlaySelectionToDefault();
            currentOverlaySelection.OverlaySelectionChanged +=
    currentOverlaySelection_OverlaySelectionChanged;

            // Per-flag handler that pushes default changes into the current selection.
            defaultOverlaySelection.OverlaySelectionChanged +=
    defaultOverlaySelection_OverlaySelectionChanged;
        }
        #endregion

        #region Methods
        internal abstract OverlaySelection DerivedOverlaySelection();

        /// <summary>
        /// Graph type and view mode are written to fields directly, so ViewModeChanged is not
        /// raised. The default flags are copied through setters; each flag that differs is mirrored
        /// into the current selection and raises Changed, and Changed is raised once more at the
        /// end. The current selection receives only flags whose default value changed, not the
        /// source view's current flags.
        /// </summary>
        protected void Initialize(CommonView InitialObject)
        {
            this.graphType = InitialObject.GraphType;
            this.viewMode = InitialObject.ViewMode;
            DefaultOverlaySelection.Initialize(InitialObject.DefaultOverlaySelection);
            OnChanged();
        }
        #endregion

        #region Properties

        [TypeConverter(typeof(GraphTypeConverter))]
        [GlobalizedProperty("GraphType", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        virtual public GraphType GraphType
        {
            get
            {
                return graphType;
            }
            set
            {
                // Stored and reported even when the value is unchanged.
                graphType = value;
                OnChanged();
            }
        }

        [TypeConverter(typeof(ViewModeConverter))]
        [DefaultValue(ViewMode.View)]
        [GlobalizedProperty("ViewMode", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        virtual public ViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                // Changed is raised before ViewModeChanged, and both fire even when the mode is
                // the same.
                this.viewMode = value;
                OnChanged();
                if (ViewModeChanged != null)
                    ViewModeChanged(this, new ViewModeChangedEventArgs(value));
            }
        }

        [TypeConverter(typeof(OverlaySelectionConverter))]
        [GlobalizedProperty("DefaultOverlaySelection", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        [XmlIgnore]
        public OverlaySelection DefaultOverlaySelection
        {
            get { return defaultOverlaySelection; }
            set
            {
                // Copies the flags into the existing instance rather than replacing it, keeping
                // the constructor's subscription; a null value throws NullReferenceException
                // inside Initialize.
                defaultOverlaySelection.Initialize(value);
            }
        }


        [Browsable(false)]
        public OverlaySelection CurrentOverlaySelection
        {
            // No setter: callers change individual flags or call SetOverlaySelectionToDefault.
            get { return currentOverlaySelection; }
        }

        public void SetOverlaySelectionToDefault()
        {
            // Copies all eight default flags; each one that differs raises OverlaySelectionChanged
            // on the current selection and so Changed on this view.
            this.currentOverlaySelection.Initialize(DefaultOverlaySelection);
        }
        #endregion

        #region event handlings
        protected void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void currentOverlaySelection_OverlaySelectionChanged(object sender, OverlayEventArgs e)
        {
            // Reports every current flag change as a general change, without saying which flag.
            OnChanged();
        }

        private void defaultOverlaySelection_OverlaySelectionChanged(object sender, OverlayEventArgs e)
        {
            // Overlay.All re-copies the whole default; each other listed overlay sets only the
            // matching current flag. For example, turning default Severity on sets current
            // Severity to true, and if it was off, Changed follows. Values not listed do nothing.
            switch (e.Overlay)
            {
                case Overlay.All:
                    SetOverlaySelectionToDefault();
                    break;
                case Overlay.NormalAudiogram:
                    this.currentOverlaySelection.NormalAudiogram = e.State;
                    break;
                case Overlay.Pictures:
                    this.currentOverlaySelection.Pictures = e.State;
                    break;
                case Overlay.Severity:
                    this.currentOverlaySelection.Severity = e.State;
                    break;
                case Overlay.SpeechBanana:
                    this.currentOverlaySelection.SpeechBanana = e.State;
                    break;
                case Overlay.SpeechLetters:
                    this.currentOverlaySelection.SpeechLetters = e.State;
                    break;
                case Overlay.UnheardArea:
                    this.currentOverlaySelection.UnheardArea = e.State;
                    break;
                case Overlay.PersonalSpeechBanana:
                    this.currentOverlaySelection.PersonalSpeechBanana = e.State;
                    break;
                case Overlay.VisibleSpeech:
                    this.currentOverlaySelection.VisibleSpeech = e.State;
                    break;

            }
        }
        #endregion
    }

    /// <summary>
    /// EventArgs class used for notifying clients on changes in bool properties in OverlaySelection.
    /// </summary>
    internal class OverlayEventArgs : System.EventArgs
    {
        #region Instance fields

        /// <summary>
        /// Identifies which flag changed.
        /// </summary>
        private readonly Overlay overlay;
        /// <summary>
        /// The flag's new value.
        /// </summary>
        private readonly bool state;

        #endregion

        #region Constructors

        ///<summary>
        /// The constructor.
        ///</summary>
        internal OverlayEventArgs(Overlay overlay, bool state)
        {
            this.overlay = overlay;
            this.state = state;
        }

        #endregion

        #region Properties

        internal Overlay Overlay
        {
            get { return overlay; }
        }

        internal bool State
        {
            get { return state; }
        }

        #endregion
    }

    /// <summary>
    /// All eight flags start false; each setter routes through OnOverlaySelectionChanged.
    /// </summary>
    public class OverlaySelection : GlobalizedObject, ICloneable, IOverlaySelection
    {
        #region Instance fields

        private bool pictures = false;
        private bool speechBanana = false;
        private bool speechLetters = false;
        private bool severity = false;
        private bool normalAudiogram = false;
        private bool unheardArea = false;
        private bool personalSpeechBanana = false;
        private bool visibleSpeech = false;

        #endregion

        #region Events

        #region OverlaySelectionChanged

        /// <summary>
        /// Internal, so only code in this assembly can subscribe; raised only from
        /// OnOverlaySelectionChanged.
        /// </summary>
        internal event OverlayEventHandler OverlaySelectionChanged;

        #endregion

        #endregion

        #region Constructors
        public OverlaySelection()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the source's fields directly and writes through the setters, so each flag that
        /// differs raises OverlaySelectionChanged once; a null source throws
        /// NullReferenceException.
        /// </summary>
        public void Initialize(OverlaySelection initialSelection)
        {
            this.Pictures = initialSelection.pictures;
            this.SpeechBanana = initialSelection.speechBanana;
            this.SpeechLetters = initialSelection.speechLetters;
            this.Severity = initialSelection.severity;
            this.NormalAudiogram = initialSelection.normalAudiogram;
            this.UnheardArea = initialSelection.unheardArea;
            this.PersonalSpeechBanana = initialSelection.personalSpeechBanana;
            this.VisibleSpeech = initialSelection.visibleSpeech;
        }

        /// <summary>
        /// Takes the backing field by ref so one helper serves all eight setters. The field is
        /// stored before the event is raised, so handlers read the new value. Example: with
        /// pictures false, setting true stores true and raises (Pictures, true); setting true again
        /// raises nothing.
        /// </summary>
        private void OnOverlaySelectionChanged(Overlay overlaySelector, ref bool currentState, bool newState)
        {
            bool hasChanged = (currentState != newState);
            currentState = newState;
            if (hasChanged && OverlaySelectionChanged != null)
                OverlaySelectionChanged(this, new OverlayEventArgs(overlaySelector, newState));
        }

        #endregion

        #region Properties

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("Pictures", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool Pictures
        {
            get
            {
                return pictures;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.Pictures, ref pictures, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("SpeechBanana", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool SpeechBanana
        {
            get
            {
                return speechBanana;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.SpeechBanana, ref speechBanana, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("SpeechLetters", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool SpeechLetters
        {
            get
            {
                return speechLetters;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.SpeechLetters, ref speechLetters, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("Severity", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool Severity
        {
            get
            {
                return severity;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.Severity, ref severity, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("NormalAudiogram", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool NormalAudiogram
        {
            get
            {
                return normalAudiogram;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.NormalAudiogram, ref normalAudiogram, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("UnheardArea", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool UnheardArea
        {
            get
            {
                return unheardArea;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.UnheardArea, ref unheardArea, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("PersonalSpeechBanana", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool PersonalSpeechBanana
        {
            get
            {
                return personalSpeechBanana;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.PersonalSpeechBanana, ref personalSpeechBanana, value);
            }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("VisibleSpeech", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        virtual public bool VisibleSpeech
        {
            get
            {
                return visibleSpeech;
            }
            set
            {
                OnOverlaySelectionChanged(Overlay.VisibleSpeech, ref visibleSpeech, value);
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The new instance has no subscribers yet, so the copy raises no events, and the
            // clone's flags change independently of this object.
            OverlaySelection clonedObject = new OverlaySelection();
            clonedObject.Initialize(this);
            return clonedObject;
        }

        #endregion
    }
}
