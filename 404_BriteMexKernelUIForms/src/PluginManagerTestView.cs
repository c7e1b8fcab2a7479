/*
 * Defines two serializable event-argument types and a form whose only content is a six-item main
 * menu. Each menu item's MergeOrder and MergeType decide where it lands when this menu is merged
 * with another form's menu. Text and layout come from the form's resources.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using BriteMex.MeasureControl;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;

namespace BriteMex.Kernel.UI.Forms
{		
	[Serializable]
	public class TestModalityTypeRequestedEventArgs : EventArgs
	{
		public TestModalityTypeRequestedEventArgs( string testModalityType ) 
		{ TestModalityType = testModalityType;	}
	
		public TestModalityTypeRequestedEventArgs( string testModalityType, bool refreshPlugin) 
		{ TestModalityType = testModalityType; RefreshPlugin = refreshPlugin; }
	
		/// <summary>
		/// Copy constructor that chains to the two-argument constructor so both values carry over.
		/// </summary>
		public TestModalityTypeRequestedEventArgs( TestModalityTypeRequestedEventArgs ea ) : this (ea.TestModalityType, ea.RefreshPlugin) { }

		public string TestModalityType			{ get;private set; }
		public bool RefreshPlugin				{ get;private set; }
	}
	
	[Serializable]
	public class ReportCommandEventArgs : EventArgs
	{
	    public ReportCommandEventArgs(BriteMex.Kernel.UI.Reporting.ITemplate template) { Template = template; }
	    public BriteMex.Kernel.UI.Reporting.ITemplate Template { get; set; }
	}
	
	public class MenuDeactiveForm : MeasureForm
	{
		private IContainer components;
		private MainMenu MainMenuPart;
		private MenuItem mnuEdit;
		private MenuItem mnuView;
		private MenuItem mnuMeasurement;
		private MenuItem mnuTools;
		internal MenuItem mnuReports;
		private MenuItem mnuHelp;
	
		#region ＊Public Method＊==========================================
		public MenuDeactiveForm() { InitializeComponent();}
		#endregion ====================================================
		#region ＊Protected Method＊=====================================
		/// <summary>
		/// MainMenuPart is created with the components container, so disposing the container also
		/// disposes the menu.
		/// </summary>
		protected override void Dispose(bool disposing)  { if (disposing && (components != null))  components.Dispose(); base.Dispose(disposing); }
		#endregion ====================================================
		/// <summary>
		/// MergeOrder values rise in steps (25, 50, 75, 100, 112, 125), leaving gaps where another
		/// menu's items can fall between these when menus are merged. MergeItems combines submenus
		/// of items with equal order.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuDeactiveForm));
			this.MainMenuPart = new System.Windows.Forms.MainMenu(this.components);
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuView = new System.Windows.Forms.MenuItem();
			this.mnuMeasurement = new System.Windows.Forms.MenuItem();
			this.mnuTools = new System.Windows.Forms.MenuItem();
			this.mnuReports = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			this.MainMenuPart.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuEdit,
            this.mnuView,
            this.mnuMeasurement,
            this.mnuTools,
            this.mnuReports,
            this.mnuHelp});
			resources.ApplyResources(this.MainMenuPart, "MainMenuPart");
			this.mnuEdit.Index = 0;
			this.mnuEdit.MergeOrder = 25;
			this.mnuEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuEdit, "mnuEdit");
			this.mnuView.Index = 1;
			this.mnuView.MergeOrder = 50;
			this.mnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuView, "mnuView");
			this.mnuMeasurement.Index = 2;
			this.mnuMeasurement.MergeOrder = 75;
			this.mnuMeasurement.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuMeasurement, "mnuMeasurement");
			this.mnuTools.Index = 3;
			this.mnuTools.MergeOrder = 100;
			this.mnuTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuTools, "mnuTools");
			this.mnuReports.Index = 4;
			this.mnuReports.MergeOrder = 112;
			this.mnuReports.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuReports, "mnuReports");
			this.mnuHelp.Index = 5;
			this.mnuHelp.MergeOrder = 125;
			this.mnuHelp.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuHelp, "mnuHelp");
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Menu = this.MainMenuPart;
			this.Name = "MenuDeactiveForm";
			this.ResumeLayout(false);

		}
	}
}
