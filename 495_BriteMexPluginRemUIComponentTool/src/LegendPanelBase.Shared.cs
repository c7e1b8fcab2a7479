using System;
using System.Windows.Forms;
using System.Drawing;

using BriteMex.Diagnostics;

using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
    /// <summary>
    /// Abstract class for VSM or REM legend panels
    /// </summary>
    [System.ComponentModel.TypeDescriptionProvider(typeof(BriteMex.LowLevelUtility.AbstractControlDescriptionProvider<LegendPanelBase, System.Windows.Forms.Panel>))]
    public abstract partial class LegendPanelBase : Panel
    {
        #region Member Variables
        /// <summary>
        /// Also used as the side bar's width in pixels, so the bar is 10 px wide.
        /// </summary>
        internal const int COLORS_COUNT = 10;

        internal int numberOfLegendLines;
        internal PictureBox sideBar = null;

        /// <summary>
        /// Colors used in curve for this legend
        /// </summary>
        internal ColorCollection curveColors;
        /// <summary>
        /// Color used on the left side of legend
        /// </summary>
        private Color sideColor;
        /// <summary>
        /// Test type for this legend
        /// </summary>
        internal TestType testType;
        /// <summary>
        /// True while the size of self is being updated
        /// </summary>
        private bool updatingSize = false;
        /// <summary>
        /// Previous width of self
        /// </summary>
        private int oldWidth = 0;
        #endregion
        #region Public Events
        /// <summary>
        /// Event fired when a curve selected in this panel
        /// </summary>
        public event EventHandler<Types.LegendCurveSelectionEventArgs<int>> CurveSelectionChanged;
        /// <summary>
        /// The tuple is passed on unchanged. Only the sender becomes this panel.
        /// </summary>
        public event EventHandler<Plugin.EventArgs<Tuple<Plugin.EarStates, int, bool>>> TubeCalibrationTabSelected;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Default constructor for legend panel base 
        /// </summary>
        /// <param name="testType">Type of test being performed</param>
        /// <param name="numberOfLegendLines">Amount of legend lines in panel</param>
        /// <param name="curveColors">Collection of colors curve is built up from</param>
        /// <param name="sideColor">Color on the side of legend</param>
        public LegendPanelBase(TestType testType, int numberOfLegendLines, ColorCollection curveColors, Color sideColor)
        {
            this.testType = testType;
            // The panel fills and auto-sizes only while the derived class builds its lines.
            // Initialize turns both off again.
            this.Dock = DockStyle.Fill;
            this.AutoSize = true;
            this.curveColors = curveColors;
            this.sideColor = sideColor;
            this.numberOfLegendLines = numberOfLegendLines;

            sideBar = new PictureBox();
            sideBar.TabStop = false;
            // Set before InitializeComponent and before the bar joins the panel, so it already has
            // its final width when first laid out.
            sideBar.Width = COLORS_COUNT;

            InitializeComponent();

            sideBar.Parent = this;

            // Add event handler to SizeChanged so that legend lines update width to match panel width
            this.SizeChanged += new EventHandler(LegendPanelBase_SizeChanged);
        }
        #endregion
        #region Protected and Internal Methods
        /// <summary>
        /// Initializes the legend panel after inheriting class finished setting up. 
        /// Call this inside constructor
        /// </summary>
        internal void Initialize()
        {
            // Only call this after all legend lines are added. Until then the panel keeps its
            // fill-and-auto-size layout.
            this.Dock = DockStyle.None;
            this.AutoSize = false;
            // While this flag is set, size changes only resize the side bar and skip the
            // line-width pass.
            updatingSize = true;

            sideBar.BackColor = sideColor;
            sideBar.Height = this.Height;
            // Keeps the side bar above any legend line that overlaps it.
            sideBar.BringToFront();

            updatingSize = false;
        }
        /// <summary>
        /// Clear the legend line at the given index.  
        /// Clearing a line means to reset its visual components to default
        /// </summary>
        /// <param name="lineNumber">Index of line to clear</param>
        public abstract void ClearLegendLine(int lineNumber);

        /// <summary>
        /// Returns the index of the legend line belogning to curveNumber
        /// </summary>
        /// <param name="curveNumber">Curve index</param>
        /// <returns>Legend index belonging to curve</returns>
        public static int GetLegendLineIndex(int curveNumber, bool deltaView)
        {
            if (deltaView)
            {
                if (Utility.Delta.IsEven(curveNumber))
                {
                    return curveNumber / 2;
                }
                else
                {
                    return ((curveNumber + 1) / 2) - 1;
                }
            }
            else
            {
                return curveNumber;
            }

        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Get color that should be used for given legend index
        /// </summary>
        /// <param name="curveId">Index of curve</param>
        /// <returns>Legend color</returns>
        public virtual Color GetLegendColor(int curveId)
        {
            Color curColor = curveColors.GetColor(testType, curveId);
            // Only the named Black is replaced. An unnamed ARGB 0,0,0 gives no known colour and is
            // returned as is.
            if (curColor.ToKnownColor() == KnownColor.Black)
                curColor = Color.FromArgb(1, 1, 1);
            return curColor;
        }
        /// <summary>
        /// Assign the legend color to every legend line
        /// </summary>
        public void SetupCurveColors()
        {
            // Legends must hold at least numberOfLegendLines entries, none null. Otherwise this
            // throws.
            for (int curveId = 0; curveId < numberOfLegendLines; curveId++)
            {
                Legends[curveId].LegendColor = GetLegendColor(curveId);
            }
        }
        /// <summary>
        /// Select legend and fire selection changed event
        /// </summary>
        /// <param name="curveId">Index of curve</param>
        /// <param name="select">Whether curve at index should be selected</param>
        public void SelectCurve(int curveId, bool select)
        {
            // Unlike the snapshot, fitting-mode and context-menu calls, this and the other setters
            // do not check for a null line.
            Legends[curveId].Selected = select;
        }
        /// <summary>
        /// Changed whether Curve can be selected
        /// </summary>
        /// <param name="curveId">Id of curve</param>
        /// <param name="enabled">Enabled if true</param>
        public void SetEnabled(int curveId, bool enabled)
        {
            // Set the enabled flag for the selected legend line 
            Legends[curveId].Enabled = enabled;
        }
        /// <summary>
        /// Set highlighted state for legend
        /// </summary>
        /// <param name="curveId">Curve id</param>
        /// <param name="selected">True to highlight curve</param>
        public void SetHighlighted(int curveId, bool selected)
        {
            Legends[curveId].Highlighted = selected;
        }
        /// <summary>
        /// Set snapshot mode
        /// </summary>
        /// <param name="curveId">Curve id</param>
        /// <param name="snapshotMode">True to show snapshot button, false to show analyze buttton</param>
        public void SetSnapshotMode(int curveId, bool snapshotMode)
        {
            // A null entry is skipped. An index outside Legends still throws.
            if (Legends[curveId] != null)
            {
                Legends[curveId].SnapshotMode = snapshotMode;
            }
        }
        /// <summary>
        /// Set fitting Mode
        /// </summary>
        /// <param name="curveId">Curve Id</param>
        /// <param name="fittingMode">Radiobutton mode for legend selection</param>
        public void SetFittingMode(int curveId, Types.FittingMode fittingMode)
        {
            if (Legends[curveId] != null)
            {
                Legends[curveId].FittingMode = fittingMode;
            }
        }
        /// <summary>
        /// Set text of Legend
        /// </summary>
        /// <param name="curveId">Id to change Legend of</param>
        /// <param name="legendText">Text to change Legend to</param>
        public void SetLegendText(int curveId, string legendText)
        {
            Legends[curveId].LegendText = legendText;
        }

        public void SetTubeCalibration(Data.Storage.Record _record)
        {
        }

        /// <summary>
        /// Change curved to most recent (if not snapshot)
        /// </summary>
        /// <param name="curveId">Curve Id</param>
        /// <param name="mostRecent">If true, Legend uses analysis buttons and arrows</param>
        public void SetMostRecentCurve(int curveId, bool mostRecent)
        {
            Legends[curveId].MostRecent = mostRecent;
        }

        /// <summary>
        /// Empty method that some Legend Panels can overwrite.
        /// Mixes up curves in order to represent curves that have no fitting
        /// and secondary curve fitting.
        /// </summary>
        /// <param name="curveId">Curve Id</param>
        /// <param name="mixedMode">If true, disabled secondary fit button UI</param>
        public virtual void SetFittingModeMixed(int curveId, bool mixedMode)
        {

        }

        /// <summary>
        /// Get LegendText of legend
        /// </summary>
        /// <param name="curveId">Curve id</param>
        /// <returns></returns>
        public string GetLegendText(int curveId)
        {
            return Legends[curveId].LegendText;
        }
        /// <summary>
        /// Set legend color of give legend
        /// </summary>
        /// <param name="curveId">Curve id</param>
        /// <param name="legendColor">Color to assign to legend</param>
        public void SetLegendColor(int curveId, Color legendColor)
        {
            Legends[curveId].LegendColor = legendColor;
        }
        /// <summary>
        /// Get legend selected state
        /// </summary>
        /// <param name="curveId">Curve id</param>
        /// <returns></returns>
        public bool GetSelected(int curveId)
        {
            return Legends[curveId].Selected;
        }
        public void SetContextMenu(int id, ContextMenuStrip contextMenu)
        {
            if (Legends[id] != null)
            {
                Legends[id].RightClickMenu = contextMenu;
            }
        }
        public ContextMenuStrip GetContextMenu(int id)
        {
            // A missing legend line gives null, the same as a line with no menu.
            if (Legends[id] == null)
            {
                return null;
            }
            else
            {
                return Legends[id].RightClickMenu;
            }
        }
        public void SetComment(int id, string comment)
        {
            Legends[id].Comment = comment;
        }
        #endregion
        #region Protected Properties
        /// <summary>
        /// Array of legends that panel represents
        /// </summary>
        internal abstract LegendLineBase[] Legends { get; } 
        #endregion
        #region Action Handlers
        /// <summary>
        /// Action handler for the TubeCalibrationTabSelected event
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The event arguments</param>
        internal void LegendPanel_TubeCalibrationTabSelected(object sender, Plugin.EventArgs<Tuple<Plugin.EarStates, int, bool>> e)
        {
            // The null check lets the event be raised when no one is subscribed.
            if (TubeCalibrationTabSelected != null)
            {
                this.TubeCalibrationTabSelected(this, new Plugin.EventArgs<Tuple<Plugin.EarStates, int, bool>>(e.Value));
            }
        }

        /// <summary>
        /// Action handler for the LegendCurveSelectionChanged event of LegendLine
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The event arguments</param>
        internal void LegendPanel_CurveSelectionChanged(object sender, Plugin.EventArgsId<int> e)
        {
            if (CurveSelectionChanged != null)
            {
                // The line's ValueObject must be a boxed bool. Anything else, or null, throws when
                // unboxed.
                this.CurveSelectionChanged(this, new Types.LegendCurveSelectionEventArgs<int>(e.Id, (bool)e.ValueObject));
            }
        }
        /// <summary>
        /// Resize children widths when parent size changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendPanelBase_SizeChanged(object sender, EventArgs e)
        {
            // The side bar height tracks the panel on every size change, even while width updates
            // are held back.
            sideBar.Height = this.Height;
            // Resizing a line can change this auto-sizing panel's size again. The flag and width
            // check stop that from re-entering and looping.
            if (!updatingSize && this.Width != oldWidth)
            {
                updatingSize = true;
                foreach (Control child in this.Controls)
                {
                    // Exact type match, so classes derived from the line type are not resized. (The
                    // delta and RECD line types this also named are in no folder and nothing builds them.)
                    if (child.GetType() == typeof(LegendLine))
                    {
                        // For example, a 300 px panel gives 290 px lines next to the 10 px side
                        // bar.
                        child.Width = this.Width - sideBar.Width;
                        // oldWidth only moves when a matching line exists. A panel with no lines
                        // repeats the pass on every size change.
                        oldWidth = this.Width;
                    }
                }
                updatingSize = false;
            }
        }
        #endregion
    }
}
