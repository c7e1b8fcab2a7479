/*
 * Builds a wizard page of general preferences: display language, initials, the term used for
 * clients, several on/off options, a shared folder and a custom report folder. Most public
 * properties read and write the matching control directly, while the two folder paths live in
 * fields that the folder combo boxes' handlers keep up to date. Each folder box keeps one layout:
 * item 0 holds the current path and mirrors typed text, the next item is the marked default, and
 * the last is a browse entry that opens a folder dialog and rebuilds the list. When focus leaves a
 * folder box, its text is checked for existence and writability. A changed shared folder gets the
 * shared configuration file copied over from the old folder, and a changed report folder sets
 * MenuUpdateRequired.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.UI.Forms.Wizard;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.Utility;

#endregion

namespace BriteMex.Kernel.UI.Forms
{
	/// <summary>
	/// Callers fill its properties from stored settings and read them back; the constructor
	/// arguments seed the folder paths and the client term.
	/// </summary>
	public class OptionsCtrl : JalvetroWizardPageBase
	{
		#region Construction and destruction

		/// <summary>
		/// Item order matters here: each folder box gets its current-path item first, so index 0 is
		/// always the current path and the default and browse entries follow it.
		/// </summary>
		public OptionsCtrl(IRunningMode runningMode, string sharedFolderPath, string defaultSharedFolderPath, string customReportFolderPath, string alternativeClientName) : base()
		{
			InitializeComponent();

			_initialAlternativeClientName = alternativeClientName;

			_sharedFolderPath = sharedFolderPath;

			_defaultSharedFolderPath = defaultSharedFolderPath;

			_oldSharedFolderPath = sharedFolderPath;

			// An empty stored shared path makes item 0 show the default path.
			var sharedPath = (!String.IsNullOrEmpty(_sharedFolderPath)) ? _sharedFolderPath : _defaultSharedFolderPath;
			_cbSharedFolderPath.Items.Add(new ComboBoxImageItem(sharedPath));

			// Kept in a field so the default and browse entries can be appended again after the
			// browse handler clears and rebuilds the list.
			_sharedFolderComboBoxImageItems = new[]
			                                    {
			                                        new ComboBoxImageItem(StringResource.DefaultIndicator + " " + _defaultSharedFolderPath, true),
			                                        new ComboBoxImageItem("<Browse>...", 0)
			                                    };

			_cbSharedFolderPath.Items.AddRange(_sharedFolderComboBoxImageItems);

			// The designer already attached cbSharedFolderPath_SelectedIndexChanged, so this
			// selection runs it and copies item 0's text into _sharedFolderPath; an empty stored
			// path therefore becomes the default path.
			_cbSharedFolderPath.SelectedIndex = 0;
			
			_cbSharedFolderPath.ImageList = _imageList1;

			_cbSharedFolderPath.SelectedIndexChanged += cbSharedFolderPath_SelectedIndexChanged;

			// The default report folder sits under the shared path, e.g. a shared path C:\Share
			// gives C:\Share\Reports.
			_defaultCustomReportFolderPath = Path.Combine(sharedPath, "Reports");
			
			_oldCustomReportFolderPath = customReportFolderPath;

			// A non-empty stored report path wins; otherwise the default derived above is used.
			_customReportFolderPath = GetCustomReportFolderPath(customReportFolderPath, _defaultCustomReportFolderPath);

			var customReportPath = (!String.IsNullOrEmpty(_customReportFolderPath)) ? _customReportFolderPath : _defaultCustomReportFolderPath;
			_cbCustomReportFolderPath.Items.Add(new ComboBoxImageItem(customReportPath));

			_customReportFolderComboBoxImageItems = new[]
			{
				new ComboBoxImageItem(StringResource.DefaultIndicator + " " + _defaultCustomReportFolderPath, true),
				new ComboBoxImageItem("<Browse>...", 0)
			};

			_cbCustomReportFolderPath.Items.AddRange(_customReportFolderComboBoxImageItems);

			// The report box's selection handler is attached only after this, so selecting item 0
			// here leaves MenuUpdateRequired false.
			_cbCustomReportFolderPath.SelectedIndex = 0;

			_cbCustomReportFolderPath.ImageList = _imageList1;

			_cbCustomReportFolderPath.SelectedIndexChanged += cbCustomReportFolderPath_SelectedIndexChanged;

			// Backup is offered only in standalone mode, and then only when the tray is disabled
			// or its mode is not Gentle.
			_checkCreateBackup.Visible = runningMode.Standalone && (!runningMode.TrayEnabled || !runningMode.TrayModeType.Equals(TrayModeType.Gentle));

			// In Gentle tray mode this option and the client-details option stay visible but
			// cannot be changed.
			_checkBoxPromptForSaveOnPluginChange.Enabled = !(runningMode.TrayModeType == TrayModeType.Gentle);

			_chkClientDetails.Enabled = !(runningMode.TrayModeType == TrayModeType.Gentle);

			// A separate balloon tooltip holds the language restart hint, so it doesn't share
			// state with the designer's _toolTip1.
			_balloonTip = new ToolTip();
			_balloonTip.IsBalloon = true;
			_balloonTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;

			Text = ResourceStrings.General;

			// Fills the language list from the cultures reported for this assembly; AddLanguages
			// skips any culture whose LCID is already listed.
			AddLanguages(RuntimeInfo.GetSupportedLanguages(System.Reflection.Assembly.GetExecutingAssembly()));

			AddAlternativeClient();
			// Attached after the stored name is selected, so only the user's choice shows the restart hint
			// (shown on a page not yet on screen it failed).
			this._cbAlternativeClient.SelectedIndexChanged += new System.EventHandler(this.cbAlternativeClient_SelectedIndexChanged);

			HelpNamespace = HelpNamespaceProvider.HelpNamespace;
			HelpKeyword = HelpInfo.ConfigurationWizardPreferencesHelp;

			// The label embeds the current client term; Activate formats it again each time the
			// page is shown.
			_chkClientDetails.Text = String.Format(CultureInfo.CurrentUICulture, ResourceStrings.OptionsCtrl_chkClientDetailsText,
			                                         ClientProvider.AlternativeClientInitialCap);

			_checkUseSharedPath.CheckedChanged += checkUseSharedPathChanged;


		}

		/// <summary>
		/// Returns firstAttempt unless it is null or empty, in which case secondAttempt is returned
		/// as is.
		/// </summary>
		private string GetCustomReportFolderPath(string firstAttempt, string secondAttempt)
		{
			if (!string.IsNullOrEmpty(firstAttempt))
			{
				return firstAttempt;
			}
			return secondAttempt;
		}

		/// <summary>
		/// Formats the label again, so a client term changed elsewhere shows up when the page is
		/// activated.
		/// </summary>
		protected virtual void OnRefreshTestModalities()
		{
			_chkClientDetails.Text = String.Format(CultureInfo.CurrentUICulture, ResourceStrings.OptionsCtrl_chkClientDetailsText,
												   ClientProvider.AlternativeClientInitialCap);
		}

		#endregion Construction and destruction
		#region Properties

		/// <summary>
		/// Each culture is wrapped so the list shows its formatted name; Contains relies on
		/// CultureInfoFormatter.Equals, so cultures sharing an LCID appear once.
		/// </summary>
		private void AddLanguages(IEnumerable<CultureInfo> cultures)
		{
            foreach (CultureInfo ci in cultures)
            {
				CultureInfoFormatter imo = new CultureInfoFormatter(ci);
				if (!_cbLanguage.Items.Contains(imo))
				{
					_cbLanguage.Items.Add(imo);
				}
			}
		}

		/// <summary>
		/// Adds the two terms in a fixed order. A stored name that matches neither leaves nothing
		/// selected, and the AlternativeClient getter then falls back to the stored name.
		/// </summary>
		private void AddAlternativeClient()
		{
			_cbAlternativeClient.Items.Add(ResourceStrings.Client);
			_cbAlternativeClient.Items.Add(ResourceStrings.Patient);
			_cbAlternativeClient.SelectedItem = _initialAlternativeClientName;
		}

		/// <summary>
		/// The getter returns null when nothing is selected. The setter wraps the value in a new
		/// formatter, and the selection lands on whichever listed item has the same LCID, because
		/// the list finds items through Equals.
		/// </summary>
		public CultureInfo SelectedLanguage
		{
			get
			{
				if (null == _cbLanguage.SelectedItem)
				{
					return null;
				}
				return ((CultureInfoFormatter) _cbLanguage.SelectedItem)._ci;
			}
			set
			{
				_cbLanguage.SelectedItem = new CultureInfoFormatter(value);
			}
		}

		public string Initials
		{
			get
			{
				return _tbInitials.Text;
			}
			set
			{
				_tbInitials.Text = value;
			}
		}

		/// <summary>
		/// Sets only the field; the combo box text is not changed.
		/// </summary>
		public string SharedFolderPath
		{
			get
			{
				return _sharedFolderPath;
			}
			set
			{
				_sharedFolderPath = value;
			}
		}

		public string CustomReportFolderPath
		{
			get
			{
				return _customReportFolderPath;
			}
			set
			{
				_customReportFolderPath = value;
			}
		}

		/// <summary>
		/// The getter returns the selected term, or the name passed to the constructor when nothing
		/// is selected.
		/// </summary>
		public string AlternativeClient
		{
            get
            {
                if (_cbAlternativeClient.SelectedItem is null)
                {
                    return _initialAlternativeClientName;
                }
                else
                {
                    return _cbAlternativeClient.SelectedItem.ToString();
                }
			}
			set
			{
				// Compares each item's text with the value and keeps the last match. Setting
				// SelectedIndex raises the restart hint handler attached in the constructor.
				for (int i = 0; i < _cbAlternativeClient.Items.Count; i++)
				{
					if (_cbAlternativeClient.Items[i].ToString() == value)
						_cbAlternativeClient.SelectedIndex = i;
				}

				// Falls back to the first term only when nothing is selected afterwards; an
				// unmatched value leaves an earlier selection in place.
				if (null == _cbAlternativeClient.SelectedItem)
					_cbAlternativeClient.SelectedIndex = 0;
			}
		}
		public bool InitialsEnabled
		{
			get
			{
				return _tbInitials.Enabled;
			}
			set
			{
				_tbInitials.Enabled = value;
			}
		}

		public bool UseSharedPath
		{
			get { return _checkUseSharedPath.Checked; }
			set { _checkUseSharedPath.Checked = value; }
		}

	    protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_components != null)
				{
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsCtrl));
			this._label2 = new System.Windows.Forms.Label();
			this._label4 = new System.Windows.Forms.Label();
			this._tbInitials = new System.Windows.Forms.TextBox();
			this._cbLanguage = new System.Windows.Forms.ComboBox();
			this._chkOpenCP = new System.Windows.Forms.CheckBox();
			this._chkAutoFN = new System.Windows.Forms.CheckBox();
			this._chkClientDetails = new System.Windows.Forms.CheckBox();
			this._label3 = new System.Windows.Forms.Label();
			this._cbAlternativeClient = new System.Windows.Forms.ComboBox();
			this._checkBoxPromptForSaveOnPluginChange = new System.Windows.Forms.CheckBox();
			this._chkShare = new System.Windows.Forms.CheckBox();
			this._checkCreateBackup = new System.Windows.Forms.CheckBox();
			this._label5 = new System.Windows.Forms.Label();
			this._checkAllowDataCollection = new System.Windows.Forms.CheckBox();
			this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._checkPromptForActionDescription = new System.Windows.Forms.CheckBox();
			this._checkUseSharedPath = new System.Windows.Forms.CheckBox();
			this._imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._cbSharedFolderPath = new BriteMex.Kernel.UI.Forms.ComboBoxImages();
			this._folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this._cbCustomReportFolderPath = new BriteMex.Kernel.UI.Forms.ComboBoxImages();
			this._label6 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _label2
			// 
			resources.ApplyResources(this._label2, "_label2");
			this._label2.Name = "_label2";
			// 
			// _label4
			// 
			resources.ApplyResources(this._label4, "_label4");
			this._label4.Name = "_label4";
			// 
			// _tbInitials
			// 
			resources.ApplyResources(this._tbInitials, "_tbInitials");
			this._tbInitials.Name = "_tbInitials";
			// 
			// _cbLanguage
			// 
			resources.ApplyResources(this._cbLanguage, "_cbLanguage");
			this._cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbLanguage.Name = "_cbLanguage";
			this._cbLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);
			// 
			// _chkOpenCP
			// 
			resources.ApplyResources(this._chkOpenCP, "_chkOpenCP");
			this._chkOpenCP.Name = "_chkOpenCP";
			this._toolTip1.SetToolTip(this._chkOpenCP, resources.GetString("_chkOpenCP.ToolTip"));
			// 
			// _chkAutoFN
			// 
			resources.ApplyResources(this._chkAutoFN, "_chkAutoFN");
			this._chkAutoFN.Name = "_chkAutoFN";
			this._toolTip1.SetToolTip(this._chkAutoFN, resources.GetString("_chkAutoFN.ToolTip"));
			// 
			// _chkClientDetails
			// 
			resources.ApplyResources(this._chkClientDetails, "_chkClientDetails");
			this._chkClientDetails.Name = "_chkClientDetails";
			this._toolTip1.SetToolTip(this._chkClientDetails, resources.GetString("_chkClientDetails.ToolTip"));
			this._chkClientDetails.CheckedChanged += new System.EventHandler(this.chkClientDetails_CheckedChanged);
			// 
			// _label3
			// 
			resources.ApplyResources(this._label3, "_label3");
			this._label3.Name = "_label3";
			// 
			// _cbAlternativeClient
			// 
			resources.ApplyResources(this._cbAlternativeClient, "_cbAlternativeClient");
			this._cbAlternativeClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbAlternativeClient.Name = "_cbAlternativeClient";
			// 
			// _checkBoxPromptForSaveOnPluginChange
			// 
			resources.ApplyResources(this._checkBoxPromptForSaveOnPluginChange, "_checkBoxPromptForSaveOnPluginChange");
			this._checkBoxPromptForSaveOnPluginChange.Name = "_checkBoxPromptForSaveOnPluginChange";
			this._toolTip1.SetToolTip(this._checkBoxPromptForSaveOnPluginChange, resources.GetString("_checkBoxPromptForSaveOnPluginChange.ToolTip"));
			// 
			// _chkShare
			// 
			resources.ApplyResources(this._chkShare, "_chkShare");
			this._chkShare.Name = "_chkShare";
			this._toolTip1.SetToolTip(this._chkShare, resources.GetString("_chkShare.ToolTip"));
			// 
			// _checkCreateBackup
			// 
			resources.ApplyResources(this._checkCreateBackup, "_checkCreateBackup");
			this._checkCreateBackup.Name = "_checkCreateBackup";
			this._toolTip1.SetToolTip(this._checkCreateBackup, resources.GetString("_checkCreateBackup.ToolTip"));
			// 
			// _label5
			// 
			resources.ApplyResources(this._label5, "_label5");
			this._label5.Name = "_label5";
			// 
			// _checkAllowDataCollection
			// 
			resources.ApplyResources(this._checkAllowDataCollection, "_checkAllowDataCollection");
			this._checkAllowDataCollection.Name = "_checkAllowDataCollection";
			this._toolTip1.SetToolTip(this._checkAllowDataCollection, resources.GetString("_checkAllowDataCollection.ToolTip"));
			this._toolTip1.IsBalloon = true;
			// 
			// _checkPromptForActionDescription
			// 
			resources.ApplyResources(this._checkPromptForActionDescription, "_checkPromptForActionDescription");
			this._checkPromptForActionDescription.Name = "_checkPromptForActionDescription";
			this._toolTip1.SetToolTip(this._checkPromptForActionDescription, resources.GetString("_checkPromptForActionDescription.ToolTip"));
			// 
			// _checkUseSharedPath
			// 
			resources.ApplyResources(this._checkUseSharedPath, "_checkUseSharedPath");
			this._checkUseSharedPath.Name = "_checkUseSharedPath";
			this._toolTip1.SetToolTip(this._checkUseSharedPath, resources.GetString("_checkUseSharedPath.ToolTip"));
			// 
			// _imageList1
			// 
			this._imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList1.ImageStream")));
			this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this._imageList1.Images.SetKeyName(0, "open.ico");
			// 
			// _cbSharedFolderPath
			// 
			resources.ApplyResources(this._cbSharedFolderPath, "_cbSharedFolderPath");
			this._cbSharedFolderPath.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbSharedFolderPath.DropDownWidth = 400;
			this._cbSharedFolderPath.FormattingEnabled = true;
			this._cbSharedFolderPath.ImageList = null;
			this._cbSharedFolderPath.Name = "_cbSharedFolderPath";
			this._cbSharedFolderPath.DropDown += new System.EventHandler(this.AdjustWidthComboBox_DropDown);
			this._cbSharedFolderPath.SelectedIndexChanged += new System.EventHandler(this.cbSharedFolderPath_SelectedIndexChanged);
			this._cbSharedFolderPath.TextChanged += new System.EventHandler(this.cbSharedFolderPath_TextChanged);
			this._cbSharedFolderPath.Leave += new System.EventHandler(this.cbSharedFolderPath_Leave);
			// 
			// _folderBrowserDialog1
			// 
			this._folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
			// 
			// _cbCustomReportFolderPath
			// 
			resources.ApplyResources(this._cbCustomReportFolderPath, "_cbCustomReportFolderPath");
			this._cbCustomReportFolderPath.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cbCustomReportFolderPath.DropDownWidth = 400;
			this._cbCustomReportFolderPath.FormattingEnabled = true;
			this._cbCustomReportFolderPath.ImageList = null;
			this._cbCustomReportFolderPath.Name = "_cbCustomReportFolderPath";
			this._cbCustomReportFolderPath.Leave += new System.EventHandler(this._cbCustomReportFolderPath_Leave);
			this._cbCustomReportFolderPath.TextChanged += new System.EventHandler(this.cbCustomReportFolderPath_TextChanged);
			// 
			// _label6
			// 
			resources.ApplyResources(this._label6, "_label6");
			this._label6.Name = "_label6";
			// 
			// OptionsCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
			this.Controls.Add(this._checkUseSharedPath);
			this.Controls.Add(this._cbCustomReportFolderPath);
			this.Controls.Add(this._label6);
			this.Controls.Add(this._checkPromptForActionDescription);
			this.Controls.Add(this._cbSharedFolderPath);
			this.Controls.Add(this._cbLanguage);
			this.Controls.Add(this._cbAlternativeClient);
			this.Controls.Add(this._tbInitials);
			this.Controls.Add(this._checkAllowDataCollection);
			this.Controls.Add(this._label5);
			this.Controls.Add(this._checkCreateBackup);
			this.Controls.Add(this._chkShare);
			this.Controls.Add(this._checkBoxPromptForSaveOnPluginChange);
			this.Controls.Add(this._chkOpenCP);
			this.Controls.Add(this._label3);
			this.Controls.Add(this._label2);
			this.Controls.Add(this._label4);
			this.Controls.Add(this._chkAutoFN);
			this.Controls.Add(this._chkClientDetails);
			this.Name = "OptionsCtrl";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OptionsCtrl_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		/// <summary>
		/// Display wrapper for a culture in the language list. Equality compares LCIDs, so a
		/// freshly built wrapper finds the listed item for the same culture.
		/// </summary>
		private struct CultureInfoFormatter
		{
			internal readonly CultureInfo _ci;

			public override bool Equals(object obj)
			{
				return ((obj is CultureInfoFormatter) && (((CultureInfoFormatter) obj)._ci.LCID == _ci.LCID));
			}

			public override int GetHashCode()
			{
				return _ci.GetHashCode();
			}

			internal CultureInfoFormatter(CultureInfo ci)
			{
				_ci = ci;
			}

			public override string ToString()
			{
				string result;
				// LCID 1033 gets a fixed label instead of its native name.
				if (1033 == _ci.LCID)
				{
					result = "English (Developer)";
				}
				else
				{
					// Keeps the text before any parenthesis and capitalizes it, e.g. "français
					// (France)" becomes "français" and then "Français".
					result = _ci.NativeName.Split('(')[0].Trim();
					// Format the string to start with a capital letter.
					if (0 < result.Length)
					{
						result = result.Substring(0, 1).ToUpper() + result.Substring(1, result.Length - 1);
					}
				}
				return result;
			}
		}

	    private System.Windows.Forms.Label _label2;
		private System.Windows.Forms.Label _label4;
		private System.Windows.Forms.TextBox _tbInitials;
		private System.Windows.Forms.ComboBox _cbLanguage;
		private System.Windows.Forms.CheckBox _chkOpenCP;
        private CheckBox _chkAutoFN;
		private System.ComponentModel.IContainer _components;
		private System.Windows.Forms.CheckBox _chkClientDetails;
        private Label _label3;
		private ComboBox _cbAlternativeClient;
		private ToolTip _toolTip1;
		private CheckBox _checkBoxPromptForSaveOnPluginChange;
		private CheckBox _chkShare;
		private CheckBox _checkCreateBackup;
		private ImageList _imageList1;
		private ComboBoxImages _cbSharedFolderPath;
		private Label _label5;

		#region Private data members

		/// <summary>
		/// Used only for the language hints; the client hint uses _toolTip1.
		/// </summary>
		private readonly ToolTip _balloonTip;
		private FolderBrowserDialog _folderBrowserDialog1;
		private readonly string _initialAlternativeClientName = string.Empty;
		/// <summary>
		/// Current shared folder; changed by the selection and Leave handlers, and directly by
		/// ShowPathDialog through its ref parameter.
		/// </summary>
		private string _sharedFolderPath = string.Empty;
		/// <summary>
		/// Folder the page opened with; used as the source of the configuration file copy and to
		/// detect a real change.
		/// </summary>
		private readonly string _oldSharedFolderPath = string.Empty;
		private readonly string _defaultSharedFolderPath = string.Empty;
		private string _customReportFolderPath = string.Empty;
		private readonly string _oldCustomReportFolderPath = string.Empty;
		private readonly string _defaultCustomReportFolderPath = string.Empty;
		private readonly ComboBoxImageItem[] _sharedFolderComboBoxImageItems;
		private readonly ComboBoxImageItem[] _customReportFolderComboBoxImageItems;
	    private CheckBox _checkAllowDataCollection;
		/// <summary>
		/// False while a handler rewrites a folder box's items or selection, so the
		/// SelectedIndexChanged events those changes raise are ignored.
		/// </summary>
		private bool updateIndex = true;
		private CheckBox _checkPromptForActionDescription;
		private ComboBoxImages _cbCustomReportFolderPath;
		private IContainer components;
	    private CheckBox _checkUseSharedPath;
	    private Label _label6;

        #endregion


        /// <summary>
        /// Tests write access by creating an empty file with a random name in the folder and
        /// deleting it again. Any exception, such as a missing folder or denied access, makes the
        /// result false.
        /// </summary>
        public static bool CheckWritability(string filePath)
        {
            string tempFileName = Path.GetRandomFileName();
            string tempFilePath = Path.Combine(filePath, tempFileName);
            try
            {
                File.Create(tempFilePath).Close();
                File.Delete(tempFilePath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the rejected path with OK and Cancel, using PathNotFound without its final
        /// character as the caption. OK stores newPath in targetPath anyway, and Cancel puts the
        /// previous targetPath back into the box's text.
        /// </summary>
        private void ShowPathDialog(string info, string newPath, ref string targetPath, ComboBoxImages combobox)
        {
            DialogResult result = MessageBox.Show(info + Environment.NewLine + Environment.NewLine + newPath + Environment.NewLine + Environment.NewLine + ResourceStrings.LastSelectedPathInserted,
                ResourceStrings.PathNotFound.Remove(ResourceStrings.PathNotFound.Length - 1), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (result == DialogResult.OK)
            {
                targetPath = newPath;
            }
            if (result == DialogResult.Cancel)
            {
                combobox.Text = targetPath;
                // When the previous value is the same rejected path, ignoring case, the default
                // shared folder path replaces it in both the field and the box.
                if (String.Compare(newPath, targetPath, true) == 0)
                {
                    targetPath = _defaultSharedFolderPath;
                    combobox.Text = targetPath;
                }

            }
        }

		#region Event handling

		/// <summary>
		/// Shows the restart hint only when the chosen language's LCID differs from the current UI
		/// culture.
		/// </summary>
		private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedLanguage.LCID != CultureInfo.CurrentUICulture.LCID)
			{
				ShowMustRestart();
			}
		}

		/// <summary>
		/// Shows the restart hint, then Update repaints the control at once.
		/// </summary>
		private void cbAlternativeClient_SelectedIndexChanged(object sender, EventArgs e)
		{
			ShowClientMustRestart();

			Update();
		}

		private void checkUseSharedPathChanged(object sender, EventArgs e)
		{
			UseSharedPath = _checkUseSharedPath.Checked;
		}

		/// <summary>
		/// Clears any title left by ShowLanguageWarning and sets the hint as the hover balloon of
		/// the language box.
		/// </summary>
		private void ShowMustRestart()
		{
			_balloonTip.ToolTipTitle = null;
			_balloonTip.SetToolTip(_cbLanguage, ResourceStrings.MustRestart);
		}

		/// <summary>
		/// Titled balloon for the language box; the message is formatted with the box's current
		/// text.
		/// </summary>
		private void ShowLanguageWarning()
		{
			_balloonTip.ToolTipTitle = ResourceStrings.LanguageSupport;
			_balloonTip.SetToolTip(_cbLanguage,
				string.Format(CultureInfo.InvariantCulture, ResourceStrings.Unsupported, _cbLanguage.Text));
		}
        #endregion Event handling

		public bool AutoSave
		{
			get { return _chkAutoFN.Checked; }
			set { _chkAutoFN.Checked = value; }
		}
		public bool ShowClientDetails
		{
			get { return _chkClientDetails.Checked; }
			set { _chkClientDetails.Checked = value; }
		}
		public bool OpenControlPanel
		{
			get { return _chkOpenCP.Checked; }
			set { _chkOpenCP.Checked = value; }
		}

        public bool AllowDataCollection
        {
            get { return _checkAllowDataCollection.Checked; }
            set { _checkAllowDataCollection.Checked = value; }
        }

		/// <summary>
		/// Passes the parent control's ToString result to the help logger along with this page's
		/// help namespace and keyword.
		/// </summary>
		private void OptionsCtrl_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpLogger.ShowHelp(Parent.ToString(), HelpNamespace, HelpKeyword, hlpevent);
		}
		[Category("Misc"),
		Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
			get { return helpNamespace; }
			set { helpNamespace = value; }
		}

		[Category("Misc"),
		Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		private string helpNamespace;
		private string helpKeyword;

		public bool ShareSavedFiles
		{
			get { return _chkShare.Checked; }
			set { _chkShare.Checked = value; }
		}

		public bool CreateBackup
		{
			get { return _checkCreateBackup.Checked; }
			set { _checkCreateBackup.Checked = value; }
		}

		public bool PromptForActionDescription
		{
			get { return _checkPromptForActionDescription.Checked; }
			set { _checkPromptForActionDescription.Checked = value; }
		}

		public bool PromptForSaveOnPluginChange
		{
			get { return _checkBoxPromptForSaveOnPluginChange.Checked; }
			set { _checkBoxPromptForSaveOnPluginChange.Checked = value; }
		}

		/// <summary>
		/// Refreshes the client-term label before the base class activates the page.
		/// </summary>
		public override void Activate()
		{
			OnRefreshTestModalities();
			base.Activate();
		}

		/// <summary>
		/// Unlike the language hint, this one pops up at once at the client box's top-right corner
		/// and stays for 5000 ms.
		/// </summary>
		private void ShowClientMustRestart()
		{
			_toolTip1.Active = true;
			_toolTip1.Show(ResourceStrings.MustRestart, this, _cbAlternativeClient.Right, _cbAlternativeClient.Top, 5000);
		}

		private void chkClientDetails_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Mirrors typed text into item 0, which the Leave handler then validates.
		/// </summary>
		private void cbSharedFolderPath_TextChanged(object sender, EventArgs e)
		{
			((ComboBoxImageItem) _cbSharedFolderPath.Items[0]).Text = _cbSharedFolderPath.Text;
		}
		/// <summary>
		/// Validates the text when focus leaves: a missing folder or one that fails
		/// CheckWritability goes through ShowPathDialog, and only a folder that passes both checks
		/// is taken as is.
		/// </summary>
		private void cbSharedFolderPath_Leave(object sender, EventArgs e)
		{
			string text = ((ComboBoxImageItem)_cbSharedFolderPath.Items[0]).Text;

			if (!Directory.Exists(text))
			{
				ShowPathDialog(ResourceStrings.PathNotFound, text, ref _sharedFolderPath, _cbSharedFolderPath);
			}

			else if(!CheckWritability(text))
			{
				ShowPathDialog(ResourceStrings.PathNotWritable, text, ref _sharedFolderPath, _cbSharedFolderPath);
			}

			else
			{
                // The configuration steps below run only when the accepted folder differs,
                // ignoring case, from the one the page opened with.
                _sharedFolderPath = text;

				//Update the configuration path
				if (String.Compare(_sharedFolderPath, _oldSharedFolderPath, true) == 0)
					return;
				// Any configuration file already in the new folder is deleted, and the old
				// folder's copy is put in its place; with no old folder only the delete runs.
				// Failures are logged and the new path is kept.
				try
				{
					if (File.Exists(Path.Combine(_sharedFolderPath, UserSettingsPersister.SharedConfigFile)))
						File.Delete(Path.Combine(_sharedFolderPath, UserSettingsPersister.SharedConfigFile));

					if (!String.IsNullOrEmpty(_oldSharedFolderPath))
						File.Copy(Path.Combine(_oldSharedFolderPath, UserSettingsPersister.SharedConfigFile), Path.Combine(_sharedFolderPath, UserSettingsPersister.SharedConfigFile));
				}
				catch (Exception ex)
				{
					OdsTrace.Instance.WriteError($"BriteMex.Kernel.UI.Forms.{nameof(OptionsCtrl)}.{nameof(cbSharedFolderPath_Leave)} FAIL - {ex.Message}\n{ex.StackTrace}\nFile - {Path.Combine(_sharedFolderPath, UserSettingsPersister.SharedConfigFile)}");
				}
			}
		}

        /// <summary>
        /// Handles picks from the shared folder list; nothing happens while updateIndex is false.
        /// </summary>
        private void cbSharedFolderPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updateIndex)
            {
                // The last item is the browse entry. Cancelling the dialog keeps the old path, but
                // the list is rebuilt either way so the browse entry is no longer selected.
                if (_cbSharedFolderPath.SelectedIndex == (_cbSharedFolderPath.Items.Count - 1))
                {
                    if (_folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                        _sharedFolderPath = _folderBrowserDialog1.SelectedPath;

                    // Clear, Add and setting SelectedIndex each raise this event again; the flag
                    // stops them from re-entering this handler.
                    updateIndex = false;

					_cbSharedFolderPath.Items.Clear();
					_cbSharedFolderPath.Items.Add(new ComboBoxImageItem(_sharedFolderPath));
					_cbSharedFolderPath.Items.AddRange(_sharedFolderComboBoxImageItems);
					_cbSharedFolderPath.SelectedIndex = 0;

                    updateIndex = true;
                }
                else
                {
                    updateIndex = false;

                    ComboBoxImageItem selectedItem = (ComboBoxImageItem) _cbSharedFolderPath.SelectedItem;
                    // The default entry's text carries the marker, so it is stripped before being
                    // used. TextChanged is detached while item 0 is rewritten, so the mirroring
                    // handler doesn't overwrite it.
                    if (selectedItem.IsDefault)
                    {
						_cbSharedFolderPath.TextChanged -= cbSharedFolderPath_TextChanged;
						_sharedFolderPath = ExcludeDefaultMarkFromtPath(selectedItem.Text);

                        selectedItem = (ComboBoxImageItem) _cbSharedFolderPath.Items[0];
                        selectedItem.Text = _sharedFolderPath;
						_cbSharedFolderPath.TextChanged += cbSharedFolderPath_TextChanged;
                    }
                    else
                    {
                        // Item 0 was picked, so its text, which mirrors anything typed, becomes
                        // the path.
                        _sharedFolderPath = selectedItem.Text;
                    }

                    updateIndex = true;
                }
            }
        }

	    /// <summary>
	    /// Set to true whenever the report folder actually changes through one of the report
	    /// handlers; this page never resets it.
	    /// </summary>
	    public bool MenuUpdateRequired { get; private set; }

        /// <summary>
        /// Same mirroring as the shared folder box, feeding _cbCustomReportFolderPath_Leave.
        /// </summary>
        private void cbCustomReportFolderPath_TextChanged(object sender, EventArgs e)
        {
			((ComboBoxImageItem)_cbCustomReportFolderPath.Items[0]).Text = _cbCustomReportFolderPath.Text;
        }

		/// <summary>
		/// Same checks as the shared folder, but an accepted folder only updates the field, with a
		/// case-sensitive comparison that decides whether MenuUpdateRequired is set.
		/// </summary>
		private void _cbCustomReportFolderPath_Leave(object sender, EventArgs e)
		{
			var text = ((ComboBoxImageItem)_cbCustomReportFolderPath.Items[0]).Text;

			if (!Directory.Exists(text))
			{
				ShowPathDialog(ResourceStrings.PathNotFound, text, ref _customReportFolderPath, _cbCustomReportFolderPath);
			}
			else if (!CheckWritability(text))
			{
				ShowPathDialog(ResourceStrings.PathNotWritable, text, ref _customReportFolderPath, _cbCustomReportFolderPath);
			}
			else if (_customReportFolderPath != text)
			{
				_customReportFolderPath = text;
				MenuUpdateRequired = true;
			}
		}

	    /// <summary>
	    /// Mirrors cbSharedFolderPath_SelectedIndexChanged, and also sets MenuUpdateRequired each
	    /// time the chosen path differs from the current one.
	    /// </summary>
	    private void cbCustomReportFolderPath_SelectedIndexChanged(object sender, EventArgs e)
	    {
		    if (updateIndex)
		    {
			    if (_cbCustomReportFolderPath.SelectedIndex == (_cbCustomReportFolderPath.Items.Count - 1))
			    {
				    if (_folderBrowserDialog1.ShowDialog() == DialogResult.OK)
				    {
					    if(_customReportFolderPath != _folderBrowserDialog1.SelectedPath)
					    {
						    _customReportFolderPath = _folderBrowserDialog1.SelectedPath;
						    MenuUpdateRequired = true;
					    }
				    }

				    updateIndex = false;

				    _cbCustomReportFolderPath.Items.Clear();
				    _cbCustomReportFolderPath.Items.Add(new ComboBoxImageItem(_customReportFolderPath));
				    _cbCustomReportFolderPath.Items.AddRange(_customReportFolderComboBoxImageItems);
				    _cbCustomReportFolderPath.SelectedIndex = 0;

				    updateIndex = true;
			    }
			    else
			    {
				    updateIndex = false;

				    var selectedItem = (ComboBoxImageItem) _cbCustomReportFolderPath.SelectedItem;
				    if (selectedItem.IsDefault)
				    {
					    _cbCustomReportFolderPath.TextChanged -= cbCustomReportFolderPath_TextChanged;
					    string defaultPath = ExcludeDefaultMarkFromtPath(selectedItem.Text);
					    // The flag is set only when the default path differs from the current one.
					    if (_customReportFolderPath != defaultPath)
						    MenuUpdateRequired = true;
					    _customReportFolderPath = defaultPath;

					    selectedItem = (ComboBoxImageItem) _cbCustomReportFolderPath.Items[0];
					    selectedItem.Text = _customReportFolderPath;
					    _cbCustomReportFolderPath.TextChanged += cbCustomReportFolderPath_TextChanged;
				    }
				    else
				    {
					    if (_customReportFolderPath != selectedItem.Text)
					    {
						    _customReportFolderPath = selectedItem.Text;
						    MenuUpdateRequired = true;
					    }
				    }

				    updateIndex = true;
			    }
		    }
	    }

	    /// <summary>
	    /// Expects text that starts with the default marker: it drops that many characters, then
	    /// leading spaces, e.g. the marker plus " C:\Share" gives "C:\Share".
	    /// </summary>
	    private string ExcludeDefaultMarkFromtPath(string path)
	    {
			path = path.Remove(0, StringResource.DefaultIndicator.Length);
			path = path.TrimStart();
		    return path;
	    }

	    /// <summary>
	    /// Widens the shared folder box's drop-down to its longest item text measured in the box's
	    /// font. It starts from the current width, 400 at first, so the drop-down grows but never
	    /// shrinks.
	    /// </summary>
	    private void AdjustWidthComboBox_DropDown(object sender, EventArgs e)
        {
            int width = _cbSharedFolderPath.DropDownWidth;
            Graphics g = _cbSharedFolderPath.CreateGraphics();
            Font font = _cbSharedFolderPath.Font;

            foreach (var item in ((ComboBox)sender).Items)
            {
				ComboBoxImageItem comboBoxItem = (ComboBoxImageItem)item;

                int newWidth = (int)g.MeasureString(comboBoxItem.Text, font).Width;

                if (width < newWidth)
                {
                    width = newWidth;
                }
            }
            _cbSharedFolderPath.DropDownWidth = width;
        }
	}
}
