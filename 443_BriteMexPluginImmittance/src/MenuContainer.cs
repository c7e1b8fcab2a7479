/*
 * Builds one shared form that holds the plugin's context menu and four test toolstrips, which
 * callers obtain through Instance, Menu and GetToolStrip. The facade constructor gives each
 * clickable menu item an action object in its Tag, and all of them route clicks to
 * HandleMenuItemClick. It then subscribes to the Service singleton, so connection changes enable
 * or disable the new-test item and data changes enable or disable the edit items. TheDispose
 * disposes the singleton and clears it, so the next Instance call builds a fresh container with
 * fresh subscriptions.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin.Immittance.Logic;

namespace BriteMex.Plugin.Immittance
{
    /// <summary>
    /// Container for the tool and the menu of the CellProber test.  This is part of the mechanism
    /// built into the Bloom framework to display info about the tool and the tests.
    /// </summary>
    public partial class MenuContainer : Form
    {
        /// <summary>
        /// The private instance of the service.
        /// </summary>
        Service localService = null;

        /// <summary>
        /// Holds the singleton; it is null until the first Instance call and again after
        /// TheDispose.
        /// </summary>
        private static MenuContainer _instance;
        /// <summary>
        /// The four toolstrips are created in InitializeComponent and returned by GetToolStrip;
        /// Dispose sets them to null, so GetToolStrip returns null after disposal.
        /// </summary>
        private DecayToolStrip decayToolStrip1;
        private ETFPToolStrip etfpToolStrip1;
        private ThresholdToolStrip thresholdToolStrip1;
        private TympToolStrip tympToolStrip1;
        private FrameWorkFacadeAdapter.FrameWorkFacadeAdapter pFrameworkFacade = null;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemNewImmittanceAction;
        private System.Windows.Forms.MenuItem menuItemGetTestResults;
        private System.Windows.Forms.MenuItem menuItemEdit;
        private System.Windows.Forms.MenuItem menuItemView;
        private System.Windows.Forms.MenuItem menuItemMeasurement;
        private System.Windows.Forms.MenuItem menuItemTools;
        private System.Windows.Forms.MenuItem menuItemDeleteSelectedSubTest;
        private System.Windows.Forms.MenuItem menuItemDeleteSelectedTest;
        private System.Windows.Forms.MenuItem menuItemSwapEarResults;
        private System.Windows.Forms.MenuItem menuItemManageDevices;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Simple enumeration to differentiate the supported test toolstrips.
        /// </summary>
        public enum ToolStripType : int
        {
            /// <summary>
            /// GetToolStrip has one case for each value; a value added here without a matching case
            /// makes GetToolStrip throw.
            /// </summary>
            Tymp,
            Threshold,
            ETFP,
			Decay
        };

        /// <summary>
        /// Hide constructor.  No need to instantiate this more than once.  Everything is private
        /// use Instance() to get an instance.
        /// </summary>
        private MenuContainer()
            : base()
        {
            this.InitializeComponent();
        }

        private MenuContainer(FrameWorkFacadeAdapter.FrameWorkFacadeAdapter pFacade)
            : base()
        {
            this.InitializeComponent();
            pFrameworkFacade = pFacade;
            //defining tags for submenu's and configuring menu click event handler
            this.menuItemNewImmittanceAction.Tag = new BriteMex.Plugin.Immittance.NewImmittanceAction();
            this.menuItemGetTestResults.Tag = new BriteMex.Plugin.Immittance.GetTestResults(null);
            this.menuItemDeleteSelectedSubTest.Tag = new BriteMex.Plugin.Immittance.DeleteSelectedSubTest(null);
            this.menuItemDeleteSelectedTest.Tag = new BriteMex.Plugin.Immittance.DeleteSelectedTest(null);
            this.menuItemSwapEarResults.Tag = new BriteMex.Plugin.Immittance.SwapEarResults(null);
            this.menuItemManageDevices.Tag = new BriteMex.Plugin.Immittance.SelectAndManageTestDevices(null);

			// Subscribing after InitializeComponent means the handlers always find the menu items
			// already created.
			this.localService = Service.Instance();
			this.localService.DataChanged += new EventHandler(this.DataChanged);
			this.localService.ConnectionStateChanged += this.localService_ConnectionStateChanged;
		}

		void localService_ConnectionStateChanged(object sender, Plugin.EventArgs<bool> e)
		{
			// The new-test item is enabled only while the event value is true, and disabled
			// otherwise.
			this.menuItemNewImmittanceAction.Enabled = e.Value;
		}

		/// <summary>
		/// Updates the UI on the Data Changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataChanged(object sender, EventArgs e)
		{
			// One writability check drives all three edit items; until the first DataChanged they
			// keep the designer values: sub-test delete enabled, test delete and ear swap
			// disabled.
			bool newState = Service.Instance().VerifyDataIsWritable();
			this.menuItemDeleteSelectedSubTest.Enabled = newState;
			this.menuItemDeleteSelectedTest.Enabled = newState;
			this.menuItemSwapEarResults.Enabled = newState;
		}

        /// <summary>
        /// instance getter.  Instantiates an instance of the container and returns the instance.
        /// </summary>
        /// <returns></returns>
        public static MenuContainer Instance(FrameWorkFacadeAdapter.FrameWorkFacadeAdapter pFacade)
        {
            // Creation is lazy, and the facade argument is used only on the first call; later
            // calls ignore it and return the existing form.
            if (_instance == null)
            {
                _instance = new MenuContainer(pFacade);

            }
            return _instance;
        }

        /// <summary>
        /// Dispose of this.
        /// </summary>
        public static void TheDispose()
        {
            if (_instance != null)
            {
                _instance.Dispose();
            }
            // Cleared even when it was already null, so Instance always builds a new form after
            // this call.
            _instance = null;
        }

        /// <summary>
        /// The form requires this be dispose.  Remember to remove the instance.  By calling
        /// Dispose never use the object again ever.
        /// Instance will do the right thing since it stores the singleton as null if this method
        /// has been called.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releasing the designer components and then each child control disposes the four
            // toolstrips along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            if (disposing && this.Controls != null)
            {
                foreach (Control c in this.Controls)
                {
                    c.Dispose();
                }
            }
            // These fields are cleared whether or not disposing is true, so a later GetToolStrip
            // call returns null rather than a disposed control.
            tympToolStrip1 = null;
            thresholdToolStrip1 = null;
            etfpToolStrip1 = null;
            decayToolStrip1 = null;
			// Both service handlers are removed so the service no longer references this form.
			if (disposing && (this.localService != null))
			{
				// Removal with a new delegate works because delegates compare equal when they have
				// the same target and method, so the service drops its reference to this form.
				this.localService.DataChanged -= new EventHandler(this.DataChanged);
				this.localService.ConnectionStateChanged -= this.localService_ConnectionStateChanged;
			}
			this.localService = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Get the menu for the framework.
        /// </summary>
        public ContextMenu Menu
        {
            get
            {
                // The five top-level items use MergeItems with MergeOrder values 0, 25, 50, 75 and
                // 100, so a host menu can merge them with its own items of equal order.
                return contextMenu;
            }
        }

        /// <summary>
        /// Gets the toolstrip associated with the current test modality.  The toolstrip is part
        /// of the framework architecture and is presenting in addition to the actual view of the tool.
        /// </summary>
        /// <param name="toolStripType"></param>
        /// <returns></returns>
        public Control GetToolStrip(ToolStripType toolStripType)
        {
            switch (toolStripType)
            {
                case ToolStripType.Tymp:
                    return tympToolStrip1;
                case ToolStripType.Threshold:
                    return this.thresholdToolStrip1;
                case ToolStripType.ETFP:
                    return this.etfpToolStrip1;
                case ToolStripType.Decay:
                    return this.decayToolStrip1;
            }
            // Only values outside the four named ones get here, such as (ToolStripType)7 made by a
            // cast.
            throw new InvalidEnumArgumentException("MenuContainer.GetToolStrip: ");            
        }

        #region Form Designer
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	this.decayToolStrip1 = new DecayToolStrip();
        	this.etfpToolStrip1 = new ETFPToolStrip();
        	this.thresholdToolStrip1 = new ThresholdToolStrip();
        	this.tympToolStrip1 = new TympToolStrip();
        	this.contextMenu = new System.Windows.Forms.ContextMenu();
        	this.menuItemFile = new System.Windows.Forms.MenuItem();
        	this.menuItemNewImmittanceAction = new System.Windows.Forms.MenuItem();
        	this.menuItemEdit = new System.Windows.Forms.MenuItem();
        	this.menuItemDeleteSelectedSubTest = new System.Windows.Forms.MenuItem();
        	this.menuItemDeleteSelectedTest = new System.Windows.Forms.MenuItem();
        	this.menuItemSwapEarResults = new System.Windows.Forms.MenuItem();
        	this.menuItemView = new System.Windows.Forms.MenuItem();
        	this.menuItemMeasurement = new System.Windows.Forms.MenuItem();
        	this.menuItemGetTestResults = new System.Windows.Forms.MenuItem();
        	this.menuItemTools = new System.Windows.Forms.MenuItem();
        	this.menuItemManageDevices = new System.Windows.Forms.MenuItem();
        	this.SuspendLayout();
        	// 
        	// decayToolStrip1
        	// 
        	this.decayToolStrip1.Location = new System.Drawing.Point(12, 68);
        	this.decayToolStrip1.Name = "decayToolStrip1";
        	this.decayToolStrip1.Size = new System.Drawing.Size(150, 34);
        	this.decayToolStrip1.TabIndex = 0;
        	// 
        	// etfpToolStrip1
        	// 
        	this.etfpToolStrip1.Location = new System.Drawing.Point(12, 108);
        	this.etfpToolStrip1.Name = "etfpToolStrip1";
        	this.etfpToolStrip1.Size = new System.Drawing.Size(207, 32);
        	this.etfpToolStrip1.TabIndex = 1;
        	// 
        	// thresholdToolStrip1
        	// 
        	this.thresholdToolStrip1.Location = new System.Drawing.Point(12, 147);
        	this.thresholdToolStrip1.Name = "thresholdToolStrip1";
        	this.thresholdToolStrip1.Size = new System.Drawing.Size(271, 37);
        	this.thresholdToolStrip1.TabIndex = 2;
        	// 
        	// tympToolStrip1
        	// 
        	this.tympToolStrip1.Location = new System.Drawing.Point(12, 190);
        	this.tympToolStrip1.Name = "tympToolStrip1";
        	this.tympToolStrip1.Size = new System.Drawing.Size(334, 38);
        	this.tympToolStrip1.TabIndex = 3;
        	// 
        	// contextMenu
        	// 
        	this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemFile,
			this.menuItemEdit,
			this.menuItemView,
			this.menuItemMeasurement,
			this.menuItemTools});
        	// 
        	// menuItemFile
        	// 
        	this.menuItemFile.Index = 0;
        	this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemNewImmittanceAction});
        	this.menuItemFile.MergeOrder = 0;
        	this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemFile.Text = ResourceStrings.menuFile;
        	// 
        	// menuItemNewImmittanceAction
        	// 
        	this.menuItemNewImmittanceAction.Index = 0;
        	this.menuItemNewImmittanceAction.MergeOrder = 10;
        	this.menuItemNewImmittanceAction.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemNewImmittanceAction.Text = ResourceStrings.menuFileNewImmittanceAction;
        	this.menuItemNewImmittanceAction.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// menuItemEdit
        	// 
        	this.menuItemEdit.Index = 1;
        	this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemDeleteSelectedSubTest,
			this.menuItemDeleteSelectedTest,
			this.menuItemSwapEarResults});
        	this.menuItemEdit.MergeOrder = 25;
        	this.menuItemEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemEdit.Text = ResourceStrings.menuEdit;
        	// 
        	// menuItemDeleteSelectedSubTest
        	// 
        	this.menuItemDeleteSelectedSubTest.Enabled = true;
        	this.menuItemDeleteSelectedSubTest.Index = 0;
        	this.menuItemDeleteSelectedSubTest.MergeOrder = 101;
        	this.menuItemDeleteSelectedSubTest.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemDeleteSelectedSubTest.Shortcut = System.Windows.Forms.Shortcut.Del;
        	this.menuItemDeleteSelectedSubTest.Text = ResourceStrings.menuEditDeleteSelectedSubTest;
        	this.menuItemDeleteSelectedSubTest.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// menuItemDeleteSelectedTest
        	// 
        	this.menuItemDeleteSelectedTest.Enabled = false;
        	this.menuItemDeleteSelectedTest.Index = 1;
        	this.menuItemDeleteSelectedTest.MergeOrder = 126;
        	this.menuItemDeleteSelectedTest.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemDeleteSelectedTest.Text = ResourceStrings.menuEditDeleteTest;
        	this.menuItemDeleteSelectedTest.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// menuItemSwapEarResults
        	// 
        	this.menuItemSwapEarResults.Enabled = false;
        	this.menuItemSwapEarResults.Index = 2;
        	this.menuItemSwapEarResults.MergeOrder = 151;
        	this.menuItemSwapEarResults.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemSwapEarResults.Text = ResourceStrings.menuEditSwapEarResults;
        	this.menuItemSwapEarResults.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// menuItemView
        	// 
        	this.menuItemView.Index = 2;
        	this.menuItemView.MergeOrder = 50;
        	this.menuItemView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemView.Text = ResourceStrings.menuView;
        	// 
        	// menuItemMeasurement
        	// 
        	this.menuItemMeasurement.Index = 3;
        	this.menuItemMeasurement.MergeOrder = 75;
        	this.menuItemMeasurement.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemMeasurement.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			new System.Windows.Forms.MenuItem(System.Windows.Forms.MenuMerge.MergeItems, 200, System.Windows.Forms.Shortcut.None, "-", null, null, null, null),
			this.menuItemGetTestResults});
        	this.menuItemMeasurement.Text = ResourceStrings.menuMeasurement;
        	// 
        	// menuItemGetTestResults
        	// 
        	this.menuItemGetTestResults.Index = 0;
        	this.menuItemGetTestResults.MergeOrder = 201;
        	this.menuItemGetTestResults.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemGetTestResults.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
        	this.menuItemGetTestResults.Text = ResourceStrings.menuMeasurementGetTestResultsFromDevice;
        	this.menuItemGetTestResults.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// menuItemTools
        	// 
        	this.menuItemTools.Index = 4;
        	this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemManageDevices});
        	this.menuItemTools.MergeOrder = 100;
        	this.menuItemTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemTools.Text = ResourceStrings.menuTools;
        	// 
        	// menuItemManageDevices
        	// 
        	this.menuItemManageDevices.Index = 0;
        	this.menuItemManageDevices.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        	this.menuItemManageDevices.Shortcut = System.Windows.Forms.Shortcut.F9;
        	this.menuItemManageDevices.Text = ResourceStrings.menuToolsSelectAndManageTestDevices;
        	this.menuItemManageDevices.Click += new System.EventHandler(this.HandleMenuItemClick);
        	// 
        	// MenuContainer
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.ClientSize = new System.Drawing.Size(377, 331);
        	this.Controls.Add(this.tympToolStrip1);
        	this.Controls.Add(this.thresholdToolStrip1);
        	this.Controls.Add(this.etfpToolStrip1);
        	this.Controls.Add(this.decayToolStrip1);
        	this.Name = "MenuContainer";
        	this.Text = "MenuContainer";
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
        #endregion

    }
}
