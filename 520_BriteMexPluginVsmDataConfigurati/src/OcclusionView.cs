using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;


namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration of the display (graphs and hints) in Earmold Occlusion Measurement state.
    /// </summary>
    public class OcclusionView : GlobalizedObject, ICloneable
    {
        /// <summary>
        /// Changed is internal, while ViewModeChanged is public and carries the new mode.
        /// </summary>
        internal event EventHandler Changed;
        /// <summary>
        /// Notifies changes to 
        /// <see cref="ViewMode"/> property.
        /// </summary>
        public event ViewModeChangedEventHandler ViewModeChanged;


        private ViewMode viewMode = ViewMode.Raw;
        private bool displayTargetArea = true;
        /// <summary>
        /// The default of 15 dB has to match the DefaultValue attribute and lie inside the allowed
        /// range of -10 to 40.
        /// </summary>
        private int targetAreaMax = 15;


        /// <summary>
        /// Initializes this object's properties with a copy of another object's
        /// property values.
        /// </summary>
        /// <param name="initialObject">The object from which to copy the
        /// properties.</param>
        public void Initialize(OcclusionView initialObject)
        {
            // The fields are copied directly, so no events are raised while copying.
            displayTargetArea = initialObject.DisplayTargetArea;
            targetAreaMax = initialObject.TargetAreaMax;
            viewMode = initialObject.ViewMode;
        }

        /// <summary>
        /// Gets or sets the displayed mode.
        /// </summary>
        [TypeConverter(typeof(ViewModeConverter))]
        [DefaultValue(ViewMode.Raw)]
        [GlobalizedProperty("ViewMode",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        public ViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                // Both events fire on every assignment, even when the mode stays the same; Changed
                // is raised first.
                viewMode = value;
                OnChanged();

                if (ViewModeChanged != null)
                {
                    ViewModeChanged(this, new ViewModeChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the target area is displayed.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(true)]
        [GlobalizedProperty("DisplayTargetArea",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        public bool DisplayTargetArea
        {
            get
            {
                return displayTargetArea;
            }
            set
            {
                displayTargetArea = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the upper limit of the target area in dB.
        /// </summary>
        [DefaultValue(15)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("TargetAreaMax",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        public int TargetAreaMax
        {
            get
            {
                return targetAreaMax;
            }
            set
            {
                // An out-of-range value is never stored, so the field always stays between -10 and
                // 40 dB.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", "TargetAreaMax", value, -10, 40);
                targetAreaMax = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>The copy of this object.</returns>
        public object Clone()
        {
            OcclusionView newView = new OcclusionView();
            newView.Initialize(this);
            return (newView);
        }

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        protected void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
