/*
 * Builds an eight-button toolbar for a tympanogram ActiveX view and keeps the buttons in step with
 * the view's state. GetToolStrip binds the toolbar to a control: it casts the control to
 * AxTMImpTympView, stores it, and tags five clickable buttons with command objects that each call
 * one method on the view's OCX. UpdateToolStrip refreshes which buttons are enabled, which curve
 * indicator is shown, whether the Y or GB button is visible and whether autoscale is checked. It
 * reads the view through the stored reference, so it only reflects the view after GetToolStrip has
 * run; before that, fixed defaults apply.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ODSImpDef;
using AxTMImpTympViewLib;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BriteMex.Plugin.Immittance
{
    public class TympToolStrip : BaseToolStrip, IManagedUpdateToolStrip
    {
        private ToolStripButton toolStripButtonBack;
        /// <summary>
        /// The three curve buttons get no Click handler and no Tag, so they only act as indicators;
        /// after UpdateToolStrip at most one of them is visible.
        /// </summary>
        private ToolStripButton toolStripButtonCurve1;
        private ToolStripButton toolStripButtonCurve2;
        private ToolStripButton toolStripButtonCurve3;
        private ToolStripButton toolStripButtonForward;
        private ToolStripButton toolStripButtonShowY;
        private ToolStripButton toolStripButtonShowGB;
        private ToolStripButton toolStripButtonAutoScale;
        /// <summary>
        /// Set only by GetToolStrip and null until then; UpdateToolStrip checks it for null and
        /// then falls back to non-complex and not auto-scaled.
        /// </summary>
        private AxTMImpTympView pAxTympView;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Creates and styles each button from this class's resources, wires the five command
        /// buttons to the shared click handler, and then appends all eight to the inherited
        /// toolStrip1.
        /// </summary>
        public TympToolStrip()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TympToolStrip));
            this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCurve1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCurve2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCurve3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonShowY = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonShowGB = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAutoScale = new System.Windows.Forms.ToolStripButton();

            // 
            // toolStripButtonBack
            // 
            this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBack.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonBack.Image")));
            this.toolStripButtonBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBack.Name = "toolStripButtonBack";
            this.toolStripButtonBack.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonBack.Text = resources.GetString("Back");
            this.toolStripButtonBack.ToolTipText = resources.GetString("ShowPreviousCurves");
            // Back, Forward, ShowY, ShowGB and AutoScale share this handler; the command to run is
            // attached later as the button's Tag by GetToolStrip.
            this.toolStripButtonBack.Click += new EventHandler(HandleToolStripButtonClick);
            // 
            // toolStripButtonCurve1
            // 
            this.toolStripButtonCurve1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCurve1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonCurve1.Image")));
            this.toolStripButtonCurve1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCurve1.Name = "toolStripButtonCurve1";
            this.toolStripButtonCurve1.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonCurve1.Text = "toolStripButton1";
            this.toolStripButtonCurve1.ToolTipText = resources.GetString("Curve1");

            // 
            // toolStripButtonCurve2
            // 
            this.toolStripButtonCurve2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCurve2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonCurve2.Image")));
            this.toolStripButtonCurve2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCurve2.Name = "toolStripButtonCurve2";
            this.toolStripButtonCurve2.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonCurve2.Text = "toolStripButton2";
            this.toolStripButtonCurve2.ToolTipText = resources.GetString("Curve2");
            // Curve2 and Curve3 start hidden, so Curve1 is the only curve indicator shown until
            // the first UpdateToolStrip call.
            this.toolStripButtonCurve2.Visible = false;
            // 
            // toolStripButtonCurve3
            // 
            this.toolStripButtonCurve3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCurve3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonCurve3.Image")));
            this.toolStripButtonCurve3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCurve3.Name = "toolStripButtonCurve3";
            this.toolStripButtonCurve3.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonCurve3.Text = "toolStripButton3";
            this.toolStripButtonCurve3.ToolTipText = resources.GetString("Curve3");
            this.toolStripButtonCurve3.Visible = false;
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonForward.Image")));
            this.toolStripButtonForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonForward.Text = resources.GetString("Forward");
            this.toolStripButtonForward.ToolTipText = resources.GetString("ShowNextCurves");
            this.toolStripButtonForward.Click += new EventHandler(HandleToolStripButtonClick);
            // 
            // toolStripButtonShowY
            // 
            this.toolStripButtonShowY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // ShowY starts disabled and hidden while ShowGB starts visible, matching what
            // UpdateToolStrip shows when the view is not in complex mode.
            this.toolStripButtonShowY.Enabled = false;
            this.toolStripButtonShowY.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonShowY.Image")));
            this.toolStripButtonShowY.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonShowY.Name = "toolStripButtonShowY";
            this.toolStripButtonShowY.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonShowY.Text = resources.GetString("ShowY");
            this.toolStripButtonShowY.ToolTipText = resources.GetString("ChangeToAdmittance");
            this.toolStripButtonShowY.Visible = false;
            this.toolStripButtonShowY.Click += new EventHandler(HandleToolStripButtonClick);
            // 
            // toolStripButtonShowGB
            // 
            this.toolStripButtonShowGB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonShowGB.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonShowGB.Image")));
            this.toolStripButtonShowGB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonShowGB.Name = "toolStripButtonShowGB";
            this.toolStripButtonShowGB.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonShowGB.Text = resources.GetString("ShowGB");
            this.toolStripButtonShowGB.ToolTipText = resources.GetString("ChangeToConductance");
            this.toolStripButtonShowGB.Click += new EventHandler(HandleToolStripButtonClick);
            // 
            // toolStripButtonAutoScale
            // 
            this.toolStripButtonAutoScale.CheckOnClick = true;
            this.toolStripButtonAutoScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAutoScale.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAutoScale.Image")));
            this.toolStripButtonAutoScale.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAutoScale.Name = "toolStripButtonAutoScale";
            this.toolStripButtonAutoScale.Size = new System.Drawing.Size(28, 28);
            this.toolStripButtonAutoScale.Text = resources.GetString("AutoScale");
            this.toolStripButtonAutoScale.ToolTipText = resources.GetString("AutoScale");
            this.toolStripButtonAutoScale.Click += new EventHandler(HandleToolStripButtonClick);

            // The order of these Add calls is the left-to-right order of the buttons on the
            // toolbar.
            toolStrip1.Items.Add(toolStripButtonBack);
            toolStrip1.Items.Add(toolStripButtonCurve1);
            toolStrip1.Items.Add(toolStripButtonCurve2);
            toolStrip1.Items.Add(toolStripButtonCurve3);
            toolStrip1.Items.Add(toolStripButtonForward);
            toolStrip1.Items.Add(toolStripButtonShowY);
            toolStrip1.Items.Add(toolStripButtonShowGB);
            toolStrip1.Items.Add(toolStripButtonAutoScale);
        }
        /// <summary>
        /// MarshalAs(U1) marshals the bool as a single byte; passing true for bForceDisable
        /// disables all five command buttons.
        /// </summary>
        public virtual void UpdateToolStrip(TTympCurveSelector selectedCurves, [MarshalAs(UnmanagedType.U1)] bool bForceDisable)
        {
            // Button updates are wrapped so that a released COM view does not stop the later reads
            // and visibility updates in this method.
            try
            {
                toolStripButtonBack.Enabled = !bForceDisable ? true : false;
                toolStripButtonForward.Enabled = !bForceDisable ? true : false;
                toolStripButtonShowY.Enabled = !bForceDisable ? true : false;
                toolStripButtonShowGB.Enabled = !bForceDisable ? true : false;
                toolStripButtonAutoScale.Enabled = !bForceDisable ? true : false;
                // Only the button whose value matches selectedCurves is shown; for example,
                // tympCurve2 shows Curve2 and hides Curve1 and Curve3, and any other value hides
                // all three.
                toolStripButtonCurve1.Visible = (selectedCurves == TTympCurveSelector.tympCurve1) ? true : false;
                toolStripButtonCurve2.Visible = (selectedCurves == TTympCurveSelector.tympCurve2) ? true : false;
                toolStripButtonCurve3.Visible = (selectedCurves == TTympCurveSelector.tympCurve3) ? true : false;
            }
            catch (InvalidComObjectException)
            {
                System.Diagnostics.Debug.WriteLine("TymptoolStrip::UpdateToolStrip: pAxTympView is destroyed");
            }

            // Stays false when the view is null or the read fails, which leaves GB visible and Y
            // hidden.
            bool bComplex = false;
            try
            {
                // A local copy keeps the null check and the property read on the same reference.
                AxTMImpTympView axTYMPView = pAxTympView;
                if (axTYMPView != null)
                    bComplex = axTYMPView.TympComplexMode;
            }
            catch (InvalidComObjectException)
            {
                System.Diagnostics.Debug.WriteLine("TymptoolStrip::UpdateToolStrip: pAxTympView is destroyed");
            }
            catch (COMException)
            {
                System.Diagnostics.Debug.WriteLine("TymptoolStrip::UpdateToolStrip: Could not read TympComplexMode");
            }
            // Y and GB are always set opposite to each other: complex mode shows Y, otherwise GB.
            toolStripButtonShowY.Visible = bComplex;
            toolStripButtonShowGB.Visible = bComplex ? false : true;

            // The same guarded read pattern as above; a null view or a failed read leaves
            // autoscale unchecked.
            bool bAutoScaled = false;
            try
            {
                AxTMImpTympView axTYMPView = pAxTympView;
                if (axTYMPView != null)
                    bAutoScaled = axTYMPView.IsAutoScaled;
            }
            catch (InvalidComObjectException)
            {
                System.Diagnostics.Debug.WriteLine("TymptoolStrip::UpdateToolStrip: pAxTympView is destroyed");
            }
            catch (COMException)
            {
                System.Diagnostics.Debug.WriteLine("TymptoolStrip::UpdateToolStrip: Could not read TympComplexMode");
            }

            toolStripButtonAutoScale.Checked = bAutoScaled;
        }
        /// <summary>
        /// Declared with new, so it hides rather than overrides the base method; a call through a
        /// base-typed reference runs the base version and skips the Tag and view setup here.
        /// </summary>
        public new virtual ToolStrip GetToolStrip(Control control)
        {
            try
            {
                // A control that is not an AxTMImpTympView fails this cast and is rethrown as
                // ImmittanceException; a null control passes the cast and leaves pAxTympView null.
                pAxTympView = (AxTMImpTympView)control;
            }
            catch (InvalidCastException e)
            {
                throw new ImmittanceException("TympToolStrip::InitToolStripCommandHandling : Could not handle the supplied Control - ", e.InnerException);
            }
            // Each command is bound to the same control that is passed to the base method.
            toolStripButtonBack.Tag = new Back(control);
            toolStripButtonForward.Tag = new Forward(control);
            toolStripButtonShowY.Tag = new ShowY(control);
            toolStripButtonShowGB.Tag = new ShowGB(control);
            toolStripButtonAutoScale.Tag = new AutoScale(control);
            // The base builds and returns the actual ToolStrip for the control after the tags are
            // in place.
            return base.GetToolStrip(control);
        }
        private void DisposeComponents()
        {
            System.ComponentModel.Container component = this.components;
            if (component != null)
            {
                component.Dispose();
            }
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TympToolStrip));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "TympToolStrip";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// The finally block makes sure base.Dispose(true) runs even if disposing the components
        /// throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path, the managed components are not touched and only the base
                // cleanup runs.
                base.Dispose(false);
            }
        }
        /// <summary>
        /// Each nested command follows the same pattern: it casts the stored control back to
        /// AxTMImpTympView, takes its OCX through GetOcx, casts that to _DGenericTM and calls one
        /// method, so a control of another type fails at Execute.
        /// </summary>
        class Back : UICommand
        {
            public Back(Control pAxTileList) : base(pAxTileList) { }

            public override void Execute()
            {
                // The double cast depends on GetToolStrip having received an AxTMImpTympView,
                // which its own cast enforces.
                TMImpTympViewLib._DGenericTM theTestNote = (TMImpTympViewLib._DGenericTM)((AxTMImpTympView)pAxTMView).GetOcx();
                theTestNote.Back();
            }
        }
        /// <summary>
        /// Calls Forward on the view's OCX, using the same cast chain as Back.
        /// </summary>
        class Forward : UICommand
        {
            public Forward(Control pAxTileList) : base(pAxTileList) { }

            public override void Execute()
            {
                TMImpTympViewLib._DGenericTM theTestNote = (TMImpTympViewLib._DGenericTM)((AxTMImpTympView)pAxTMView).GetOcx();
                theTestNote.Forward();
            }
        }
        /// <summary>
        /// Calls ShowY on the OCX; its button is only visible while the view reports complex mode.
        /// </summary>
        class ShowY : UICommand
        {
            public ShowY(Control pAxTileList) : base(pAxTileList) { }

            public override void Execute()
            {
                TMImpTympViewLib._DGenericTM theTestNote = (TMImpTympViewLib._DGenericTM)((AxTMImpTympView)pAxTMView).GetOcx();
                theTestNote.ShowY();
            }
        }
        /// <summary>
        /// Calls ShowGB on the OCX; its button is visible whenever complex mode is off.
        /// </summary>
        class ShowGB : UICommand
        {
            public ShowGB(Control pAxTileList) : base(pAxTileList) { }

            public override void Execute()
            {
                TMImpTympViewLib._DGenericTM theTestNote = (TMImpTympViewLib._DGenericTM)((AxTMImpTympView)pAxTMView).GetOcx();
                theTestNote.ShowGB();
            }
        }
        /// <summary>
        /// Calls AutoScale on the OCX; the button's checked state is later read back from
        /// IsAutoScaled.
        /// </summary>
        class AutoScale : UICommand
        {
            public AutoScale(Control pAxTileList) : base(pAxTileList) { }

            public override void Execute()
            {
                TMImpTympViewLib._DGenericTM theTestNote = (TMImpTympViewLib._DGenericTM)((AxTMImpTympView)pAxTMView).GetOcx();
                theTestNote.AutoScale();
            }
        }
    }
}
