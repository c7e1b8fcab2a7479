/*
 * Shows MLD measurement points in an MLDGraph that fills the control, and turns mouse actions on
 * the graph into CPCommandDescriptor requests raised through the CommandRequest event. A left
 * click on a point asks to move it, and a left double-click sends a graph double-click command. A
 * right click fills a context menu and stores either the nearest point or the clicked frequency in
 * the menu's Tag; the delete handlers later read that Tag. The UpdateControl overloads and
 * UpdateViews pass settings and the MLD curve on to the graph. Most tone-audiogram members of
 * IView do nothing here or return fixed values.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Reflection;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Logic;
#endregion
namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// View for MLD points; it talks to the rest of the program only through CommandRequest and the
    /// update methods.
    /// </summary>
    public class MLDView : SelectableUserControlNoDlgKeys, IMLDView, IView, IUpdateControl
    {
        #region Interface IView implementation
        #region Events & Delegates

        /// <summary>
        /// Raised for every user action that needs handling elsewhere; this view never changes
        /// points itself.
        /// </summary>
        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        #endregion Events & Delegates

        #region Constructors
        public MLDView(Logic.IAudioDevice audiometer, IConfiguration config, IToneSymbolProvider _symbolProvider)
        {
            // Runs first so that BackColor is already SystemColors.Window when the graph copies it
            // below.
            InitializeComponent();
            this.config = config;
            this.SuspendLayout();

            // The graph is created here, not in InitializeComponent; its mouse events drive all
            // user interaction.
            mldGraph = new MLDGraph();
            mldGraph.Dock = DockStyle.Fill;
            mldGraph.MouseClick += new MouseEventHandler(mldGraph_MouseClick);
            mldGraph.MouseDoubleClick += new MouseEventHandler(mldGraph_MouseDoubleClick);
            mldGraph.BackColor = BackColor;
            Controls.Add(mldGraph);

            // Applies the configured relative symbol size at construction;
            // UpdateControl(IConfiguration) reapplies it later.
            mldGraph.SymbolHeightInYUnit(config.GeneralViewOptions.RelativeSymbolSize);
            this.audiometer = audiometer;
            this.ResumeLayout();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sends the double-click command only when connected, controllable and not in manual
        /// entry; the || stops before reading CanBeControlled when not connected.
        /// </summary>
        void mldGraph_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Abort right away when not connected, control capable, etc.
            if (config.RuntimeState.ConnectionState != ConnectionState.Connected
                 || config.RuntimeState.DeviceCapabilities.CanBeControlled == false)
            {
                return;
            }
            if (config.GeneralMeasurementSettings.ManualEntry == true)
            {
                return;
            }

            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Only the left button counts; any exception while raising the event is shown
                    // in a dialog instead of propagating.
                    OnCommandRequest(new CPCommandDescriptor(CPCommandID.MldGraphDoubleClick, TPointStatus.active_point));
                }
            }
            catch (Exception exception)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(exception);
            }
        }
        /// <summary>
        /// Checks manual entry mode and the audiometer connection for both buttons; the
        /// runtime-state check only applies to the left button.
        /// </summary>
        void mldGraph_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (config.GeneralMeasurementSettings.ManualEntry == true)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " says: We're in manual entry mode, bailing out.");
                    return;
                }
                if (!audiometer.Connected)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " says: Audiometer is not connected, bailing out.");
                    return;
                }
                if (e.Button == MouseButtons.Left)
                {
                    // Abort right away when not connected, control capable, etc.
                    if (config.RuntimeState.ConnectionState != ConnectionState.Connected
                         || config.RuntimeState.DeviceCapabilities.CanBeControlled == false)
                    {
                        return;
                    }

                    // Nothing is sent when the click does not hit a point; GetMLDPoint is then
                    // called again to build the move command.
                    if (mldGraph.GetMLDPoint(e.Location) != null)
                        OnCommandRequest(new CPCommandDescriptor(CPCommandID.MoveMldPoint, mldGraph.GetMLDPoint(e.Location)));
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The right click prepares the context menu for the clicked frequency: its
                    // header text, the delete captions and which items are enabled.
                    int freq = mldGraph.GetFrequency(e.Location);
                    // Clears the header and the delete-all caption so that text from an earlier
                    // right click is not shown.
                    this.toolStripTextBox1.Text = this.deleteAllPointsToolStripMenuItem.Text = string.Empty;

                    if (mldGraph.FrequencyContainsPoints(freq))
                    {
                        MldPoint leftmostPoint = mldGraph.GetNearestMldPoint(e.Location);
                        this.deleteAllPointsToolStripMenuItem.Text = StringResource.DeleteAllAt + freq.ToString() + StringResource.Hz;


                        // With a nearest point, the Tag holds that point and both delete items are
                        // enabled. Otherwise the Tag holds the int frequency and only delete-all
                        // is enabled.
                        if (leftmostPoint != null)
                        {
                            MLDViewContextMenuStrip1.Tag = leftmostPoint;
                            this.toolStripTextBox1.Text = leftmostPoint.Freq1 + StringResource.Hz + ", " + leftmostPoint.MldPresentationMode;
                            this.deleteAllPointsToolStripMenuItem.Enabled = this.deletePointToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            this.toolStripTextBox1.Text = string.Empty;
                            MLDViewContextMenuStrip1.Tag = freq;
                            this.deleteAllPointsToolStripMenuItem.Enabled = true;
                            this.deletePointToolStripMenuItem.Enabled = false;
                        }
                    }
                    else
                    {
                        // No points at this frequency: both delete items are disabled, so the Tag
                        // left over from an earlier right click cannot be used.
                        this.toolStripTextBox1.Text = string.Empty;
                        this.deleteAllPointsToolStripMenuItem.Text = StringResource.DeleteAllAt + freq + StringResource.Hz;
                        this.deleteAllPointsToolStripMenuItem.Enabled = this.deletePointToolStripMenuItem.Enabled = false;
                    }

                    // The menu is not opened when GetFrequency returns int.MinValue; it is placed
                    // at the click, converted to screen coordinates.
                    if (freq != int.MinValue)
                        this.MLDViewContextMenuStrip1.Show(this.mldGraph.PointToScreen(e.Location));
                }
            }
            catch (Exception exception)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(exception);
            }
        }
        /// <summary>
        /// Does nothing; this view opens its menu from the right-click handler instead.
        /// </summary>
        public void OpenGraphContextMenu(GraphContextMenuMode menuMode)
        {
            return;

        }

        /// <summary>
        /// With no subscribers the command is dropped silently.
        /// </summary>
        private void OnCommandRequest(CPCommandDescriptor descriptor)
        {
            if (this.CommandRequest != null)
            {
                this.CommandRequest(this, new EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        /// <summary>
        /// Reachable only while the item is enabled, which the right-click handler allows only when
        /// the Tag holds an MldPoint.
        /// </summary>
        private void deletePointToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            try
            {
                if ((BriteMex.Plugin.Aud.MldPoint)this.MLDViewContextMenuStrip1.Tag != null)
                {
                    OnCommandRequest(new CPCommandDescriptor(CPCommandID.DeleteMldPoint, (BriteMex.Plugin.Aud.MldPoint)this.MLDViewContextMenuStrip1.Tag));
                }
            }
            catch (Exception exception)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(exception);
            }
        }

        private void deleteAllPointsToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            try
            {
                // The Tag holds either a point or a frequency. A point contributes its Freq1, and
                // a frequency is converted to Int16, e.g. a Tag of 1000 becomes (short)1000.
                if (this.MLDViewContextMenuStrip1.Tag is BriteMex.Plugin.Aud.MldPoint)
                {
                    OnCommandRequest(new CPCommandDescriptor(CPCommandID.DeleteAllMldPointsAtFreq, ((BriteMex.Plugin.Aud.MldPoint)this.MLDViewContextMenuStrip1.Tag).Freq1));
                }
                else
                {
                    OnCommandRequest(new CPCommandDescriptor(CPCommandID.DeleteAllMldPointsAtFreq, Convert.ToInt16(this.MLDViewContextMenuStrip1.Tag)));
                }
            }
            catch (Exception exception)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(exception);
            }
        }
        private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MLDViewContextMenuStrip1.Close();
        }

        #endregion

        #region Private Fields
        private MLDGraph mldGraph;
        private IConfiguration config;

        IAudioDevice audiometer;
        #endregion

        #region Implemented Interface Properties
        /// <summary>
        /// Always reports both ears; assignments are ignored.
        /// </summary>
        public virtual EarStates SelectedEar
        {
            get { return EarStates.Both; }
            set { }
        }

        public TSignalOutput CurrentSignalOutput
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        public BinauralMode BinauralMode
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string Notes
        {
            get { return string.Empty; }
            set { }
        }

        public string NotesPrefix
        {
            get { return string.Empty; }
            set { }
        }

        #endregion Implemented Interface Properties

        #region Implemented Interface Methods

        #region Tone Audiogram Handling

        public void SetPta(PtaInfo ptaInfo)
        {

        }
        public void SetCptAma(int cptAmaLeft, int cptAmaRight)
        {

        }
        public void SetSii(int SiiLeft, int SiiRight)
        {

        }

        #endregion Implemented Interface Methods

        public void ClearAudiogram()
        {

        }
        public System.Collections.Generic.IList<IToneAudiogram> ToneAudiograms 
        {
            get { return null; }
            set { }
        }
        public void GraphVisible(bool visible)
        {

        }
        public void ToneAudiogramChanged(int index)
        {
        }

        public void Activate(bool activate)
        {
        }

        #endregion Implemented Interface Methods
        #endregion Interface IView implementation

        #region IUpdateControl Members

        /// <summary>
        /// Passes the configuration to the graph and reapplies the symbol size, so a changed
        /// RelativeSymbolSize takes effect without rebuilding the view.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            mldGraph.UpdateControls(config);
            mldGraph.SymbolHeightInYUnit(config.GeneralViewOptions.RelativeSymbolSize);
        }
        #endregion

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            mldGraph.UpdateControl(measSettings, deltaMeasSettings);
        }

        /// <summary>
        /// Replaces the graph's points with the curve of the measurement's MLD audiogram.
        /// </summary>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            mldGraph.MLDPoints = audiogram.MLDAudiogram.Curve;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Generated Code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MLDView));
            this.deletePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MLDViewContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MLDViewContextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // deletePointToolStripMenuItem
            // 
            this.deletePointToolStripMenuItem.Name = "deletePointToolStripMenuItem";
            resources.ApplyResources(this.deletePointToolStripMenuItem, "deletePointToolStripMenuItem");
            this.deletePointToolStripMenuItem.Click += new System.EventHandler(this.deletePointToolStripMenuItem_Click_1);
            // 
            // deleteAllPointsToolStripMenuItem
            // 
            this.deleteAllPointsToolStripMenuItem.Name = "deleteAllPointsToolStripMenuItem";
            resources.ApplyResources(this.deleteAllPointsToolStripMenuItem, "deleteAllPointsToolStripMenuItem");
            this.deleteAllPointsToolStripMenuItem.Click += new System.EventHandler(this.deleteAllPointsToolStripMenuItem_Click_1);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            resources.ApplyResources(this.cancelToolStripMenuItem, "cancelToolStripMenuItem");
            this.cancelToolStripMenuItem.Click += new System.EventHandler(this.cancelToolStripMenuItem_Click);
            // 
            // MLDViewContextMenuStrip1
            // 
            this.MLDViewContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox1,
            this.toolStripSeparator2,
            this.deletePointToolStripMenuItem,
            this.deleteAllPointsToolStripMenuItem,
            this.toolStripSeparator1,
            this.cancelToolStripMenuItem});
            this.MLDViewContextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.MLDViewContextMenuStrip1, "MLDViewContextMenuStrip1");
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.ReadOnly = true;
            resources.ApplyResources(this.toolStripTextBox1, "toolStripTextBox1");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // MLDView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "MLDView";
            this.MLDViewContextMenuStrip1.ResumeLayout(false);
            this.MLDViewContextMenuStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.ToolStripMenuItem deletePointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllPointsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        /// <summary>
        /// Context menu opened by a right click on the graph; its Tag carries the right-clicked
        /// point or frequency to the delete handlers.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip MLDViewContextMenuStrip1;
        /// <summary>
        /// Read-only header showing the selected point's frequency and presentation mode, or empty
        /// when there is no such point.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        #endregion

    }
}
