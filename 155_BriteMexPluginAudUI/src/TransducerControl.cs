/*
 * A WinForms user control that shows five radio buttons in one panel, each tagged with a
 * transducer selection, and mirrors one channel's transducer setting. A RadioButtonGroupHelper
 * wraps the panel and relays its Checked and Unchecked events through this control's own events. A
 * configuration update stores the insert-phone and bone-conductor choices and the configuration,
 * then enables or disables each button. A measurement update refreshes those choices and the
 * checked button, but only when the delta reports a relevant change. Buttons are enabled or
 * disabled only after an online configuration update has stored the configuration.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.UiUtils;
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
	public class TransducerControl : GuiTools.UserControlNoDlgKeys, IUpdateControl
	{
		/// <summary>
		/// Selects which channel's transducer value UpdateControl checks in the delta and reads
		/// from the settings.
		/// </summary>
		private Aud.Channel channel;
		private readonly RadioButtonGroupHelper<Aud.TransducerSelection> buttonHelper;
		private Aud.InsertPhoneSelection insertPhoneSelection;
		private Aud.BoneConductorSelection boneSelection;

		private Aud.Data.Configuration.IConfiguration config;

		public TransducerControl()
		{
			this.InitializeComponent();
			// Built after InitializeComponent, because the helper needs the panel and its buttons
			// to exist.
			this.buttonHelper = new RadioButtonGroupHelper<Aud.TransducerSelection>(this.TransducerGroup);
			this.buttonHelper.Checked += this.buttonHelper_Checked;
			this.buttonHelper.Unchecked += this.buttonHelper_Unchecked;
		}

		private void buttonHelper_Unchecked(object sender, global::BriteMex.Plugin.EventArgs<object> e)
		{
			if (this.Unchecked != null)
			{
				this.Unchecked(this, e);
			}
		}

		private void buttonHelper_Checked(object sender, global::BriteMex.Plugin.EventArgs<object> e)
		{
			if (this.Checked != null)
			{
				this.Checked(this, e);
			}
		}

		public event System.EventHandler<global::BriteMex.Plugin.EventArgs<object>> Checked;

		public event System.EventHandler<global::BriteMex.Plugin.EventArgs<object>> Unchecked;

		#region Public properties

		public Suite.Plugin.Aud.Channel Channel
		{
			get
			{
				return this.channel;
			}
			set
			{
				this.channel = value;
			}
		}

		#endregion

		#region Public methods

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				// Detaches the relay handlers before disposing the helper, so it no longer calls
				// back into this control.
				this.buttonHelper.Checked -= this.buttonHelper_Checked;
				this.buttonHelper.Unchecked -= this.buttonHelper_Unchecked;
				this.buttonHelper.Dispose();

				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		public void UpdateControl(Aud.IMeasurementSettings measSettings, Aud.IDeltaMeasurementSettings deltaMeasSettings)
		{
			// Any one of the three changes reruns the whole block. For example, a delta that
			// changes only the bone conductor still re-reads both selections and the transducer
			// value.
			if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, this.channel)
				|| MeasurementSettingsHelper.NewValueBoneConductor(deltaMeasSettings)
				|| MeasurementSettingsHelper.NewValueInsertPhone(deltaMeasSettings))
			{
				this.insertPhoneSelection = measSettings.MeasCond.InsertPhoneSelection;
				this.boneSelection = measSettings.MeasCond.BoneConductorSelection;
                // Button enabling is refreshed before the checked value is pushed to the helper.
                SetCtrlEnable();

				Aud.TransducerSelection value = MeasurementSettingsHelper.GetValueTransducer(measSettings, this.channel);
				this.buttonHelper.UpdateControl(value);
			}
		}

		private void SetCtrlEnable()
		{
			// Until an online configuration update has stored a configuration, or while device
			// capabilities are null, every button keeps its current enabled state.
			if (this.config == null || this.config.RuntimeState.DeviceCapabilities == null)
			{
				return;
			}
			foreach (Control control in this.TransducerGroup.Controls)
			{
				// Every control in the panel must carry a TransducerSelection Tag, or this cast
				// throws.
				control.Enabled = MeasurementSettingsHelper.VerifyTransducer(this.insertPhoneSelection, this.boneSelection, (Aud.TransducerSelection)control.Tag, config, this.config.GeneralMeasurementSettings.ManualEntry, BriteMex.Plugin.Aud.Logic.AudService.Instance.FeatureLicenseCntrl);
			}
		}

		public void UpdateControl(Data.Configuration.IConfiguration configParam)
		{
			// Offline updates are ignored, so the stored selections and the previous configuration
			// stay in place.
			if (configParam.RuntimeState.ConnectionState == Aud.ConnectionState.Online)
			{
				this.insertPhoneSelection = configParam.PluginConfiguration.AdvancedTransducerSetup.InsertPhone;
				this.boneSelection = configParam.PluginConfiguration.AdvancedTransducerSetup.BoneConductor;

				this.config = configParam;
                SetCtrlEnable();
			}
		}

		#endregion

		#region Private methods

		private RadioButton insertRadioButton;
		private RadioButton speakerRadioButton;
		private RadioButton boneRadioButton;
		private RadioButton highFreqRadioButton;
		private RadioButton phoneRadioButton;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel TransducerGroup;

		/// <summary>
		/// Every button has AutoCheck off, so a click alone does not change its checked state.
		/// </summary>
		private void InitializeComponent()
		{
			this.TransducerGroup = new System.Windows.Forms.Panel();
			this.speakerRadioButton = new ControlPanelRadioButton();
			this.boneRadioButton = new ControlPanelRadioButton();
			this.highFreqRadioButton = new ControlPanelRadioButton();
			this.phoneRadioButton = new ControlPanelRadioButton();
			this.insertRadioButton = new ControlPanelRadioButton();
			this.TransducerGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// TransducerGroup
			// 
			this.TransducerGroup.Controls.Add(this.speakerRadioButton);
			this.TransducerGroup.Controls.Add(this.boneRadioButton);
			this.TransducerGroup.Controls.Add(this.highFreqRadioButton);
			this.TransducerGroup.Controls.Add(this.phoneRadioButton);
			this.TransducerGroup.Controls.Add(this.insertRadioButton);
			this.TransducerGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TransducerGroup.Location = new System.Drawing.Point(0, 0);
			this.TransducerGroup.Name = "TransducerGroup";
			this.TransducerGroup.Size = new System.Drawing.Size(28, 117);
			this.TransducerGroup.TabIndex = 0;
			// 
			// speakerRadioButton
			// 
			this.speakerRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.speakerRadioButton.AutoCheck = false;
			this.speakerRadioButton.AutoSize = true;
			this.speakerRadioButton.Location = new System.Drawing.Point(4, 96);
			this.speakerRadioButton.Name = "speakerRadioButton";
			this.speakerRadioButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.speakerRadioButton.Size = new System.Drawing.Size(20, 19);
			this.speakerRadioButton.TabIndex = 4;
			this.speakerRadioButton.TabStop = true;
			this.speakerRadioButton.Tag = BriteMex.Plugin.Aud.TransducerSelection.Free;
			this.speakerRadioButton.UseVisualStyleBackColor = true;
			// 
			// boneRadioButton
			// 
			this.boneRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.boneRadioButton.AutoCheck = false;
			this.boneRadioButton.AutoSize = true;
			this.boneRadioButton.Location = new System.Drawing.Point(4, 74);
			this.boneRadioButton.Name = "boneRadioButton";
			this.boneRadioButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.boneRadioButton.Size = new System.Drawing.Size(20, 19);
			this.boneRadioButton.TabIndex = 3;
			this.boneRadioButton.TabStop = true;
			this.boneRadioButton.Tag = BriteMex.Plugin.Aud.TransducerSelection.Bone;
			this.boneRadioButton.UseVisualStyleBackColor = true;
			// 
			// highFreqRadioButton
			// 
			this.highFreqRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.highFreqRadioButton.AutoCheck = false;
			this.highFreqRadioButton.AutoSize = true;
			this.highFreqRadioButton.Location = new System.Drawing.Point(4, 52);
			this.highFreqRadioButton.Name = "highFreqRadioButton";
			this.highFreqRadioButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.highFreqRadioButton.Size = new System.Drawing.Size(20, 19);
			this.highFreqRadioButton.TabIndex = 2;
			this.highFreqRadioButton.TabStop = true;
			this.highFreqRadioButton.Tag = BriteMex.Plugin.Aud.TransducerSelection.HighFrequenciesPhone;
			this.highFreqRadioButton.UseVisualStyleBackColor = true;
			// 
			// phoneRadioButton
			// 
			this.phoneRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.phoneRadioButton.AutoCheck = false;
			this.phoneRadioButton.AutoSize = true;
			this.phoneRadioButton.Location = new System.Drawing.Point(4, 30);
			this.phoneRadioButton.Name = "phoneRadioButton";
			this.phoneRadioButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.phoneRadioButton.Size = new System.Drawing.Size(20, 19);
			this.phoneRadioButton.TabIndex = 1;
			this.phoneRadioButton.TabStop = true;
			this.phoneRadioButton.Tag = BriteMex.Plugin.Aud.TransducerSelection.LowFrequenciesPhone;
			this.phoneRadioButton.UseVisualStyleBackColor = true;
			// 
			// insertRadioButton
			// 
			this.insertRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.insertRadioButton.AutoCheck = false;
			this.insertRadioButton.AutoSize = true;
			this.insertRadioButton.Location = new System.Drawing.Point(4, 8);
			this.insertRadioButton.Name = "insertRadioButton";
			this.insertRadioButton.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.insertRadioButton.Size = new System.Drawing.Size(20, 19);
			this.insertRadioButton.TabIndex = 0;
			this.insertRadioButton.TabStop = true;
			this.insertRadioButton.Tag = BriteMex.Plugin.Aud.TransducerSelection.Insert;
			this.insertRadioButton.UseVisualStyleBackColor = true;
			// 
			// TransducerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.TransducerGroup);
			this.Name = "TransducerControl";
			this.Size = new System.Drawing.Size(28, 117);
			this.TransducerGroup.ResumeLayout(false);
			this.TransducerGroup.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
