using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    public class MenuTone : CommonMenuHandler, IUpdateControl
    {
        private readonly string maskingAssistentTooltip;

        #region Constructor

        public MenuTone()
        {
            InitializeComponent();

            this.maskingAssistentTooltip = this.toolStripButtonMaskingAssistant.ToolTipText;
        }
        #endregion


        /// <summary>
        /// Gets the specialized parts that build up this particular ControlMenu
        /// </summary>


        protected override ContextMenu SpecializedContextMenu
        {
            get
            {
                return this.toneContextMenu;
            }
        }

        protected override ToolStrip SpecializedToolbar
        {
            get
            {
                return this.toolStrip1;
            }
        }

        public ToolStripDropDownButton FrequencyResolutionButton
        {
            get
            {
                return this.frequencyResolutionButton;
            }
        }

        Aud.FrequencyResolution FrequencyResolution
        {
            set
            {
                this.standardFrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.StandardFrequencies || value == Aud.FrequencyResolution.StandardFrequenciesWithMelody;

                this.octave6FrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.Octave6Frequencies;

                this.octave12FrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.Octave12Frequencies;

                this.octave24FrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.Octave24Frequencies;

                this.octave48FrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.Octave48Frequencies;

                this.oneHzResolutionFrequenciesToolStripMenuItem.Checked = value == Aud.FrequencyResolution.OneHzFrequencies;


                switch (value)
                {
                    case Aud.FrequencyResolution.Octave6Frequencies:
                        this.frequencyResolutionButton.Image = this.octave6FrequenciesToolStripMenuItem.Image;
                        break;
                    case Aud.FrequencyResolution.Octave12Frequencies:
                        this.frequencyResolutionButton.Image = this.octave12FrequenciesToolStripMenuItem.Image;
                        break;
                    case Aud.FrequencyResolution.Octave24Frequencies:
                        this.frequencyResolutionButton.Image = this.octave24FrequenciesToolStripMenuItem.Image;
                        break;
                    case Aud.FrequencyResolution.Octave48Frequencies:
                        this.frequencyResolutionButton.Image = this.octave48FrequenciesToolStripMenuItem.Image;
                        break;
                    case Aud.FrequencyResolution.OneHzFrequencies:
                        this.frequencyResolutionButton.Image = this.oneHzResolutionFrequenciesToolStripMenuItem.Image;
                        break;
                    default:
                        this.frequencyResolutionButton.Image = this.standardFrequenciesToolStripMenuItem.Image;
                        break;
                }
            }

        }

        Aud.FrequencyRange FrequencyRange
        {
            get
            {


                if (this.frequencyRangeNormalMenuItem.Checked)
                {
                    return Aud.FrequencyRange.NORMAL;
                }
                else if (this.frequencyRangeFullMenuItem.Checked)
                {
                    return Aud.FrequencyRange.FULL;
                }
                else if (this.frequencyRangeZoomedHighMenuItem.Checked)
                {
                    return Aud.FrequencyRange.ZOOMED_HIGH;
                }
                else
                {
                    return Aud.FrequencyRange.NORMAL;
                }
            }


            set
            {
                this.frequencyRangeNormalMenuItem.Checked =  this.normalToolStripMenuItem.Checked = value == Aud.FrequencyRange.NORMAL;

                // [378053] enable us to set the button image when this propertly is set without having to set it via GUI, i.e.
                //  the UI  is possibly refreshed by the device
                this.frequencyRangeButton.Image = this.normalToolStripMenuItem.Checked ? this.normalToolStripMenuItem.Image : this.frequencyRangeButton.Image;


                this.frequencyRangeFullMenuItem.Checked = this.fullRangeToolStripMenuItem.Checked = value == Aud.FrequencyRange.FULL;

                this.frequencyRangeButton.Image = this.fullRangeToolStripMenuItem.Checked ? this.fullRangeToolStripMenuItem.Image : this.frequencyRangeButton.Image;


                this.frequencyRangeZoomedHighMenuItem.Checked = this.highToolStripMenuItem.Checked = value == Aud.FrequencyRange.ZOOMED_HIGH;

                this.frequencyRangeButton.Image = this.highToolStripMenuItem.Checked ? this.highToolStripMenuItem.Image : this.frequencyRangeButton.Image;
            }
        }

        public Aud.GraphViewMode SplitView
        {
            get
            {
                if (toolStripButtonSplitView.Checked)
                {
                    return Aud.GraphViewMode.SPLIT;
                }
                else
                {
                    return Aud.GraphViewMode.COMBINED;
                }
            }
            set
            {
                bool split = value == Aud.GraphViewMode.SPLIT;
                toolStripButtonSplitView.Checked = split;                   
                this.toolStripButtonCombinedView.Checked = this.combinedViewMenuItem.Checked = !split;
            }
        }

        /// <summary>
        /// Get or Set the state of the masking assistant
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool MaskingAssistant
        {
            get
            {
                return this.maskingAssistantMenuItem.Checked;
            }
            set
            {
                this.maskingAssistantMenuItem.Checked = this.toolStripButtonMaskingAssistant.Checked = value;
                if (value)
                {
                    this.toolStripButtonMaskingAssistant.Image = StringResource._24_Masking_ON;

                }
                else
                {
                    this.toolStripButtonMaskingAssistant.Image = StringResource._24_Masking_OFF;
                }
            }
        }

        /// <summary>
        /// Get or Set the state of the masking assistant, which is enabled or disabled
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool MaskingAssistantEnabled
        {
            get
            {
                return this.maskingAssistantMenuItem.Enabled;
            }
            set
            {
                this.maskingAssistantMenuItem.Enabled = this.toolStripButtonMaskingAssistant.Enabled = value;
                if (!value)
                {
                    this.toolStripButtonMaskingAssistant.ToolTipText = StringResource.MaDisabled;

                }
                else
                {

                    this.toolStripButtonMaskingAssistant.ToolTipText = this.maskingAssistentTooltip;

                }

            }

        }

        /// <summary>
        /// Get or Set the state of the Legend box
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool ShowLegendBox
        {
            get
            {
                return this.legendMenuItem.Checked;
            }
            set
            {
                this.legendMenuItem.Checked = value;
            }
        }

        void Menu_Command(Object sender, CommandEventArgs e)
        {
            this.OnCommand(e.CommandName);
        }

        /// <summary>
        /// Gets or sets the state of the overlay Pictures.
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool Pictures
        {
            get
            {
                return this.picturesMenuItem.Checked;
            }
            set
            {
                this.picturesMenuItem.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the overlay Severity.
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool Severity
        {
            get
            {
                return this.severityMenuItem.Checked;
            }
            set
            {
                this.severityMenuItem.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the overlay SpeechBanana.
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool SpeechBanana
        {
            get
            {
                return this.speechBananaMenuItem.Checked;
            }
            set
            {
                this.speechBananaMenuItem.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the overlay SpeechLetters.
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool SpeechLetters
        {
            get
            {
                return this.speechLettersMenuItem.Checked;
            }
            set
            {
                this.speechLettersMenuItem.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the overlay UnusableArea.
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public bool UnusableArea
        {
            get
            {
                return this.unusableAreaMenuItem.Checked;
            }
            set
            {
                this.unusableAreaMenuItem.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the selection of what pictures to overlay
        /// </summary>
        /// <remarks>Do not trigger a Command event</remarks>
        public Aud.IOverlaySelection OverlaySelection
        {
            set
            {
                this.Pictures = value.Pictures;
                this.Severity = value.Severity;
                this.SpeechBanana = value.SpeechBanana;
                this.SpeechLetters = value.SpeechLetters;
                this.UnusableArea = value.UnheardArea;
            }
        }

        #region IUpdateControl Implementation

        void IUpdateControl.UpdateControl(Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            Aud.Audiometers localAudiometer = config.RuntimeState.DeviceCapabilities.Audiometer;

            bool isStethesco = localAudiometer == Audiometers.MUSTANG_EXTERN || localAudiometer == Audiometers.MUSTANG_INTERN;

            SplitView = config.ToneViewOptions.SplitView;
      
            this.legendMenuItem.Checked = config.ToneViewOptions.Legend;

            this.maskingAssistantMenuItem.Checked = this.toolStripButtonMaskingAssistant.Checked = config.ToneViewOptions.MaskingAssistant;

            this.MaskingAssistantEnabled = config.RuntimeState.MaskingAssistantEnabled;


            MenuCommon.UpdateControl(config);

            this.FrequencyResolution = config.GeneralMeasurementSettings.FrequencyResolution;

            bool connected = config.RuntimeState.ConnectionState == Plugin.Aud.ConnectionState.CONNECTED
                && config.RuntimeState.DeviceCapabilities?.CanBeControlled == true;

            this.frequencyResolutionButton.Visible = connected
                // [218009] hide the resolution button also for MUSTANG and STEET
                && !config.GeneralMeasurementSettings.ManualEntry 
                && config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.OFFLINE

                && config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.STEET
                && config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.MUSTANG_EXTERN
                && !isStethesco;

            // [218009] hide the masking button
            this.toolStripButtonMaskingAssistant.Visible =  config.GeneralMeasurementSettings.ManualEntryType != BriteMex.Data.Audiogram.Aud200_5.ManualEntryType.Thresholds && !isStethesco;
            this.frequencyRangeButton.Enabled = true;

            this.FrequencyRange = config.ToneViewOptions.FrequencyRange;
            // [336092] Remove frequency range button for Aud200_5 and Aud300 in ManualEntryType.Thresholds
            this.frequencyRangeButton.Visible = config.GeneralMeasurementSettings.ManualEntryType != BriteMex.Data.Audiogram.Aud200_5.ManualEntryType.Thresholds && !isStethesco;
        }
        void IUpdateControl.UpdateControl(Aud.IMeasurementSettings measSettings, Aud.IDeltaMeasurementSettings deltaMeasSettings)
        {
            MenuCommon.UpdateControl(measSettings, deltaMeasSettings);

            if (Plugin.Aud.Logic.MeasurementSettingsHelper.NewValueFrequencyResolution(deltaMeasSettings))
            {
                this.FrequencyResolution = Plugin.Aud.Logic.MeasurementSettingsHelper.GetValueFrequencyResolution(deltaMeasSettings);
            }
        }


        #endregion	


        #region Clean up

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

        #region Component Designer generated code


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuTone));
            this.toneContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.viewMenuHorizontalLineY = new System.Windows.Forms.MenuItem();
            this.combinedViewMenuItem = new System.Windows.Forms.MenuItem();
            this.maskingAssistantMenuItem = new System.Windows.Forms.MenuItem();
            this.legendMenuItem = new System.Windows.Forms.MenuItem();
            this.viewMenuHorizontalLineX = new System.Windows.Forms.MenuItem();
            this.menuItemOverlays = new System.Windows.Forms.MenuItem();
            this.picturesMenuItem = new System.Windows.Forms.MenuItem();
            this.severityMenuItem = new System.Windows.Forms.MenuItem();
            this.speechBananaMenuItem = new System.Windows.Forms.MenuItem();
            this.speechLettersMenuItem = new System.Windows.Forms.MenuItem();
            this.unusableAreaMenuItem = new System.Windows.Forms.MenuItem();
            this.viewMenuHorizontalLineZ = new System.Windows.Forms.MenuItem();
            this.frequencyRangeNormalMenuItem = new System.Windows.Forms.MenuItem();
            this.frequencyRangeFullMenuItem = new System.Windows.Forms.MenuItem();
            this.frequencyRangeZoomedHighMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemMeasurement = new System.Windows.Forms.MenuItem();
            this.menuItemTools = new System.Windows.Forms.MenuItem();
            this.setupSubjectListItem = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.toolStrip1 = new BriteMex.Utility.ToolStripEx();
            this.toolStripButtonSplitView = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCombinedView = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMaskingAssistant = new System.Windows.Forms.ToolStripButton();
            this.frequencyRangeButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullRangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencyResolutionButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.standardFrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave6FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave12FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave24FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave48FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneHzResolutionFrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toneContextMenu
            // 
            this.toneContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemView});
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Index = -1;
            this.menuItemEdit.MergeOrder = 25;
            this.menuItemEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemEdit, "menuItemEdit");
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 0;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.viewMenuHorizontalLineY,
            this.combinedViewMenuItem,
            this.maskingAssistantMenuItem,
            this.legendMenuItem,
            this.viewMenuHorizontalLineX,
            this.menuItemOverlays,
            this.viewMenuHorizontalLineZ,
            this.frequencyRangeNormalMenuItem,
            this.frequencyRangeFullMenuItem,
            this.frequencyRangeZoomedHighMenuItem});
            this.menuItemView.MergeOrder = 50;
            this.menuItemView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemView, "menuItemView");
            // 
            // maskingAssistantMenuItem
            // 
            this.maskingAssistantMenuItem.Index = 2;
            this.maskingAssistantMenuItem.MergeOrder = 190;
            this.maskingAssistantMenuItem.Tag = "MaskingAssistantToggleCommand";
            resources.ApplyResources(this.maskingAssistantMenuItem, "maskingAssistantMenuItem");
            // 
            // viewMenuHorizontalLineY
            // 
            this.viewMenuHorizontalLineY.Index = 0;
            this.viewMenuHorizontalLineY.MergeOrder = 200;
            resources.ApplyResources(this.viewMenuHorizontalLineY, "viewMenuHorizontalLineY");
            // 
            // combinedViewMenuItem
            // 
            this.combinedViewMenuItem.Index = 1;
            this.combinedViewMenuItem.MergeOrder = 225;
            this.combinedViewMenuItem.Tag = "ToggleViewCommand";
            resources.ApplyResources(this.combinedViewMenuItem, "combinedViewMenuItem");
            // 
            // legendMenuItem
            // 
            this.legendMenuItem.Index = 3;
            this.legendMenuItem.MergeOrder = 300;
            this.legendMenuItem.Tag = "ToggleLegendCommand";
            resources.ApplyResources(this.legendMenuItem, "legendMenuItem");
            // 
            // viewMenuHorizontalLineX
            // 
            this.viewMenuHorizontalLineX.Index = 4;
            this.viewMenuHorizontalLineX.MergeOrder = 195;
            resources.ApplyResources(this.viewMenuHorizontalLineX, "viewMenuHorizontalLineX");
            // 
            // menuItemOverlays
            // 
            this.menuItemOverlays.Index = 5;
            this.menuItemOverlays.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.picturesMenuItem,
            this.severityMenuItem,
            this.speechBananaMenuItem,
            this.speechLettersMenuItem,
            this.unusableAreaMenuItem});
            this.menuItemOverlays.MergeOrder = 198;
            resources.ApplyResources(this.menuItemOverlays, "menuItemOverlays");
            // 
            // picturesMenuItem
            // 
            this.picturesMenuItem.Index = 0;
            this.picturesMenuItem.Tag = "PicturesToggleCommand";
            resources.ApplyResources(this.picturesMenuItem, "picturesMenuItem");
            // 
            // severityMenuItem
            // 
            this.severityMenuItem.Index = 1;
            this.severityMenuItem.Tag = "SeverityToggleCommand";
            resources.ApplyResources(this.severityMenuItem, "severityMenuItem");
            // 
            // speechBananaMenuItem
            // 
            this.speechBananaMenuItem.Index = 2;
            this.speechBananaMenuItem.Tag = "SpeechBananaToggleCommand";
            resources.ApplyResources(this.speechBananaMenuItem, "speechBananaMenuItem");
            // 
            // speechLettersMenuItem
            // 
            this.speechLettersMenuItem.Index = 3;
            this.speechLettersMenuItem.Tag = "SpeechLettersToggleCommand";
            resources.ApplyResources(this.speechLettersMenuItem, "speechLettersMenuItem");
            // 
            // unusableAreaMenuItem
            // 
            this.unusableAreaMenuItem.Index = 4;
            this.unusableAreaMenuItem.Tag = "UnusableAreaToggleCommand";
            resources.ApplyResources(this.unusableAreaMenuItem, "unusableAreaMenuItem");
            // 
            // viewMenuHorizontalLineZ
            // 
            this.viewMenuHorizontalLineZ.Index = 6;
            this.viewMenuHorizontalLineZ.MergeOrder = 400;
            resources.ApplyResources(this.viewMenuHorizontalLineZ, "viewMenuHorizontalLineZ");
            // 
            // frequencyRangeNormalMenuItem
            // 
            this.frequencyRangeNormalMenuItem.Index = 7;
            this.frequencyRangeNormalMenuItem.MergeOrder = 410;
            this.frequencyRangeNormalMenuItem.RadioCheck = true;
            this.frequencyRangeNormalMenuItem.Tag = "FrequencyRangeSetNormalCommand";
            resources.ApplyResources(this.frequencyRangeNormalMenuItem, "frequencyRangeNormalMenuItem");
            // 
            // frequencyRangeFullMenuItem
            // 
            this.frequencyRangeFullMenuItem.Index = 8;
            this.frequencyRangeFullMenuItem.MergeOrder = 420;
            this.frequencyRangeFullMenuItem.RadioCheck = true;
            this.frequencyRangeFullMenuItem.Tag = "FrequencyRangeSetFullCommand";
            resources.ApplyResources(this.frequencyRangeFullMenuItem, "frequencyRangeFullMenuItem");
            // 
            // frequencyRangeZoomedHighMenuItem
            // 
            this.frequencyRangeZoomedHighMenuItem.Index = 9;
            this.frequencyRangeZoomedHighMenuItem.MergeOrder = 430;
            this.frequencyRangeZoomedHighMenuItem.RadioCheck = true;
            this.frequencyRangeZoomedHighMenuItem.Tag = "FrequencyRangeSetZoomedHighCommand";
            resources.ApplyResources(this.frequencyRangeZoomedHighMenuItem, "frequencyRangeZoomedHighMenuItem");
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = -1;
            this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemFile, "menuItemFile");
            // 
            // menuItemMeasurement
            // 
            this.menuItemMeasurement.Index = -1;
            this.menuItemMeasurement.MergeOrder = 75;
            this.menuItemMeasurement.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemMeasurement, "menuItemMeasurement");
            // 
            // menuItemTools
            // 
            this.menuItemTools.Index = -1;
            this.menuItemTools.MergeOrder = 100;
            this.menuItemTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemTools, "menuItemTools");
            // 
            // setupSubjectListItem
            // 
            this.setupSubjectListItem.Index = -1;
            this.setupSubjectListItem.MergeOrder = 101;
            resources.ApplyResources(this.setupSubjectListItem, "setupSubjectListItem");
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = -1;
            this.menuItemHelp.MergeOrder = 125;
            this.menuItemHelp.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
            // 
            // toolStrip1
            // 
            this.toolStrip1.ClickThrough = true;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSplitView,
            this.toolStripButtonCombinedView,
            this.toolStripButtonMaskingAssistant,
            this.frequencyRangeButton,
            this.frequencyResolutionButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonSplitView
            // 
            this.toolStripButtonSplitView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSplitView, "toolStripButtonSplitView");
            this.toolStripButtonSplitView.Name = "toolStripButtonSplitView";
            this.toolStripButtonSplitView.Tag = "SplitViewCommand";
            // 
            // toolStripButtonCombinedView
            // 
            this.toolStripButtonCombinedView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCombinedView, "toolStripButtonCombinedView");
            this.toolStripButtonCombinedView.Name = "toolStripButtonCombinedView";
            this.toolStripButtonCombinedView.Tag = "CombinedViewCommand";
            // 
            // toolStripButtonMaskingAssistant
            // 
            this.toolStripButtonMaskingAssistant.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonMaskingAssistant, "toolStripButtonMaskingAssistant");
            this.toolStripButtonMaskingAssistant.Name = "toolStripButtonMaskingAssistant";
            this.toolStripButtonMaskingAssistant.Tag = "MaskingAssistantToggleCommand";
            // 
            // frequencyRangeButton
            // 
            this.frequencyRangeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.frequencyRangeButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.normalToolStripMenuItem,
            this.highToolStripMenuItem,
            this.fullRangeToolStripMenuItem});
            resources.ApplyResources(this.frequencyRangeButton, "frequencyRangeButton");
            this.frequencyRangeButton.Name = "toolStripDropDownButtonFrequencyResolution";
            // 
            // normalToolStripMenuItem
            // 
            resources.ApplyResources(this.normalToolStripMenuItem, "normalToolStripMenuItem");
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Tag = "FrequencyRangeSetNormalCommand";
            // 
            // highToolStripMenuItem
            // 
            resources.ApplyResources(this.highToolStripMenuItem, "highToolStripMenuItem");
            this.highToolStripMenuItem.Name = "highToolStripMenuItem";
            this.highToolStripMenuItem.Tag = "FrequencyRangeSetZoomedHighCommand";
            // 
            // fullRangeToolStripMenuItem
            // 
            resources.ApplyResources(this.fullRangeToolStripMenuItem, "fullRangeToolStripMenuItem");
            this.fullRangeToolStripMenuItem.Name = "fullRangeToolStripMenuItem";
            this.fullRangeToolStripMenuItem.Tag = "FrequencyRangeSetFullCommand";
            // 
            // frequencyResolutionButton
            // 
            this.frequencyResolutionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.frequencyResolutionButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardFrequenciesToolStripMenuItem,
            this.octave6FrequenciesToolStripMenuItem,
            this.octave12FrequenciesToolStripMenuItem,
            this.octave24FrequenciesToolStripMenuItem,
            this.octave48FrequenciesToolStripMenuItem,
            this.oneHzResolutionFrequenciesToolStripMenuItem});
            resources.ApplyResources(this.frequencyResolutionButton, "frequencyResolutionButton");
            this.frequencyResolutionButton.Name = "toolStripDropDownButton2";
            // 
            // standardFrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.standardFrequenciesToolStripMenuItem, "standardFrequenciesToolStripMenuItem");
            this.standardFrequenciesToolStripMenuItem.Name = "standardFrequenciesToolStripMenuItem";
            this.standardFrequenciesToolStripMenuItem.Tag = "SetResolutionStandardFrequenciesCommand";
            // 
            // octave6FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave6FrequenciesToolStripMenuItem, "octave6FrequenciesToolStripMenuItem");
            this.octave6FrequenciesToolStripMenuItem.Name = "octave6FrequenciesToolStripMenuItem";
            this.octave6FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave6Command";
            // 
            // octave12FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave12FrequenciesToolStripMenuItem, "octave12FrequenciesToolStripMenuItem");
            this.octave12FrequenciesToolStripMenuItem.Name = "octave12FrequenciesToolStripMenuItem";
            this.octave12FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave12Command";
            // 
            // octave24FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave24FrequenciesToolStripMenuItem, "octave24FrequenciesToolStripMenuItem");
            this.octave24FrequenciesToolStripMenuItem.Name = "octave24FrequenciesToolStripMenuItem";
            this.octave24FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave24Command";
            // 
            // octave48FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave48FrequenciesToolStripMenuItem, "octave48FrequenciesToolStripMenuItem");
            this.octave48FrequenciesToolStripMenuItem.Name = "octave48FrequenciesToolStripMenuItem";
            this.octave48FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave48Command";
            // 
            // oneHzResolutionFrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.oneHzResolutionFrequenciesToolStripMenuItem, "oneHzResolutionFrequenciesToolStripMenuItem");
            this.oneHzResolutionFrequenciesToolStripMenuItem.Name = "oneHzResolutionFrequenciesToolStripMenuItem";
            this.oneHzResolutionFrequenciesToolStripMenuItem.Tag = "SetResolution1HzCommand";
            // 
            // MenuTone
            // 
            this.ContextMenu = this.toneContextMenu;
            this.Controls.Add(this.toolStrip1);
            this.Name = "MenuTone";
            resources.ApplyResources(this, "$this");
            this.Tag = "SplitViewCommand";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ContextMenu toneContextMenu;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MenuItem menuItemFile;

        private System.Windows.Forms.MenuItem menuItemEdit;

        private System.Windows.Forms.MenuItem menuItemView;

        private System.Windows.Forms.MenuItem maskingAssistantMenuItem;

        private System.Windows.Forms.MenuItem menuItemOverlays;

        private System.Windows.Forms.MenuItem picturesMenuItem;

        private System.Windows.Forms.MenuItem severityMenuItem;

        private System.Windows.Forms.MenuItem speechBananaMenuItem;

        private System.Windows.Forms.MenuItem speechLettersMenuItem;

        private System.Windows.Forms.MenuItem unusableAreaMenuItem;

        private System.Windows.Forms.MenuItem combinedViewMenuItem;

        private System.Windows.Forms.MenuItem viewMenuHorizontalLineX;
        private System.Windows.Forms.MenuItem viewMenuHorizontalLineY;
        private System.Windows.Forms.MenuItem viewMenuHorizontalLineZ;

        private System.Windows.Forms.MenuItem menuItemMeasurement;

        private System.Windows.Forms.MenuItem menuItemTools;

        private System.Windows.Forms.MenuItem menuItemHelp;
        private MenuItem setupSubjectListItem;
        private MenuItem legendMenuItem;
        private MenuItem frequencyRangeNormalMenuItem;
        private MenuItem frequencyRangeFullMenuItem;
        private MenuItem frequencyRangeZoomedHighMenuItem;
        private ToolStripButton toolStripButtonMaskingAssistant;

        private ToolStripButton toolStripButtonSplitView;
        private ToolStripButton toolStripButtonCombinedView;
        private ToolStripDropDownButton frequencyRangeButton;
        private ToolStripMenuItem normalToolStripMenuItem;
        private ToolStripMenuItem highToolStripMenuItem;
        private ToolStripMenuItem fullRangeToolStripMenuItem;
        private ToolStripEx toolStrip1;
        private ToolStripDropDownButton frequencyResolutionButton;
        private ToolStripMenuItem standardFrequenciesToolStripMenuItem;
        private ToolStripMenuItem octave6FrequenciesToolStripMenuItem;
        private ToolStripMenuItem octave12FrequenciesToolStripMenuItem;
        private ToolStripMenuItem octave24FrequenciesToolStripMenuItem;
        private ToolStripMenuItem octave48FrequenciesToolStripMenuItem;
        private ToolStripMenuItem oneHzResolutionFrequenciesToolStripMenuItem;

        #endregion
    }
}
